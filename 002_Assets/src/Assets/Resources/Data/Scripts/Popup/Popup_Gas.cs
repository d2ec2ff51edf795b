/*
 * Gas shop popup. Start hands each cell its index, and HandlePacket routes GIFT_ITEM and BUY_ITEM
 * server replies to their handlers. The handlers close the loading popup, refresh the cells during
 * an active gas event, update the player and notify whichever store layer is in use.
 * ShowGasDeliveryConfirm opens the confirm panel, which calls back into this popup to make the
 * purchase.
 */
using sylefen;
using UnityEngine;

public class Popup_Gas : Popup_Purchasable
{
	[SerializeField]
	private GasCell[] cells;

	[SerializeField]
	private Popup_GasDeliveryConfirm _gasDeliveryConfirmPanel;

	private void Start()
	{
		for (int i = 0; i < cells.Length; i++)
		{
			cells[i].Initialize(i);
		}
	}

	public override void HandlePacket(Packet p)
	{
		if (p.type == Packet.Type.GIFT_ITEM)
		{
			GiftItemResult extensible = Utility.GetExtensible<GiftItemResult>(p);
			HandleGiftItemResult(extensible);
		}
		else if (p.type == Packet.Type.BUY_ITEM)
		{
			BuyItemResult extensible2 = Utility.GetExtensible<BuyItemResult>(p);
			HandleBuyItemResult(extensible2);
		}
	}

	private void HandleGiftItemResult(GiftItemResult packet)
	{
		Singleton<PopupManager>.Get().CloseLoading();
		// On either outcome the store layer is told the gift finished: OneStore through its
		// pending purchase stack, other builds through Android IAP validation. On success, while a
		// gas event is on, this item's gas event value is also cleared and every cell is
		// refreshed.
		if (LMPacketResult.isSuccess(packet.status))
		{
			if (GameManager.Get().GasEvent > 0)
			{
				GameManager.Get().ClearGasEventValue(packet.itemID);
				for (int i = 0; i < cells.Length; i++)
				{
					GasCell gasCell = cells[i];
					gasCell.Refresh();
				}
			}
			Popup_OneBtn.Show(LocalizerUtility.Localized(GIFTRESULT));
			if (Constants.ONESTORE)
			{
				GameManager.Get().ConsumeOnestoreCashPurchaseStack();
			}
			else
			{
				AndroidIAPManager.Get().ServerValidationCompleted(isGift: true);
			}
		}
		else
		{
			if (Constants.ONESTORE)
			{
				GameManager.Get().ConsumeOnestoreCashPurchaseStack();
			}
			else
			{
				AndroidIAPManager.Get().ServerValidationFailed();
			}
			Popup_OneBtn.Show(packet.message, null, null, null);
		}
	}

	private void HandleBuyItemResult(BuyItemResult packet)
	{
		// Replies for non-gas items return here, before the loading popup is closed.
		if (!Constants.ItemID.IsGas(packet.itemID))
		{
			return;
		}
		Singleton<PopupManager>.Get().CloseLoading();
		if (LMPacketResult.isSuccess(packet.status))
		{
			if (GameManager.Get().GasEvent > 0)
			{
				GameManager.Get().ClearGasEventValue(packet.itemID);
				for (int i = 0; i < cells.Length; i++)
				{
					GasCell gasCell = cells[i];
					gasCell.Refresh();
				}
			}
			// Item 3203 re-evaluates the banner ad using hasRemoveADItem.
			if (packet.itemID == 3203)
			{
				AndroidManager.ShowBannerAd(GameManager.Get().hasRemoveADItem);
			}
			if (!Constants.ONESTORE)
			{
				UnityIAPManager.Get().OnPurchaseComplete();
			}
			// The player from the reply replaces the local one before the top bar is redrawn, so
			// the bar shows the updated player.
			GameManager.Get().myPlayer.tplayer = packet.player;
			Scene_Base scene_Base = GameManager.Get().currentScene;
			if (scene_Base != null)
			{
				scene_Base.RefreshTopbar();
			}
			AudioController.Play("SE_BUY_SKIN");
		}
		else
		{
			UnityIAPManager.Get().OnPurchaseFailed();
		}
	}

	public void ShowGasDeliveryConfirm(int itemId)
	{
		_gasDeliveryConfirmPanel.Init(itemId, this);
		Utility.SetActive(_gasDeliveryConfirmPanel, isActive: true);
	}
}

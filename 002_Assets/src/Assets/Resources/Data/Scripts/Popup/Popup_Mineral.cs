/*
 * Mineral shop popup that listens to socket packets while open, registering on open and
 * unregistering on close. For each BUY_ITEM reply it closes the loading popup. For mineral items
 * it then either shows the server's error message or applies the purchase: it updates the player,
 * plays the buy sound, shows an alert and refreshes the top bar.
 */
using sylefen;
using ProtoBuf;
using UnityEngine;

public class Popup_Mineral : PopupBase, EventListener
{
	[SerializeField]
	private MineralCell[] cells;

	private const string BUY_ITEM_RESULT = "AlertBuyItem";

	private const string MINERAL_EVENT_FORMAT = "mineral_event_{0}";

	public override void OnPopupOpen()
	{
		ClientManager.Get().AddListener(this);
	}

	public override void OnPopupClose()
	{
		ClientManager.Get().RemoveListener(this);
	}

	public void handleEvent(GameEvent e)
	{
		if (e.type == GameEventType.SOCKET_GOT_PACKET)
		{
			Packet packet = e.args[0] as Packet;
			if (packet.type == Packet.Type.BUY_ITEM)
			{
				Singleton<PopupManager>.Get().CloseLoading();
				BuyItemResult extensible = Utility.GetExtensible<BuyItemResult>(packet);
				if (Constants.ItemID.IsMineral(extensible.itemID))
				{
					if (LMPacketResult.isSuccess(extensible.status))
					{
						// The first successful buy of an item during the mineral charge event
						// records that event as joined locally and refreshes every cell so they
						// reflect it.
						string item = $"mineral_event_{extensible.itemID}";
						if (GameManager.Get().loginResult.mineralChargeEvent && !GameManager.Get().IsEventJoined(item))
						{
							GameManager.Get().loginResult.joinedEvents.Add(item);
							for (int i = 0; i < cells.Length; i++)
							{
								MineralCell mineralCell = cells[i];
								mineralCell.Refresh();
							}
						}
						GameManager.Get().myPlayer.tplayer = extensible.player;
						AudioController.Play("SE_BUY_SKIN");
						Popup_OneBtn.Show(LocalizerUtility.Localized("AlertBuyItem"));
						Scene_Base scene_Base = GameManager.Get().currentScene;
						if (scene_Base != null)
						{
							scene_Base.RefreshTopbar();
						}
					}
					else
					{
						Popup_OneBtn.Show(extensible.message, null, null, null);
					}
				}
			}
		}
	}
}

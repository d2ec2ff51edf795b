/*
 * Runs the single-play panel's load screen and menu. OnShow stores the owning panel and calls
 * Refresh. For the load type, Refresh rebuilds the revive item icons, checks whether every item is
 * in stock and lays out the retry, ad and cancel buttons; for the menu type it picks between the
 * setting button and the chat toggle. Click handlers then read what Refresh left in
 * _canReviveWithItem and cancelButtonType, and answer with GIVE_ASK or START_GAME packets or by
 * closing the panel through _panel.
 */
using sylefen;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SinglePanelObject : MonoBehaviour
{
	public enum CancelButtonType
	{
		CANCEL,
		QUIT
	}

	public enum RetryButtonType
	{
		NO_GAS,
		WITH_GAS
	}

	[SerializeField]
	private GameObject reviveItems;

	[SerializeField]
	private UILabel reviveItemAlert;

	[SerializeField]
	private UILabel retryButtonText;

	[SerializeField]
	private UILabel retryAdvButtonText;

	[SerializeField]
	private UILabel cancelButtonText;

	[SerializeField]
	private UISprite bonus;

	[SerializeField]
	private UILabel playerGas;

	[SerializeField]
	private UIImageButton retryButton;

	[SerializeField]
	private UIImageButton retryAdvButton;

	[SerializeField]
	private UIImageButton cancelButton;

	[SerializeField]
	private UIOnOffButton _chatOnOffButton;

	[SerializeField]
	private GameObject _settingButton;

	/// <summary>
	/// Set only by the load refresh; until then it holds CANCEL, the enum's first value, so
	/// OnClickMultiFunctionCancel closes the panel.
	/// </summary>
	private SinglePanelObject.CancelButtonType cancelButtonType;

	private Panel_SingleGamePanel _panel;

	/// <summary>
	/// Refresh and the handlers pass these keys as string literals, so editing a constant here does
	/// not change what is shown.
	/// </summary>
	private const string CANCEL = "Cancel";

	private const string QUIT = "StoryMode_Quit";

	private const string ITEM_ENOUGH = "StoryMode_Item_Enough";

	private const string ITEM_NOT_ENOUGH = "StoryMode_Item_Not_Enough";

	private const string RETRY_WITH_GAS = "StoryMode_Retry_With_Gas";

	private const string RETRY = "StoryMode_Retry";

	private const string PLAYER_GAS = "StoryMode_PlayerGas";

	private const string ASK_QUIT = "StoryMode_Quit_Game";

	private const string LOAD = "StoryMode_Load";

	private List<ResourceItem> _reviveItemList;

	/// <summary>
	/// AND of every revive item's stock check; it stays true when the list is null or empty.
	/// </summary>
	private bool _canReviveWithItem;

	/// <summary>
	/// Icons created by the last load refresh; they are destroyed and cleared at the start of the
	/// next one so icons do not pile up.
	/// </summary>
	private List<InventoryItemPrefab> _reviveitems = new List<InventoryItemPrefab>();

	/// <summary>
	/// Returns early when the object is already active, so a second call neither refreshes nor
	/// replaces _panel.
	/// </summary>
	public void OnShow(bool isLobby, Panel_SingleGamePanel panel, int type)
	{
		if (Utility.IsActive(this))
		{
			return;
		}
		this._panel = panel;
		this.Refresh(isLobby, panel, type);
		Utility.SetActive(this, true);
	}

	public void Refresh(bool isLobby, Panel_SingleGamePanel panel, int type)
	{
		if (type == Panel_SingleGamePanel.PanelType.COST_NEED_LOAD)
		{
			string text = LocalizerUtility.Localized("StoryMode_Load");
			// text is the action word fed into the alert and button formats: the load text in the
			// lobby, the retry text in game.
			if (isLobby)
			{
				this.cancelButtonType = SinglePanelObject.CancelButtonType.CANCEL;
				this.cancelButtonText.text = LocalizerUtility.Localized("Cancel");
			}
			else
			{
				this.cancelButtonType = SinglePanelObject.CancelButtonType.QUIT;
				this.cancelButtonText.text = LocalizerUtility.Localized("StoryMode_Quit");
				text = LocalizerUtility.Localized("StoryMode_Retry");
			}
			for (int i = 0; i < this._reviveitems.Count; i++)
			{
				InventoryItemPrefab inventoryItemPrefab = this._reviveitems[i];
				UnityEngine.Object.DestroyImmediate(inventoryItemPrefab.gameObject);
			}
			this._reviveitems.Clear();
			this._reviveItemList = panel.modeManager.reviveItemList;
			Utility.SetActive(this.playerGas, false);
			Utility.SetActive(this.bonus, false);
			this._canReviveWithItem = true;
			if (this._reviveItemList != null)
			{
				for (int j = 0; j < this._reviveItemList.Count; j++)
				{
					ResourceItem reviveItem = this._reviveItemList[j];
					// Each icon is a fresh copy of the scene's InventoryItemPrefab, parented under
					// reviveItems at unit scale and zero position.
					InventoryItemPrefab inventoryItemPrefab = UnityEngine.Object.Instantiate<InventoryItemPrefab>(Scene_Game.Get().InventoryItemPrefab);
					inventoryItemPrefab.transform.SetParent(this.reviveItems.transform);
					inventoryItemPrefab.transform.localScale = Vector3.one;
					inventoryItemPrefab.transform.localPosition = Vector3.zero;
					Utility.SetActive(inventoryItemPrefab, true);
					InventoryItemPrefab component = inventoryItemPrefab.GetComponent<InventoryItemPrefab>();
					bool flag = panel.modeManager.HasEnoughReviveItem(reviveItem, 1);
					// A single short item makes the whole flag false.
					this._canReviveWithItem &= flag;
					component.Init(reviveItem, InventoryItemPrefab.PrefabType.ON_LOAD_PANEL, flag);
					if (j == 0)
					{
						// Only the first icon is shifted, to x = -35 × (count − 1); with 3 items
						// that is -70.
						inventoryItemPrefab.transform.localPosition = new Vector3(-35 * (this._reviveItemList.Count - 1), inventoryItemPrefab.transform.localPosition.y, inventoryItemPrefab.transform.localPosition.z);
					}
					this._reviveitems.Add(component);
				}
			}
			this.retryButtonText.text = LocalizerUtility.Localized("StoryMode_Retry");
			this.retryButtonText.fontSize = 24;
			// With enough items, the ad button is hidden and retry and cancel sit at y -20 and
			// -85. Otherwise ad, retry and cancel stack at -20, -85 and -150, 65 apart, and the
			// player's gas is shown.
			if (this._canReviveWithItem)
			{
				Utility.SetActive(this.retryAdvButton, false);
				this.retryButton.transform.localPosition = new Vector3(0f, -20f);
				this.cancelButton.transform.localPosition = new Vector3(0f, -85f);
				this.reviveItemAlert.text = string.Format(LocalizerUtility.Localized("StoryMode_Item_Enough"), text);
				this.reviveItemAlert.color = new Color32(115, 115, 115, byte.MaxValue);
			}
			else
			{
				this.reviveItemAlert.text = string.Format(LocalizerUtility.Localized("StoryMode_Item_Not_Enough"), text);
				this.reviveItemAlert.color = new Color32(byte.MaxValue, 45, 45, byte.MaxValue);
				Utility.SetActive(this.retryAdvButton, true);
				Utility.SetActive(this.retryButton, true);
				Utility.SetActive(this.playerGas, true);
				this.retryAdvButton.transform.localPosition = new Vector3(0f, -20f);
				this.retryButton.transform.localPosition = new Vector3(0f, -85f);
				this.cancelButton.transform.localPosition = new Vector3(0f, -150f);
				int cashMoney = GameManager.Get().myPlayer.tplayer.@private.cashMoney;
				this.playerGas.text = string.Format(LocalizerUtility.Localized("StoryMode_PlayerGas"), cashMoney);
				Utility.SetActive(this.bonus, panel.modeManager.GetModeInfo().reviveItemBonus);
				// When no gas is needed, the plain retry text and font size 24 set above stay.
				if (panel.modeManager.GetModeInfo().needGasAmount > 0)
				{
					this.retryButtonText.text = string.Format(LocalizerUtility.Localized("StoryMode_Retry_With_Gas"), panel.modeManager.GetModeInfo().needGasAmount, text);
					this.retryButtonText.fontSize = 22;
				}
				this.retryAdvButtonText.text = string.Format(LocalizerUtility.Localized("ReviveByAdv"), text);
				this.retryAdvButtonText.fontSize = 22;
			}
		}
		else if (type == Panel_SingleGamePanel.PanelType.MENU)
		{
			// Single mode shows the setting button and hides the chat toggle; otherwise the
			// reverse, with the toggle synced to GameManager.SingleModeChatOn.
			if (Constants.SINGLEMODE)
			{
				this._settingButton.SetActive(true);
				Utility.SetActive(this._chatOnOffButton, false);
			}
			else
			{
				this._settingButton.SetActive(false);
				Utility.SetActive(this._chatOnOffButton, true);
				this._chatOnOffButton.SetValue(GameManager.Get().SingleModeChatOn);
			}
		}
	}

	/// <summary>
	/// Gas matters only when items are short. With, say, 3 gas against a need of 5, it shows a
	/// popup whose OK opens the gas popup, and no packet is sent. In every other case it asks with
	/// type 0.
	/// </summary>
	public void OnClickLoadPanelRetry()
	{
		if (!this._canReviveWithItem)
		{
			int cashMoney = GameManager.Get().myPlayer.tplayer.@private.cashMoney;
			if (cashMoney < this._panel.modeManager.GetModeInfo().needGasAmount)
			{
				string message = LocalizerUtility.Localized("NotCompatible");
				Popup_OneBtn.Show(message, delegate
				{
					Singleton<PopupManager>.Get().OpenFromPrefab<Popup_Gas>(PopupManager.Type.Popup_Gas, true, true);
				}, null, LocalizerUtility.Localized("OK"));
				return;
			}
		}
		this.SendGiveAskPacket(0);
	}

	/// <summary>
	/// Recomputes the stock check against the current room's mode manager without touching
	/// _canReviveWithItem. It returns false if that manager is not a Mode39Manager_SINGLE_STORY,
	/// and true for a null or empty list.
	/// </summary>
	public bool CanReviveWithItem()
	{
		bool flag = true;
		if (this._reviveItemList != null)
		{
			for (int i = 0; i < this._reviveItemList.Count; i++)
			{
				ResourceItem reviveItem = this._reviveItemList[i];
				ModeManagerBase modeManagerBase = Scene_Game.Get().room.modeManager;
				Mode39Manager_SINGLE_STORY mode39Manager_SINGLE_STORY = modeManagerBase as Mode39Manager_SINGLE_STORY;
				if (mode39Manager_SINGLE_STORY == null)
				{
					return false;
				}
				bool flag2 = mode39Manager_SINGLE_STORY.HasEnoughReviveItem(reviveItem, 1);
				flag &= flag2;
			}
		}
		return flag;
	}

	public void OnClickAdvRetry()
	{
		this.ShowTapjoy();
	}

	/// <summary>
	/// The first ad manager is tried, and its failure callback falls through to ShowAdmob; only
	/// that second manager's failure shows the alert. A success from either goes to
	/// OnVideoAdSuccess.
	/// </summary>
	private void ShowTapjoy()
	{
		Singleton<TapjoyVideoAdManager>.Get().ShowAd(new Action(this.OnVideoAdSuccess), delegate
		{
			this.ShowAdmob();
		});
	}

	private void ShowAdmob()
	{
		Singleton<AdmobVideoAdManager>.Get().ShowAd(new Action(this.OnVideoAdSuccess), new Action(this.OnVideoAdAllFailed));
	}

	/// <summary>
	/// Asks with type 2, then closes through the scene's SingleGamePanelPanel rather than _panel.
	/// </summary>
	private void OnVideoAdSuccess()
	{
		this.SendGiveAskPacket(2);
		Scene_Game.Get().SingleGamePanelPanel.OnClose();
	}

	private void OnVideoAdAllFailed()
	{
		GameManager.Get().showAlert(LocalizerUtility.Localized("VideoAdFailed"), Panel_Alert.ButtonType.OKAY, null);
	}

	/// <summary>
	/// Sends START_GAME with isSingleStart true, then closes; OnClickNormalQuitLoadStart differs
	/// only by sending false.
	/// </summary>
	public void OnClickFirstStart()
	{
		Packet packet = new Packet();
		packet.type = Packet.Type.START_GAME;
		StartGame obj = new StartGame();
		obj.isSingleStart = true;
		Utility.AppendValue(packet, obj);
		ClientManager.SendPacket(packet, true);
		this.OnClickLoadPanelCancel();
	}

	public void OnClickNormalQuitLoadStart()
	{
		Packet packet = new Packet();
		packet.type = Packet.Type.START_GAME;
		StartGame obj = new StartGame();
		obj.isSingleStart = false;
		Utility.AppendValue(packet, obj);
		ClientManager.SendPacket(packet, true);
		this.OnClickLoadPanelCancel();
	}

	/// <summary>
	/// Needs _panel, which only OnShow sets.
	/// </summary>
	public void OnClickLoadPanelCancel()
	{
		Utility.SetActive(this, false);
		this._panel.OnClose();
	}

	public void OnClickLoadPanelQuit()
	{
		this.SendGiveAskPacket(1);
	}

	public void OnClickMultiFunctionCancel()
	{
		if (this.cancelButtonType == SinglePanelObject.CancelButtonType.CANCEL)
		{
			this.OnClickLoadPanelCancel();
		}
		else if (this.cancelButtonType == SinglePanelObject.CancelButtonType.QUIT)
		{
			this.OnClickLoadPanelQuit();
		}
	}

	/// <summary>
	/// Callers in this class use askType 0 for retry, 1 for quit and 2 after a watched ad.
	/// </summary>
	private void SendGiveAskPacket(int type)
	{
		Packet packet = new Packet();
		packet.type = Packet.Type.GIVE_ASK;
		GiveAsk obj = new GiveAsk();
		obj.askType = type;
		Utility.AppendValue(packet, obj);
		ClientManager.SendPacket(packet, true);
	}

	public void OnSingleModeChatOn()
	{
		this.SingleModeChatOption(true);
	}

	public void OnSingleModeChatOff()
	{
		this.SingleModeChatOption(false);
	}

	/// <summary>
	/// Stores and shows the choice. In single mode outside development mode the chat manager stays
	/// hidden whatever the value; elsewhere it follows the stored flag.
	/// </summary>
	private void SingleModeChatOption(bool value)
	{
		GameManager.Get().SingleModeChatOn = value;
		this._chatOnOffButton.SetValue(value);
		if (Constants.SINGLEMODE && !Constants.DEVELOPMENT_MODE)
		{
			Utility.SetActive(this._panel.scene.chattingManager, false);
		}
		else
		{
			Utility.SetActive(this._panel.scene.chattingManager, GameManager.Get().SingleModeChatOn);
		}
	}

	public void OnClickGoToWaitingRoom()
	{
        Singleton<PopupManager>.Get().ShowTwoBtnAlert(LocalizerUtility.Localized("StoryMode_Quit_Game"), delegate (Panel_Alert alert, int result)
        {
            // Only result 1 sends custom event type 65 and closes the panel; any other result just
            // dismisses the alert.
            if (result == 1)
            {
                ClientManager.SendPacket(Packet.Type.FIRE_CUSTOM_EVENT, new FireCustomEvent
                {
                    type = 65
                });
                this._panel.OnClose();
            }
        });

	}

	public void OnClickSetting()
	{
		this._panel.OnClose();
		Scene_Game.Get().OpenSetting();
	}
}

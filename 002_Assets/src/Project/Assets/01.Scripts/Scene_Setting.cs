/*
 * Drives the settings screen. Each toggle handler writes one flag to GameManager or
 * WhisperBlockManager and mirrors it on its button; the invite and friend-request options also
 * send the new value to the server. refresh() pulls every stored value back into the widgets and
 * also resets the chat macro slot cursor to 0. It runs at Awake and after changes that affect more
 * than one widget. Block, unblock and coupon requests show a loading alert, and handleEvent hides
 * it when the matching result packet arrives. The high-end graphics flag is compared with its
 * value at scene start to decide whether a restart or an asset unload is needed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scene_Setting : Scene_Base, EventListener
{
	/// <summary>
	/// Set at the end of a completed Awake and cleared in OnDestroy, so Get() returns null while
	/// the scene is redirecting to Scene_Init or after it is destroyed.
	/// </summary>
	private static Scene_Setting _singleton;

	[SerializeField]
	private UISlider				_bgmSlider;

	[SerializeField]
	private UISprite				_bgmMuteBtn;

	[SerializeField]
	private UISlider				_fxSlider;

	[SerializeField]
	private UISprite				_fxMuteBtn;

	public UIOnOffButton invitePushButton;
	public UIOnOffButton friendRequestButton;
	public UIOnOffButton highEndButton;
	public UIOnOffButton backgroundEffectButton;
	public UIOnOffButton hitEffectButton;
	public UIOnOffButton keyboardChatButton;

	public Camera camera;

	public UIInput[]				chatMacros;
	public UIPanel					chatMacroPanel;
	public UIInput					chatMacroSlotName;

	public UIImageButton			beforeSlotButton;
	public UIImageButton			nextSlotButton;

	public UIPanel					inGameUISettingPanel;
	public UIOnOffButton			hidePlayerListButton;
	public UIOnOffButton			hidePlayerListAnimationButton;
	public UIOnOffButton			plazaEmblemShowButton;
	public UIOnOffButton			plazaJoinMessageButton;
	public UIOnOffButton			controllerCenterCircleButton;
	public UIOnOffButton			chatWindowHistoryButton;
	public UIOnOffButton			hideShadowButton;

	public GameObject				couponButton;
	public GameObject				storyModePanel;

	public UIPanel					whisperBlockPanel;
	public UIOnOffButton			blockAnyWhisperButton;
	public UIOnOffButton			blockClanWhisperButton;
	public UIOnOffButton			blockFriendWhisperButton;
	public UIOnOffButton			blockCoupleWhisperButton;
	public UIDraggablePanel2		whisperBlockScrollView;
	public Panel_TopBar				topBar;
	public UIImageButton			FAQBtn;
	public GameObject				selectLanguage;
	
	public GameObject				controllerSettingBtn;
	public Panel_ControllerSetting	panel_controllerSetting;

	public UIImageButton			whisperBlockFindById;
	public UIImageButton			whisperBlockFindByNick;

	/// <summary>
	/// GameManager.HighEnd as it was when the scene opened. SetHighEndOption and
	/// HandleHighEndOnBack compare against it to tell a fresh switch-on, which asks for a restart,
	/// from a switch-off of a setup that started high-end, which unloads assets.
	/// </summary>
	private bool					_initHighEnd;

	public static Scene_Setting Get()
	{
		return _singleton;
	}

	public override void Awake()
	{
		// When the init scene has not been loaded, the scene jumps to Scene_Init and returns
		// before base.Awake, refresh and the singleton assignment run.
		if (GameManager.Get().isSceneInitLoaded == false)
		{
			SceneManager.LoadScene("Scene_Init");
			return;
		}

		base.Awake();

		refresh();

		AndroidManager.ShowBannerAd(false);

		if (GameManager.Get().showSnow == true)
			ShowBackgroundParticle(true);

		// The snow toggle is shown only when GameData allows particle effects.
		Utility.SetActive(backgroundEffectButton, GameData.Get().showParticleEffect);

		Utility.SetActive(FAQBtn, false);
		// The language picker appears only when the current nation has more than one usable
		// language; with 0 or 1 there is nothing to choose.
		selectLanguage.SetActive(Global.GlobalManager.Get().GetUsableLanguage(Global.GlobalManager.Get().nation).Count > 1);

		Utility.SetActive(plazaEmblemShowButton, GameManager.Get().PlazaEnabled);
		Utility.SetActive(plazaJoinMessageButton, GameManager.Get().PlazaEnabled);

		_initHighEnd = GameManager.Get().HighEnd;

		_singleton = this;
	}

	public override void OnDestroy()
	{
		_singleton = null;

		base.OnDestroy();
	}

	public override void OnBack()
	{
		// Runs before OnBackBase, so the high-end handling happens even when OnBackBase returns
		// true and the lobby is not loaded.
		HandleHighEndOnBack();

		if (OnBackBase())
			return;

		AwesomeSceneManager.Get().LoadLobby(false);
	}

	void HandleHighEndOnBack()
	{
		// If the flag ended up off, for example turned on and then off again, a pending restart
		// request is dropped.
		if (!GameManager.Get().HighEnd)
			AwesomeSceneManager.Get().needToRestart = false;
				
		// Only the change from on-at-open to off unloads the assets listed by
		// GetNeedToUnloadNecAssets and clears loadedAll.
		if (_initHighEnd && (GameManager.Get().HighEnd == false))
		{
			AssetBundleManager.@get().UnloadAssets(AssetBundleManager.@get().GetNeedToUnloadNecAssets(), true);
			AssetBundleManager.@get().loadedAll	= false;
		}
	}

	public void ReleaseBgmSlider()
	{
		// A nonzero release also unmutes. Dragging a muted bgm slider to 0.5 sets bgmEnabled to
		// true and bgmVolume to 0.5, while releasing at 0 stores volume 0 and leaves the enabled
		// flag as it was.
		float val = _bgmSlider.value;

		if (val != 0f)
			GameManager.Get().bgmEnabled = true;

		GameManager.Get().bgmVolume = val;
		
		// Redraws both channels, so a muted channel's slider drops to 0 while its stored volume is
		// kept.
		refreshMusicUi();
	}

	public void OnBgmMute()
	{
		// Mute does not touch bgmVolume, so unmuting puts the slider back at the last stored
		// level.
		GameManager.Get().bgmEnabled = !GameManager.Get().bgmEnabled;
		refreshMusicUi();
	}

	public void ReleaseFxSlider()
	{	
		// Same rule as ReleaseBgmSlider, applied to the effects channel.
		float val = _fxSlider.value;

		if (val != 0f)
			GameManager.Get().fxEnabled = true;

		GameManager.Get().fxVolume = val;
		
		refreshMusicUi();
	}

	public void OnFxMute()
	{
		GameManager.Get().fxEnabled = !GameManager.Get().fxEnabled;
		refreshMusicUi();
	}

	public void OnInvitePushOn()
	{
		SetInvitePushOption(true);
	}

	public void OnInvitePushOff()
	{
		SetInvitePushOption(false);
	}

	void SetInvitePushOption(bool value)
	{
		// The local flag and the button change first; then the server is sent the new value in a
		// TOGGLE_INVITE_ROOM_OPTION packet.
		GameManager.Get().inviteRoomEnabled = value;
		invitePushButton.SetValue(value);

		sylefen.Packet pack = new sylefen.Packet();
		pack.type = sylefen.Packet.Type.TOGGLE_INVITE_ROOM_OPTION;
		sylefen.ToggleInviteRoomOption data = new sylefen.ToggleInviteRoomOption();
		data.enabled = GameManager.Get().inviteRoomEnabled;
		Utility.AppendValue(pack, data);
		ClientManager.SendPacket(pack, true);
	}

	public void OnFriendRequestAllowOn()
	{
		SetFriendRequestAllowOption(true);
	}

	public void OnFriendRequestAllowOff()
	{
		SetFriendRequestAllowOption(false);
	}

	void SetFriendRequestAllowOption(bool value)
	{
		// Same sequence as the invite option, but the packet is TOGGLE_ADD_FRIEND_OPTION.
		GameManager.Get().friendRequestEnabled = value;
		friendRequestButton.SetValue(value);

		sylefen.Packet pack = new sylefen.Packet();
		pack.type = sylefen.Packet.Type.TOGGLE_ADD_FRIEND_OPTION;
		sylefen.ToggleAddFriendOption data = new sylefen.ToggleAddFriendOption();
		data.enabled = GameManager.Get().friendRequestEnabled;
		Utility.AppendValue(pack, data);
		ClientManager.SendPacket(pack, true);
	}

	public void OnClickMacroSetting()
	{
		// Loads slot lastMacroSlot into the inputs before the panel becomes visible. refresh()
		// sets that index back to 0 whenever the panel is closed without saving.
		GetCurrSlotMacro();
		Utility.SetActive(chatMacroPanel, true);
	}

	public void OnClickIngameUISetting()
	{
		Utility.SetActive(inGameUISettingPanel, true);
	}

	public void OnClickFAQ()
	{
		// Only KOREA opens the localized FAQ page; every other nation gets an alert with the
		// localized "Ing" text.
		if(Global.GlobalManager.Get().nation == Global.Nations.KOREA)
		{
			Application.OpenURL(LocalizerUtility.Localized("FAQURL"));
		}
		else
		{
			GameManager.Get().showAlert(LocalizerUtility.Localized("Ing"), Panel_Alert.ButtonType.OKAY, null);
		}
	}

	public void OnClickCloseStoryMode()
	{
		storyModePanel.SetActive(false);
	}

	public void OnClickKakaoStory()
	{
		// Only a result of 1 from the YES_NO alert opens the page and logs the Viral event.
		GameManager.Get().showAlert(LocalizerUtility.Localized("AlertKakaoStory2"), Panel_Alert.ButtonType.YES_NO, (Panel_Alert alert, int result) => {
			if (result == 1)
			{
				Application.OpenURL("https://story.kakao.com/ch/examplechannel/app");
				GoogleAnalytics.instance.LogEvent("Viral", "KakaoStory(Coupon)");
			}
		});
	}

	public void OnClickCafe()
	{
		Application.OpenURL(LocalizerUtility.Localized("CafeURL"));
	}

    string escapeURL(string url)
    {
		return WWW.EscapeURL(url).Replace("+", "%20");
    }

	public void OnClickEmail()
	{
		Application.OpenURL(LocalizerUtility.Localized("NewFAQURL"));
	}

	public void OpenEmailLink()
	{
		sylefen.TPlayer player = GameManager.Get().myPlayer.tplayer;

		var subject = LocalizerUtility.Localized("EmailSubject");
		// The body template is filled with seven values in this order: player name, stored
		// USER_ID, bundle version, patchset version, device model, operating system and system
		// memory size.
		var body =string.Format(LocalizerUtility.Localized("NewEmailBody"), player.@public.name, PlayerPrefs.GetString("USER_ID"), CurrentBundleVersion.version,
			GameManager.Get().patchsetVersion, SystemInfo.deviceModel, SystemInfo.operatingSystem, SystemInfo.systemMemorySize);

		// Subject and body are escaped separately, so characters such as & or ? inside them do not
		// split the query string.
		Application.OpenURL("mailto:" + LocalizerUtility.Localized("QuestionEmailAddress") + "?subject=" + escapeURL(subject) + "&body=" + escapeURL(body));
	}

	public void OnClickToLogin()
	{
		// When hidePopup returns true, the click ends there and the exit dialog is not shown.
		if (GameManager.Get().hidePopup())
            return;

        GameManager.Get().showCustomAlert("Panel_Exit_Alert", string.Empty, (Panel_Alert alert, int result) => {
	        if (result == 1)
			{
				// On result 1, GameManager state is cleared before the client connection is
				// closed.
				GameManager.Get().clear();
				ClientManager.Close();
	        }
		}, Panel_Alert.ButtonType.NONE, null, null, false);
	}

	public void OnClickWhisperBlock()
	{
		RefreshWhisperBlockScrollView();
		Utility.SetActive(whisperBlockPanel, true);
	}

	void RefreshWhisperBlockScrollView()
	{
		// For TAIWAN, the find-by-id button is hidden and the find-by-nickname button moves to x =
		// 0, keeping its y; z becomes 0.
		if(Global.GlobalManager.Get().nation == Global.Nations.TAIWAN)
		{
			Utility.SetActive(whisperBlockFindById, false);
			float y = whisperBlockFindByNick.transform.localPosition.y;
			whisperBlockFindByNick.transform.localPosition = new Vector3(0, y);
		}

		var whisperBlockPlayers = WhisperBlockManager.@get().BlockPlayers();
			
		if (whisperBlockPlayers.Count > 0)
		{
			// Sorts descending by the int that the cells show as level, so [("a",3),("b",10)]
			// lists b first.
			whisperBlockPlayers.Sort((KeyValuePair<string, int> p1, KeyValuePair<string, int> p2) => {
				return p2.Value.CompareTo(p1.Value);
			});
		}
		
		// The list is rebuilt with the current count, and each item is filled by index from the
		// sorted list captured by the closure.
		whisperBlockScrollView.Init(whisperBlockPlayers.Count, (UIListItem item, int idx) => {
			item.Target.GetComponent<WhisperBlockCell>().Init(whisperBlockScrollView, whisperBlockPlayers[idx].Key, whisperBlockPlayers[idx].Value);
		}, false);
	}

	public void OnClickWhisperBlockClose()
	{
		Utility.SetActive(whisperBlockPanel, false);
		// The block toggles on this panel only set WhisperBlockManager fields; SaveOptions is
		// called once, as the panel closes.
		WhisperBlockManager.@get().SaveOptions();
	}

	/// <summary>
	/// Number of macro slots; 0 when the player or its private data is missing. For example, level
	/// 2 gives 3 slots with indices 0 to 2.
	/// </summary>
	public int numOfSlots
	{
		get
		{
			// level이 0부터 시작하므로 1을 더해준다
			int ret = 0;
			MyPlayer player = GameManager.Get().myPlayer;
			if (player != null && player.tplayer != null && player.tplayer.@private != null)
				ret = player.tplayer.@private.chatMacroSlotLevel + 1;

			return ret;
		}
	}

	public void OnClickSaveMacro()
    {
		SaveMacro();
        Utility.SetActive(chatMacroPanel, false);
	}

	public void OnCloseChatMacro()
	{
		// refresh sets the slot index back to 0 and disables the previous-slot button, so a
		// reopened panel starts at the first slot. Edits that were not saved are not written.
		refresh();
		Utility.SetActive( chatMacroPanel, false );
	}

	public void SaveMacro()
	{
		string name = chatMacroSlotName.value;
		List<string> macros = new List<string>();
		// All three inputs are checked; if any text is filtered, the alert is shown and the method
		// returns, so MacroManager receives nothing for that slot.
		for (int i = 0; i < 3; i++)
		{
			if(BadWordFilter.isFilterString(chatMacros[i].text))
			{
				GameManager.Get().showAlert( LocalizerUtility.Localized("ContainBadword"), Panel_Alert.ButtonType.OKAY, null );
				return;
			}

			macros.Add(chatMacros[i].value);
		}
		// Stores under lastMacroSlot, so it must run before the index moves, which is how both
		// navigation handlers call it.
		MacroManager.@get().SaveMacro(lastMacroSlot, name, macros);

	}

	/// <summary>
	/// Index of the macro slot currently shown in the inputs; refresh sets it back to 0.
	/// </summary>
	private int lastMacroSlot = 0;
	public void GetCurrSlotMacro()
	{
		chatMacroSlotName.value = MacroManager.@get().GetMacroName(lastMacroSlot);

		List<string> macros = MacroManager.@get().GetMacroStrings(lastMacroSlot);
		// Copies the slot's first three strings into the three inputs.
		for (int i = 0; i < 3; i++)
			chatMacros[i].value = macros[i];
	}

	public void OnClickBeforeMacroSlot()
	{
		// The current inputs are saved under the old index before it is decremented. Reaching
		// index 0 disables the previous button; any other index enables both buttons.
		SaveMacro();
		lastMacroSlot--;
		if (lastMacroSlot == 0)
			beforeSlotButton.isEnabled = false;
		else
		{
			beforeSlotButton.isEnabled = true;
			nextSlotButton.isEnabled = true;
		}

		GetCurrSlotMacro();
	}

	public void OnClickNextMacroSlot()
	{
		// At the last owned slot, this shows the buy-slot alert and returns without saving or
		// moving. With numOfSlots 3, index 2 stops here.
		if (lastMacroSlot == numOfSlots - 1)
		{
			GameManager.Get().showAlert(LocalizerUtility.Localized("NeedBuySlot"), Panel_Alert.ButtonType.OKAY, null);
			return;
		}

		SaveMacro();
		lastMacroSlot++;
		// Next is disabled when the index equals the chat macro upgrade's max level; with max
		// level 4, it is disabled at index 4.
		if (lastMacroSlot == ResourceManager.Get().upgradeInfoes.GetMaxLevel(ResourceUpgradeInfo.UpgradeType.ChatMacro))
			nextSlotButton.isEnabled = false;
		else
		{
			beforeSlotButton.isEnabled = true;
			nextSlotButton.isEnabled = true;
		}

		GetCurrSlotMacro();
	}

	public void OnClickInGamePanelClose()
	{
		Utility.SetActive(inGameUISettingPanel, false);
	}

	public void OnHidePlayerListOn()
	{
		SetHidePlayerListOption(true);
	}

	public void OnHidePlayerListOff()
	{
		SetHidePlayerListOption(false);
	}
    
	/// <summary>
	/// Each of these in-game UI setters writes its flag to GameManager and mirrors it on its
	/// button; none of them sends a packet.
	/// </summary>
	void SetHidePlayerListOption(bool value)
	{
		GameManager.Get().HidePlayerListEnabled = value;
		hidePlayerListButton.SetValue(value);
	}

	public void OnHidePlayerAnimOn()
	{
		SetHidePlayerAnimOption(true);
	}

	public void OnHidePlayerAnimOff()
	{
		SetHidePlayerAnimOption(false);
	}
    
	void SetHidePlayerAnimOption(bool value)
	{
		GameManager.Get().HidePlayerListAnimationEnabled = value;
		hidePlayerListAnimationButton.SetValue(value);
	}

	public void OnPlazaEmblemShowOn()
	{
		SetPlazaEmblemShowOption(true);
	}

	public void OnPlazaEmblemShowOff()
	{
		SetPlazaEmblemShowOption(false);
	}
	void SetPlazaEmblemShowOption(bool value)
	{
		GameManager.Get().PlazaEmblemShowEnabled = value;
		plazaEmblemShowButton.SetValue(value);
	}

	public void OnPlazaJoinMessageOn()
	{
		SetPlazaJoinMessageOption(true);
	}

	public void OnPlazaJoinMessageOff()
	{
		SetPlazaJoinMessageOption(false);
	}

	void SetPlazaJoinMessageOption(bool value)
	{
		GameManager.Get().PlazaJoinMessageEnabled = value;
		plazaJoinMessageButton.SetValue(value);
	}

	public void OnControllerCenterCircleOn()
	{
		SetControllerCircleOption(true);
	}

	public void OnControllerCenterCircleOff()
	{
		SetControllerCircleOption(false);
	}

	void SetControllerCircleOption(bool value)
	{
		GameManager.Get().ControllerCenterCircleEnabled = value;
		controllerCenterCircleButton.SetValue(value);
	}

	public void OnChatHistoryMinumumOn()
	{
		SetChatHistoryMinumumOption(true);
	}

	public void OnChatHistoryMinumumOff()
	{
		SetChatHistoryMinumumOption(false);
	}

	public void OnHideShadowOn()
	{
		SetHideShadowOption(true);
	}

	public void OnHideShadowOff()
	{
		SetHideShadowOption(false);
	}

	void SetHideShadowOption(bool value)
	{
		GameManager.Get().HideShadow = value;
	
		hideShadowButton.SetValue(value);
	}

	void SetChatHistoryMinumumOption(bool value)
	{
		GameManager.Get().ChatWindowHistoryMinimum = value;
		chatWindowHistoryButton.SetValue(value);
	}

	public void OnBlockAnyWhisperOn()
	{
		SetBlockAnyWhisper(true);
	}

	public void OnBlockAnyWhisperOff()
	{
		SetBlockAnyWhisper(false);
	}

	public void OnBlockClanWhisperOn()
	{
		SetBlockClanWhisper(true);
	}

	public void OnBlockClanWhisperOff()
	{
		SetBlockClanWhisper(false);
	}
	
	public void OnBlockFriendWhisperOn()
	{
		SetBlockFriendWhisper(true);
	}

	public void OnBlockFriendWhisperOff()
	{
		SetBlockFriendWhisper(false);
	}

	public void OnBlockCoupleWhisperOn()
	{
		SetBlockCoupleWhisper(true);
	}

	public void OnBlockCoupleWhisperOff()
	{
		SetBlockCoupleWhisper(false);
	}

	/// <summary>
	/// The whisper block setters change WhisperBlockManager fields only; OnClickWhisperBlockClose
	/// saves them.
	/// </summary>
	void SetBlockAnyWhisper(bool value)
	{
		WhisperBlockManager.@get().Any = value;
		blockAnyWhisperButton.SetValue(value);
	}

	void SetBlockClanWhisper(bool value)
	{
		WhisperBlockManager.@get().Clan = value;
		blockClanWhisperButton.SetValue(value);
	}

	void SetBlockFriendWhisper(bool value)
	{
		WhisperBlockManager.@get().Friend = value;
		blockFriendWhisperButton.SetValue(value);
	}

	void SetBlockCoupleWhisper(bool value)
	{
		WhisperBlockManager.@get().Couple = value;
		blockCoupleWhisperButton.SetValue(value);
	}

	public void OnBlockByID()
	{
		// The input alert's text is passed on when the result is 1 or more; type 0 tells PostBlock
		// the text is a player ID.
		Panel_Alert popup = GameManager.Get().showCustomAlert("Panel_Input_Alert", LocalizerUtility.Localized("AlertBlockById"), (Panel_Alert alert, int result) => {
			if (result >= 1)
			{
				PostBlock(0, (alert as Panel_Input_Alert).text);
			}
		}, Panel_Alert.ButtonType.YES_NO, null, null, false);

		popup.title = LocalizerUtility.Localized("AlertBlockByIdTitle");
	}

	public void OnBlockByNickName()
	{
		// Same input flow, but type 1 makes PostBlock send the text as a player name.
		Panel_Alert popup = GameManager.Get().showCustomAlert("Panel_Input_Alert", LocalizerUtility.Localized("AlertBlockByName"), (Panel_Alert alert, int result) => {
			if (result >= 1)
			{
				PostBlock(1, (alert as Panel_Input_Alert).text);
			}
		}, Panel_Alert.ButtonType.YES_NO, null, null, false);

		popup.title = LocalizerUtility.Localized("AlertBlockByNameTitle");
	}

	void PostBlock(int type, string value)
	{
		// Empty or whitespace-only input returns before the loading alert is shown, so no request
		// is sent and no alert is left waiting.
		string val = value.Trim();
		if (string.IsNullOrEmpty(val))
			return;

		// Hidden in handleEvent when WHISPER_BLOCK_RESULT arrives.
		showLoadingAlert(LocalizerUtility.Localized("Loading"));

		sylefen.Packet pack = new sylefen.Packet();
		pack.type = sylefen.Packet.Type.PROC_WHISPER_BLOCK;
		sylefen.WhisperBlockRequest data = new sylefen.WhisperBlockRequest();
		data.blockType = sylefen.WhisperBlockRequest.BlockType.BLOCK;
		if (type == 0)
			data.playerID = value;
		else if (type == 1)
			data.playerName = value;
		Utility.AppendValue(pack, data);
		ClientManager.SendPacket(pack, true);
	}

	public void OnClickCoupon()
	{
		Panel_Alert popup = GameManager.Get().showCustomAlert("Panel_Input_Alert", LocalizerUtility.Localized("CouponInputMessage"), (Panel_Alert alert, int result) => {
			if (result >= 1)
			{
				PostClickCoupon((alert as Panel_Input_Alert).text);
			}
		}, Panel_Alert.ButtonType.YES_NO, null, null, false);

		popup.title = LocalizerUtility.Localized("CouponInput");
	}

	void PostClickCoupon(string couponText)
	{
		string val = couponText.Trim();
		// Same empty check as PostBlock. The loading alert is hidden when handleEvent receives
		// INPUT_COUPON_RESULT.
		if (string.IsNullOrEmpty(val))
			return;

		showLoadingAlert(LocalizerUtility.Localized("Loading"));

		sylefen.Packet pack = new sylefen.Packet();
		pack.type = sylefen.Packet.Type.INPUT_COUPON;
		sylefen.InputCoupon data = new sylefen.InputCoupon();
		data.couponID = couponText;

		Utility.AppendValue(pack, data);
		ClientManager.SendPacket(pack, true);
	}

	public void OnClickStory1()
	{
		AndroidManager.openApp(LocalizerUtility.Localized("SingleMode_1_App"));
	}

	public void OnClickStory2()
	{
		AndroidManager.openApp(LocalizerUtility.Localized("SingleMode_2_App"));
	}

	public void OnClickStory3()
	{
		
	}

	public void OnSnowEffectOn()
	{
		SetSnowEffectOption(true);

	}

	public void OnSnowEffectOff()
	{
		SetSnowEffectOption(false);
	}
    
	void SetSnowEffectOption(bool value)
	{
		GameManager.Get().showSnow = value;
		ShowBackgroundParticle(value);

		// refresh brings the snow button and every other widget in line with the stored flags, and
		// it also resets the macro slot index.
		refresh();
	}

	public void OnHighEndOn()
	{
		SetHighEndOption(true);
	}

	public void OnHighEndOff()
	{
		SetHighEndOption(false);
	}

	void SetHighEndOption(bool value)
	{
		// If HighEnd was already on when the scene opened, turning it on just sets the flag.
		// Otherwise a two-button alert asks first, and only result 1 sets the flag, marks
		// needToRestart and offers the restart.
		if (value == true)
		{
			if (_initHighEnd)
				GameManager.Get().HighEnd = true;
			else
			{
				Singleton<PopupManager>.Get().ShowTwoBtnAlert(LocalizerUtility.Localized("SetHighEndAlert"), (Panel_Alert alert, int result) => {
					if (result == 1)
					{
						GameManager.Get().HighEnd = true;
						AwesomeSceneManager.Get().needToRestart = true;
						SetRestart();
						refresh();
					}
				});
			}
		}
		else
		{
			GameManager.Get().HighEnd = false;
		}
		// Runs before the alert is answered, so the button shows the stored value, still off,
		// until the callback's refresh after confirmation.
		refresh();
	}

	public void OnHitEffectOn()
	{
		SetHitEffectOption(true);
	}

	public void OnHitEffectOff()
	{
		SetHitEffectOption(false);
	}

	void SetHitEffectOption(bool value)
	{
		GameManager.Get().UseHitEffect = value;
		hitEffectButton.SetValue(value);
	}

	public void OnKeyboardChatOn()
	{
		SetKeyboardChatOption(true);
	}

	public void OnKeyboardChatOff()
	{
		SetKeyboardChatOption(false);
	}

	void SetKeyboardChatOption(bool value)
	{
		GameManager.Get().KeyboardChat = value;
		keyboardChatButton.SetValue(value);
	}

	void SetRestart()
	{
		// Result 1 resets asset loading, clears needToRestart and loads Scene_Login. Any other
		// result leaves needToRestart set, and HandleHighEndOnBack keeps it set as long as HighEnd
		// stays on.
		Singleton<PopupManager>.Get().ShowTwoBtnCustomAlert("Panel_Alert", LocalizerUtility.Localized("SetRestart"), LocalizerUtility.Localized("NowRestart"), LocalizerUtility.Localized("AfterRestart"), (Panel_Alert alert, int result) => {
			if (result == 1)
			{
				AssetBundleManager.@get().ResetLoad(true);

				AwesomeSceneManager.Get().needToRestart = false;
				SceneManager.LoadScene("Scene_Login");
			}
		},null);
	}

	public void OnClickPurchaseRestoreButton()
	{
		// The constant chooses between the AndroidManager restore path and the Unity IAP restore.
		if (Constants.ONESTORE_RESTORE)
		{
			AndroidManager.RestoreOnestorePurchase();
		}
		else
		{
			UnityIAPManager.Get().Restore();
		}
	}

	/// <summary>
	/// Reads every toggle and the music widgets from GameManager and WhisperBlockManager. It also
	/// resets the macro slot cursor, so every caller resets it too.
	/// </summary>
	void refresh()
	{
		refreshMusicUi();

		invitePushButton.SetValue(GameManager.Get().inviteRoomEnabled);
		friendRequestButton.SetValue(GameManager.Get().friendRequestEnabled);
		highEndButton.SetValue(GameManager.Get().HighEnd);
		backgroundEffectButton.SetValue(GameManager.Get().showSnow);
		hitEffectButton.SetValue(GameManager.Get().UseHitEffect);
		keyboardChatButton.SetValue(GameManager.Get().KeyboardChat);
		hidePlayerListButton.SetValue(GameManager.Get().HidePlayerListEnabled);
		hidePlayerListAnimationButton.SetValue(GameManager.Get().HidePlayerListAnimationEnabled);
		plazaEmblemShowButton.SetValue(GameManager.Get().PlazaEmblemShowEnabled);
		plazaJoinMessageButton.SetValue(GameManager.Get().PlazaJoinMessageEnabled);
		controllerCenterCircleButton.SetValue(GameManager.Get().ControllerCenterCircleEnabled);
		chatWindowHistoryButton.SetValue(GameManager.Get().ChatWindowHistoryMinimum);
		hideShadowButton.SetValue(GameManager.Get().HideShadow);
		lastMacroSlot = 0;
		beforeSlotButton.isEnabled = false;

		blockAnyWhisperButton.SetValue(WhisperBlockManager.@get().Any);
		blockClanWhisperButton.SetValue(WhisperBlockManager.@get().Clan);
		blockFriendWhisperButton.SetValue(WhisperBlockManager.@get().Friend);
		blockCoupleWhisperButton.SetValue(WhisperBlockManager.@get().Couple);
	}

	void refreshMusicUi()
	{
		// A channel shows its stored volume only while enabled and 0 while muted; its mute sprite
		// is chosen by the same flag.
		_bgmMuteBtn.spriteName = GameManager.Get().bgmEnabled ? "btn_sound_n" : "btn_sound_p";
		_bgmSlider.value = GameManager.Get().bgmEnabled ? GameManager.Get().bgmVolume : 0f;

		_fxMuteBtn.spriteName = GameManager.Get().fxEnabled ? "btn_sound_n" : "btn_sound_p";
		_fxSlider.value = GameManager.Get().fxEnabled ? GameManager.Get().fxVolume : 0f;
	}

	public virtual void handleEvent(GameEvent e)
	{
		// Base handling runs first; after that only SOCKET_GOT_PACKET events are examined, with
		// the packet taken from args[0].
		base.handleEvent(e);

		if (e.type == GameEventType.SOCKET_GOT_PACKET)
		{
			var pack = e.args[0] as sylefen.Packet;
			if (pack.type == sylefen.Packet.Type.PLOT_Q_LIST)
			{
				RefreshTopbar();
			}
			else if (pack.type == sylefen.Packet.Type.INPUT_COUPON_RESULT)
			{
				// 쿠폰 사용
				var data = Utility.GetExtensible<sylefen.InputCouponResult>(pack);
				hideLoadingAlert();
				GameManager.Get().showAlert(data.message, Panel_Alert.ButtonType.OKAY, null);
			}
			else if(pack.type == sylefen.Packet.Type.WHISPER_BLOCK_RESULT)
			{
				var data = Utility.GetExtensible<sylefen.WhisperBlockResult>(pack);
				hideLoadingAlert();

				// On success, the name is added with its level for BLOCK or removed for UNBLOCK,
				// and the list is rebuilt; on failure, the server's message is shown.
				if (LMPacketResult.isSuccess(data.status))
				{
					if (data.blockType == sylefen.WhisperBlockResult.BlockType.BLOCK)
					{
						WhisperBlockManager.@get().AddBlockPlayer(data.name, data.level);
					}
					else if (data.blockType == sylefen.WhisperBlockResult.BlockType.UNBLOCK)
					{
						WhisperBlockManager.@get().RemoveBlockPlayer(data.name);
					}
					RefreshWhisperBlockScrollView();
				}
				else
				{
					GameManager.Get().showAlert(data.message, Panel_Alert.ButtonType.OKAY, null);
				}
			}
		}
	}

	public void OnClickControllerSetting()
	{
		// The panel is activated before Init receives this scene.
		Utility.SetActive(panel_controllerSetting, true);
		panel_controllerSetting.Init(this);
	}
}

/// <summary>
/// One row of the whisper block list, filled in by Scene_Setting.RefreshWhisperBlockScrollView.
/// </summary>
public class WhisperBlockCell : MonoBehaviour
{
	[SerializeField]
	UIDragScrollView	_scrollView;

	[SerializeField]
	UILabel				_name;

	[SerializeField]
	UILabel				_level;

	public void Init(UIScrollView scrollView, string name, int level)
	{
		// Points the row's drag component at the list, so dragging a row scrolls the list. Level 7
		// is shown as "Lv.7".
		_scrollView.scrollView = scrollView;
		_name.text = name;
		_level.text = string.Format("Lv.{0}", level);
	}

	public void OnRemoveButton()
	{
		// Sends an UNBLOCK request for the shown name. The row disappears only after
		// Scene_Setting.handleEvent receives a successful WHISPER_BLOCK_RESULT and rebuilds the
		// list.
		sylefen.Packet pack = new sylefen.Packet();
		pack.type = sylefen.Packet.Type.PROC_WHISPER_BLOCK;
		sylefen.WhisperBlockRequest data = new sylefen.WhisperBlockRequest();
		data.blockType = sylefen.WhisperBlockRequest.BlockType.UNBLOCK;
		data.playerName = _name.text;
		Utility.AppendValue(pack, data);
		ClientManager.SendPacket(pack, true);
	}
}

/*
 * Shows the end-of-match result screen. Show opens the popup, and Initialize snapshots the room's
 * last result data and its players. Refresh then picks one result panel by game mode, sets the
 * auto-continue timer and toggles the buttons. Update counts the auto-continue timer down and
 * drives the action button's cooldown gauge. Several steps read _panelCurrentResult, so
 * OpenPanelAccordingToMode must run before SetDataUICenter and before the action-button check. The
 * continue, leave, add-friend and report handlers forward to Scene_Game or to the friend and
 * report popups, passing the snapshotted players.
 */
using System;
using System.Collections.Generic;
using sylefen;
using ProtoBuf;
using UnityEngine;
using UnityEngine.UI;

public class Popup_GameResult : PopupBase
{
	[SerializeField]
	private Image _modeImage;

	[SerializeField]
	private Button _gameResultContinueButton;

	[SerializeField]
	private Button _leaveButton;

	[SerializeField]
	private Button _addFriendButton;

	[SerializeField]
	private Button _reportButton;

	[SerializeField]
	private Button _actionButton;

	[SerializeField]
	private Image _gauge;

	[SerializeField]
	private Image _bottomLineImage;

	[SerializeField]
	private GameObject _gameData;

	[SerializeField]
	private Popup_ResultActionList _resultActionList;

	[SerializeField]
	private Panel_StoryModeResult _panelStoryModeResult;

	[SerializeField]
	private Panel_DefenseResult _panelDefenseResult;

	[SerializeField]
	private Panel_SingleStoryResult _panelSingleStoryResult;

	[SerializeField]
	private Panel_HalloweenRaidResult _panelHalloweenRaidResult;

	[SerializeField]
	private Panel_LadderResult _panelLadderResult;

	[SerializeField]
	private Panel_TeamResult _panelTeamResult;

	[SerializeField]
	private Panel_IndividualResult _panelIndividualResult;

	/// <summary>
	/// Panel chosen by OpenPanelAccordingToMode; it stays null until the first Refresh, which is
	/// why GetUnitInPodium checks for null.
	/// </summary>
	private Panel_ResultBase _panelCurrentResult;

	private Scene_Game _scene;

	private RoomResultData _roomResultData;

	private List<TPlayer> _players;

	/// <summary>
	/// Seconds left before Update continues automatically; it is float.MaxValue in modes that never
	/// auto-continue.
	/// </summary>
	private float _gameResultHideTimer;

	/// <summary>
	/// Cooldown of the action button in seconds. Below zero the gauge is full and the button is
	/// usable, and a click sets it to 1.
	/// </summary>
	private float _actionTimer;

	public static Popup_GameResult Show(Scene_Game scene)
	{
		Popup_GameResult popup_GameResult = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_GameResult>(PopupManager.Type.Popup_GameResult);
		popup_GameResult.transform.SetSiblingIndex(0);
		if (popup_GameResult != null)
		{
			popup_GameResult.Initialize(scene);
		}
		return popup_GameResult;
	}

	public void Initialize(Scene_Game scene)
	{
		AudioController.Play("SE_RESULT");
		_scene = scene;
		_roomResultData = scene.LastRoomResultData;
		// Copy of the player list, so the add-friend and report popups get the players of this
		// result.
		_players = new List<TPlayer>();
		for (int i = 0; i < _roomResultData.PlayerList.Count; i++)
		{
			_players.Add(_roomResultData.PlayerList[i]);
		}
		// These static sets are cleared so players reported or invited after an earlier match can
		// be chosen again on this screen.
		Popup_Report.alreadyReportPlayerIds.Clear();
		Popup_AddFriend.alreadyInvited.Clear();
		Refresh();
	}

	public void Refresh()
	{
		// Order matters: the panel must be chosen before SetDataUICenter and the action-button
		// check, because both read _panelCurrentResult.
		SetRoomTimer();
		OpenPanelAccordingToMode();
		SetDataUICenter();
		Utility.SetActive(_gameResultContinueButton, !_scene.mustLeaveAtResult);
		// The action button appears only when actions are enabled, the local player is on the
		// podium and the mode is not a ladder mode.
		Utility.SetActive(_actionButton, GameManager.Get().ActionEnabled && _panelCurrentResult.IsMyPlayerInPodium() && !Constants.Mode.IsLadderMode(_roomResultData.Mode));
		Utility.SetActive(_leaveButton, !Constants.SINGLEMODE);
		Utility.SetActive(_addFriendButton, !Constants.SINGLEMODE);
		Utility.SetActive(_reportButton, !Constants.SINGLEMODE);
	}

	public void Update()
	{
		_gameResultHideTimer -= Time.deltaTime;
		if (_gameResultHideTimer <= 0f)
		{
			_gameResultHideTimer = -1f;
			Scene_Game.Get().OnClickResultContinue();
		}
		// Worked example: after a click the timer is 1, so fill is (1-1)/1 = 0; with 0.25 s left,
		// fill is 0.75. Once the timer drops below zero the button turns white and takes clicks
		// again. With the default value of 0, the first frame already fills the gauge and enables
		// the button.
		float num = _actionTimer;
		if (num < 0f)
		{
			if (_gauge != null)
			{
				_gauge.fillAmount = 1f;
			}
			return;
		}
		float num2 = 1f;
		// Clamped to 1 so the gauge fill stays between 0 and 1.
		if (num > num2)
		{
			num = num2;
		}
		if (_gauge != null)
		{
			_gauge.fillAmount = (num2 - num) / num2;
		}
		num -= Time.deltaTime;
		_actionTimer = num;
		if (num < 0f)
		{
			_actionButton.image.color = Color.white;
			_actionButton.enabled = true;
		}
	}

	private void SetRoomTimer()
	{
		// Ladder modes leave the room at once and never auto-continue. Development builds and mode
		// 39 wait for the player, and all other modes continue after 30 seconds.
		if (Constants.Mode.IsLadderMode(_roomResultData.Mode))
		{
			_gameResultHideTimer = float.MaxValue;
			ClientManager.SendPacket(Packet.Type.LEAVE_ROOM, new LeaveRoom());
		}
		else if (Constants.DEVELOPMENT_MODE || _roomResultData.Mode == 39)
		{
			_gameResultHideTimer = float.MaxValue;
		}
		else
		{
			_gameResultHideTimer = 30f;
		}
	}

	private void OpenPanelAccordingToMode()
	{
		// Hides these panels before one is picked and shown below.
		Utility.SetActive(_panelStoryModeResult, isActive: false);
		Utility.SetActive(_panelDefenseResult, isActive: false);
		Utility.SetActive(_panelSingleStoryResult, isActive: false);
		Utility.SetActive(_panelLadderResult, isActive: false);
		Utility.SetActive(_panelTeamResult, isActive: false);
		Utility.SetActive(_panelIndividualResult, isActive: false);
		Panel_ResultBase panel_ResultBase;
		// Checks run top to bottom and the first match wins. For example, mode 33 is kept out of
		// the ladder panel even if it counts as a ladder mode, and falls through to the team or
		// individual check.
		if (_roomResultData.Mode == 22 || _roomResultData.Mode == 29)
		{
			panel_ResultBase = _panelStoryModeResult;
		}
		else if (_roomResultData.Mode == 6)
		{
			panel_ResultBase = _panelDefenseResult;
		}
		else if (_roomResultData.Mode == 39)
		{
			panel_ResultBase = _panelSingleStoryResult;
		}
		else if (_roomResultData.Mode == 41 || _roomResultData.Mode == 57 || _roomResultData.Mode == 58)
		{
			panel_ResultBase = _panelHalloweenRaidResult;
		}
		else if (Constants.Mode.IsLadderMode(_roomResultData.Mode) && _roomResultData.Mode != 33)
		{
			panel_ResultBase = _panelLadderResult;
		}
		else if (Constants.Mode.IsTeamMode(_roomResultData.Mode))
		{
			panel_ResultBase = _panelTeamResult;
		}
		else
		{
			panel_ResultBase = _panelIndividualResult;
		}
		panel_ResultBase.Initialize(_roomResultData);
		Utility.SetActive(panel_ResultBase, isActive: true);
		_panelCurrentResult = panel_ResultBase;
	}

	private void SetModeImage()
	{
		int mode = _roomResultData.Mode;
		// Mode 22 with IsNoLimit borrows mode 29's image. If no sprite loads for the path, the
		// image is hidden.
		if (mode == 22 && _roomResultData.IsNoLimit)
		{
			mode = 29;
		}
		string path = $"{Localizer.LocalizingPath()}ModeImage/lobby_mode_{mode}.png";
		_modeImage.sprite = Utility.LoadResource<Sprite>(path);
		if (_modeImage.sprite == null)
		{
			Utility.SetActive(_modeImage, isActive: false);
		}
	}

	private void SetDataUICenter()
	{
		// This runs only when the panel has one data entry or none. It resets the bottom line's
		// right offset, uses font size 45 for the values and shifts the data group left by half
		// its total width; a width sum of 300, for example, puts it at x = -150 so it is centred.
		if (_panelCurrentResult.GetDataCount() > 1)
		{
			return;
		}
		_bottomLineImage.rectTransform.offsetMax = new Vector2(0f, _bottomLineImage.rectTransform.offsetMax.y);
		_panelCurrentResult.SetAllDataValueFontSize(45);
		_panelCurrentResult.UpdateAllDataPosition();
		_gameData.transform.localPosition = new Vector3((0f - _panelCurrentResult.GetAllDataWidthSum()) / 2f, _gameData.transform.localPosition.y, 0f);
	}

	public SkinGameView GetUnitInPodium(long id)
	{
		if (_panelCurrentResult == null)
		{
			return null;
		}
		return _panelCurrentResult.GetUnitInPodium(id);
	}

	public void OnClickContinue()
	{
		AudioController.Stop("SE_RESULT");
		Scene_Game.Get().OnClickResultContinue();
	}

	public void OnClickLeaveRoom()
	{
		AudioController.Stop("SE_RESULT");
		Scene_Game.Get().OnClickLeaveRoom();
	}

	public void OnClickAddFriend()
	{
		Popup_AddFriend.Show(_players);
	}

	public void OnClickReport()
	{
		Popup_Report.Show(Popup_Report.ReportType.RESULT_REPORT, _players);
	}

	public void OnClickAction()
	{
		_actionTimer = 1f;
		_actionButton.image.color = Color.gray;
		_actionButton.enabled = false;
		if (_resultActionList.CanAction())
		{
			_resultActionList.Open(false, true);
		}
		else
		{
			_actionTimer = 0f;
		}
	}

	/// <summary>
	/// Back navigation acts like continue while the popup is open; when it is closed, false reports
	/// the press as unhandled.
	/// </summary>
	public override bool OnBack()
	{
		if (!isOpen)
		{
			return false;
		}
		OnClickContinue();
		return true;
	}
}

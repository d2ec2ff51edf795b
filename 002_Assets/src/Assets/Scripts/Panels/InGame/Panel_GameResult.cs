/*
 * Shows the end-of-game result screen and picks the team, story or personal sub-panel by room
 * mode. show starts a countdown that Update runs while the panel is active. When the countdown
 * reaches zero, the panel hides and the scene leaves the room. Contest and story rooms use
 * float.MaxValue, which in practice never runs out, and contest rooms send LEAVE_ROOM at once.
 */
using sylefen;
using UnityEngine;


public class Panel_GameResult_Old : PopupPanel
{
	private Scene_Game scene;

	private float gameResultHideTimer;
	public GameObject[] resultCells;

	public Panel_Classic_Old gameResultPersonalPanel;
	public Panel_TeamResult_Old gameResultTeamPanel;
	public Panel_SingleStoryResult_Old singleStoryResultPanel;

	public UIImageButton gameResultContinueButton;
	public UIImageButton gameResultLeaveButton;

	public void Awake()
	{
		// Starts fully transparent.
		GetComponent<UIPanel>().alpha = 0;
	}

	public void show(Scene_Game scene, bool visible)
	{
		Room room = GameManager.Get().room;
		MyPlayer me = GameManager.Get().myPlayer;

		this.scene = scene;

		Utility.SetActive(this, visible);
		// Chat is hidden while results are visible and shown again when they close.
		Utility.SetActive(scene.chattingManager, !visible);

		AndroidManager.ShowResultAD(visible);

		if (visible)
		{
			if (room.mode == Room.Mode.CONTEST)
			{
				gameResultHideTimer = float.MaxValue;
				// 경연장의 경우 바로 퇴장
				ClientManager.SendPacket(Packet.Type.LEAVE_ROOM, new LeaveRoom());
			}
			else if (room.mode == Room.Mode.STORY_MODE)
			{
				gameResultHideTimer = float.MaxValue;
			}
			else
			{
				gameResultHideTimer = 15; // 그 외에는 15초 뒤 귀마에 화면이동
			}

			if (room.mode == Room.Mode.TEAM_MATCH || room.mode == Room.Mode.DEFENSE2)
			{
				Utility.SetActive(gameResultTeamPanel, true);
				gameResultTeamPanel.initialize();
				Utility.SetActive(singleStoryResultPanel, false);
				Utility.SetActive(gameResultPersonalPanel, false);
			}
			else if (room.mode == Room.Mode.STORY_MODE)
			{
				Utility.SetActive(singleStoryResultPanel, true);
				singleStoryResultPanel.initialize();
				Utility.SetActive(gameResultPersonalPanel, false);
				Utility.SetActive(gameResultTeamPanel, false);
			}
			else
			{
				Utility.SetActive(gameResultPersonalPanel, true);
				gameResultPersonalPanel.initialize();
				Utility.SetActive(singleStoryResultPanel, false);
				Utility.SetActive(gameResultTeamPanel, false);
			}

			// The continue button is hidden when the scene requires leaving at the result screen.
			Utility.SetActive(gameResultContinueButton, !scene.mustLeaveAtResult);

			// 맵 제작 결과 창에서 맵 업로드 추천 창
			if (room.mode == Room.Mode.USER_MAP && room.troom.creatorID != me.id)
			{
				// Players other than the map's creator are asked to vote, and any nonzero result
				// sends true.
				GameManager.Get().showAlert(LocalizerUtility.Localized("AlertVoteCustomMap"), Panel_Alert.ButtonType.YES_NO, (alert, result) =>
				{
					Packet p = new Packet();
					p.type = Packet.Type.USER_MAP_VOTE;
					VoteCustomMap v = new VoteCustomMap();
					v.value = result != 0 ? true : false;
					Utility.AppendValue(p, v);
					ClientManager.SendPacket(p, true);
				});
			}
		}
	}

	public void Update()
	{
		if (Utility.IsActive(this))
		{
			gameResultHideTimer -= Time.deltaTime;
			if (gameResultHideTimer <= 0f)
			{
				gameResultHideTimer = -1f;
				Utility.SetActive(this, false);
				scene.OnClickLeaveRoom();
			}
		}
	}

	public void OnClickLeaveRoom()
	{
		scene.OnClickLeaveRoom();
		Utility.SetActive(this, false);
	}

	public void onClickAddFriend()
	{
	}

	public override bool OnBack()
	{
		if (!isOpen)
			return false;
		// Back acts as the continue button.
		Scene_Game.Get().OnClickResultContinue();
		return true;
	}
}

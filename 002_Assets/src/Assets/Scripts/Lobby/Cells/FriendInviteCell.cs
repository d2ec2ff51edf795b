/*
 * One friend row in the room-invite panel, with name, level, medal and an invite button. Sending
 * an invite closes the panel and records the time against the friend's id. Later rows for the same
 * friend keep the button disabled until 60 has passed on Utility.getTime's clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using sylefen;

public class FriendInviteCell : MonoBehaviour
{

	public UILabel name;
	public UILabel level;
	public UISprite medal;

	private Panel_FriendInvite panel; //상위클래스
	private TPlayer player;

	public UIButton button;
  /// <summary>
  /// Static, so it is shared by every cell and outlives the panel; keyed by player id and holding
  /// the time of the last invite.
  /// </summary>
  private static Dictionary<long, double> TimeMarkers =
    new Dictionary<long, double>();

	public void init(UIScrollView scrollView, Panel_FriendInvite panel, TPlayer tplayer) // my player
	{
		//v저장
		player = tplayer;
		this.panel = panel;
		//변수 초기화		
		//name
		this.name.text = tplayer.@public.name; //v name은 public info에 있어요;
		this.level.text = string.Format("Lv.{0}", tplayer.@public.level);

    //아이콘
    this.medal.atlas = DataManager.get().medalAtlas;
    // Level is clamped to 1..100 for the sprite name, so level 0 gives "1" and level 150 gives
    // "100".
    this.medal.spriteName = Math.Min(100, Math.Max(1, tplayer.@public.level)).ToString();
    this.medal.MarkAsChanged();
		
		//드래그스크린
		this.GetComponent<UIDragScrollView> ().scrollView = scrollView;

    // Friends never invited are enabled. If an invite was sent at time 100, the button stays off
    // at 130 (30 passed) and comes back at 160.
    button.isEnabled = (TimeMarkers.ContainsKey(tplayer.id)) ?
       Utility.getTime() - TimeMarkers[tplayer.id] >= 60d : true;
    
	}

	public void onInvite()
	{
		//표시숨기기
		GameObject g = UICamera.selectedObject;
		// Hides whichever object was clicked last.
		g.SetActive(false);

		//초대하기
		Packet packet = new Packet();
		packet.type = Packet.Type.C2S_SEND_INVITE_ROOM;

		SendInviteRoom sendInviteRoom = new SendInviteRoom();
		sendInviteRoom.playerID = player.id;
		packet.AppendValue(sendInviteRoom);

		ClientManager.SendPacket(packet, true);

    button.isEnabled = false;
    // Stored after sending, so reopening the panel keeps this friend's button off for the
    // cooldown.
    TimeMarkers[player.id] = Utility.getTime();

		panel.hide(); //창 닫기
	}
};

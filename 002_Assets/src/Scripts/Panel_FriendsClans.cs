/*
 * Lists the other members of the local player's clan as buttons, and each button's click goes to
 * OnClickPlayer. When a callback was given, the picked player is handed to it and the panel
 * closes. Without one, a yes/no alert asks first and then a SetClanMemberAs packet is sent.
 * Closing destroys the whole GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using sylefen;

// 클랜원 목록에서 한 명을 고르는 패널 (부마스터 지정, 마스터 넘기기).
// callback 이 없으면 고른 클랜원을 종류에 맞게 서버에 보낸다.
public class Panel_FriendsClans : PopupPanel
{
	public enum Type
	{
		CLAN_SUBMASTER,
		CLAN_MASTER,
	}

	public delegate void Callback(TPlayer player);

	public UILabel titleLabel;
	public UIGrid grid;
	public UIButton cellPrefab;
	public UIButton cancelButton;

	private Type _type;
	private Callback _callback;

	void Awake()
	{
		EventDelegate.Add(cancelButton.onClick, OnClickCancel);
	}

	public void Show(Type type, Callback callback)
	{
		_type = type;
		_callback = callback;

		Utility.SetActive(this, true);
		// The template cell stays hidden, and AddCell activates each clone.
		Utility.SetActive(cellPrefab, false);
		titleLabel.text = LocalizerUtility.Localized(type == Type.CLAN_MASTER ? "ClanMaster" : "ClanSubMaster");

		MyPlayer my = GameManager.Get().myPlayer;
		List<TPlayer> players = my.tclan.players;
		for (int i = 0; i < players.Count; i++)
		{
			// The local player is left out, so they cannot pick themselves.
			if (players[i].id == my.tplayer.id)
			{
				continue;
			}
			AddCell(players[i]);
		}
		grid.Reposition();
	}

	void AddCell(TPlayer player)
	{
		GameObject go = NGUITools.AddChild(grid.gameObject, cellPrefab.gameObject);
		go.SetActive(true);
		go.name = player.@public.name;

		UILabel label = go.GetComponentInChildren<UILabel>();
		if (label != null)
		{
			label.text = Utility.UserLevelAndNick(player.@public);
		}

		// The lambda captures this cell's player, so each button reports its own member.
		EventDelegate.Add(go.GetComponent<UIButton>().onClick, () => OnClickPlayer(player));
	}

	public void OnClickPlayer(TPlayer player)
	{
		if (_callback != null)
		{
			_callback(player);
			OnClickCancel();
			return;
		}

		if (_type == Type.CLAN_SUBMASTER)
		{
			// For sub-master, YES sends permission 1 on CHANGE_CLAN_MEMBER and then closes the
			// panel at once.
			GameManager.Get().showAlert(LocalizerUtility.Localized("AlertSetMemberAsAdmin"), Panel_Alert.ButtonType.YES_NO, (Panel_Alert alert, int result) =>
			{
				if (result == Panel_Alert.Result.YES)
				{
					SendSetClanMemberAs(Packet.Type.CHANGE_CLAN_MEMBER, player, 1);
					OnClickCancel();
				}
			});
		}
		else
		{
			// 마스터를 넘긴 결과(CHANGE_CLAN_MASTER_RESULT)가 오면 Scene_Clan 이 이 패널을 닫는다.
			GameManager.Get().showAlert(string.Format(LocalizerUtility.Localized("AlertChangeClanMaster"), player.@public.name), Panel_Alert.ButtonType.YES_NO, (Panel_Alert alert, int result) =>
			{
				if (result == Panel_Alert.Result.YES)
				{
					// For master transfer, YES sends permission 2 and leaves the panel open.
					SendSetClanMemberAs(Packet.Type.ChangeClanMaster, player, 2);
				}
			});
		}
	}

	void SendSetClanMemberAs(Packet.Type type, TPlayer player, int permission)
	{
		Packet p = new Packet();
		p.type = type;

		SetClanMemberAs setClanMemberAs = new SetClanMemberAs();
		setClanMemberAs.userName = player.@public.name;
		setClanMemberAs.permission = permission;

		// AppendValue files the message under the packet's type number, so p.type must be set
		// before this call.
		Utility.AppendValue(p, setClanMemberAs);

		ClientManager.SendPacket(p);
	}

	public void OnClickCancel()
	{
		Destroy(gameObject);
	}

	public override bool OnBack()
	{
		if (!isOpen)
		{
			return false;
		}

		OnClickCancel();
		return true;
	}
}

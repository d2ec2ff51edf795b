/*
 * Runs a timed role pick. Each RoleSelectButton reports its clicks to OnRoleSelect, which only
 * sends a request. SetRoleSelect, SetRoleDeselect and SetRoleReady update the buttons and local
 * state. _selectedRole changes only in those setters and in Init, so a choice shows only once a
 * setter is called. Player control is off while the panel is enabled.
 */
using sylefen;
using System;
using UnityEngine;

using System.Collections.Generic;

public class Panel_EP4RoleSelect : MonoBehaviour
{
	[SerializeField] private UILabel _counter;
	[SerializeField] private RoleSelectButton[] _roleSelectButtons;
	[SerializeField] private UIImageButton _readyButton;
	[SerializeField] private UISprite _readyButtonBgSprite;

	private float _remainTime;
	private int _selectedRole;
	private bool _isReady;

	private Dictionary<int, RoleSelectButton> roleSelectButtonMap;

	private void OnEnable()
	{
		Scene_Game.Get().SetController(false);
	}

	private void OnDisable()
	{
		Scene_Game.Get().SetController(true);
	}


	public void Init()
	{
		_remainTime = 21.0f;
		_selectedRole = 0;
		_isReady = false;
		roleSelectButtonMap = new Dictionary<int, RoleSelectButton>();

		for (int i = 0; i < _roleSelectButtons.Length; i++)
		{
			_roleSelectButtons[i].Init();
			// Removing the handler before adding it keeps repeated Init calls from subscribing it
			// twice.
			_roleSelectButtons[i].onClicked -= OnRoleSelect;
			_roleSelectButtons[i].onClicked += OnRoleSelect;
			// Two buttons with the same Role would make Add throw.
			roleSelectButtonMap.Add(_roleSelectButtons[i].Role, _roleSelectButtons[i]);
		}

		_readyButton.enabled = true;
        _readyButtonBgSprite.alpha = 1f;
	}

	public void OnClickReady()
	{
		// Ready needs a role first, and 0 means none.
		if (_selectedRole <= 0) return;


		ClientManager.SendPacket(Packet.Type.FIRE_CUSTOM_EVENT, new FireCustomEvent()
		{
			type = CustomEvent.Type.ROLE_SELECT,
			@params =
			{
				3,
				_selectedRole,
			},
		});

	}

	private void OnRoleSelect(int role)
	{
		if (!roleSelectButtonMap.ContainsKey(role)) return;
		if (_isReady) return;
		// Clicking your own role sends 0 as a deselect, and a role held by another player is
		// ignored.
		if (_selectedRole == role) role = 0;
		else if (roleSelectButtonMap[role].IsSelected) return;
		ClientManager.SendPacket(Packet.Type.FIRE_CUSTOM_EVENT, new FireCustomEvent
		{
			type = CustomEvent.Type.ROLE_SELECT,
			@params =
			{
				1,
				role,
				(int) GameManager.Get().myPlayer.id,
			},
		});
	}

	public void SetRoleSelect(int role, int id)
	{
		if (!roleSelectButtonMap.ContainsKey(role)) return;

		var players = Scene_Game.Get().room.playerList;
		for (int i = 0; i < players.Count; i++)
		{
			if (players[i].id == id)
			{
				roleSelectButtonMap[role].SetSelected(players[i].@public.name);
			}
		}

		if (GameManager.Get().myPlayer.id == id) _selectedRole = role;
	}

	public void SetRoleDeselect(int role)
	{
		if (!roleSelectButtonMap.ContainsKey(role)) return;

		if (_selectedRole == role) _selectedRole = 0;
		roleSelectButtonMap[role].SetDeselected();
	}

	public void SetRoleReady(int role)
	{
		if (!roleSelectButtonMap.ContainsKey(role)) return;

		roleSelectButtonMap[role].SetReady();
		if (role == _selectedRole)
		{
			_readyButton.enabled = false;
            _readyButtonBgSprite.alpha = 0.3f;
			_isReady = true;
		}
	}

	private void Update()
	{
		_remainTime -= Time.deltaTime;
		// Counts down from 21 and shows the truncated whole seconds, so 20.7 left shows 20.
		_counter.text = ((int) _remainTime).ToString();
	}
}

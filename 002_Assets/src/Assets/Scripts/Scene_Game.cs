/*
 * Builds the in-game HUD's player list and handles its buttons (kick, mute, leave, start,
 * continue), plus the skill and chat-macro buttons. RefreshPlayerList sorts room.playerList and
 * fills one RoomPlayerLabel per non-null player; refreshPings and the kick and mute handlers then
 * look players and labels up by the same index. The skill path runs from press or release handlers
 * into ShotSkill, which fires the skill and starts its cooldown timer. RefreshSkillButtons
 * rebuilds the two-slot skills array from settings, the mode manager and one-shot items, and
 * resets the player's charge, press or on-off state when a slot's skill changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic; 
using sylefen;
using ProtoBuf;
using Global;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

public partial class Scene_Game : Scene_Base
{
	/// <summary>
	/// Sorts the shared player list in place, so the order chosen here is the order the per-index
	/// handlers below rely on. Sorting can be turned off to redraw labels in the current order.
	/// </summary>
	public void RefreshPlayerList(bool sortPlayers = true)
	{
		// Counts labels filled so far; it can fall behind the list index i because null players
		// are skipped without using a label.
		int n = 0;
		int[] teamCounts = new int[2];
		List<TPlayer> playerList = this.room.playerList;
		if (sortPlayers)
		{
			if (Constants.Mode.IsTeamMode(this.room.troom.mode))
			{
				// List.Sort is not stable, so players within one team may swap places between
				// refreshes.
				playerList.Sort((TPlayer a, TPlayer b) => a.game.team.CompareTo(b.game.team));
			}
			else if (this.room.troom.mode == 26 && this.room.isStarted && Time.time - this._raceLastRefreshAt >= 0.5f)
			{
				// Throttles this sort to at most once every 0.5 seconds; between sorts the
				// previous order is kept.
				this._raceLastRefreshAt = Time.time;
				playerList.Sort(delegate(TPlayer a, TPlayer b)
				{
					// Ranks by each unit's local x position, largest first; players without a unit
					// go last, and two without units compare equal.
					MovableUnit unitByPlayerID = this.GetUnitByPlayerID(a.id);
					MovableUnit unitByPlayerID2 = this.GetUnitByPlayerID(b.id);
					if (unitByPlayerID != null && unitByPlayerID2 != null)
					{
						Vector3 localPosition = unitByPlayerID.transform.localPosition;
						return -localPosition.x.CompareTo(unitByPlayerID2.transform.localPosition.x);
					}
					if (unitByPlayerID == null && unitByPlayerID2 == null)
					{
						return 0;
					}
					return (unitByPlayerID == null) ? 1 : -1;
				});
				// Finds the local player's position after the sort and shows it as a rank sprite,
				// e.g. third place gives "nb_score_3".
				for (int k = 0; k < playerList.Count; k++)
				{
					if (this.player != null && playerList[k].id == this.player.unitInfo.playerID)
					{
						this.rank.spriteName = string.Format("nb_score_{0}", k + 1);
						break;
					}
				}
			}
			else if (this.room.troom.mode == 42 || this.room.troom.mode == 40)
			{
				if (this.room.isStarted)
				{
					// Highest score first; before the match starts, the list keeps its current
					// order.
					playerList.Sort((TPlayer a, TPlayer b) => -a.game.score.CompareTo(b.game.score));
				}
			}
		}
		// Set when a ladder medal is drawn; it later suppresses the [RED]/[BLUE] text prefix,
		// because ladder labels already show team by medal.
		bool isLadder = false;
		if (this.roomPlayerLabels != null && this.roomPlayerLabels.Length > 0)
		{
			for (int i = 0; i < playerList.Count; i++)
			{
				TPlayer tplayer = playerList[i];
				if (tplayer != null)
				{
					// Players beyond the number of available labels are not shown.
					if (n >= this.roomPlayerLabels.Length)
					{
						break;
					}
					RoomPlayerLabel roomPlayerLabel = this.roomPlayerLabels[n++];
					UILabel label = roomPlayerLabel.label;
					UISprite medal = roomPlayerLabel.medal;
					UISprite role = roomPlayerLabel.role;
					GameObject kickButton = roomPlayerLabel.kickButton;
					string text = string.Empty;
					NGUITools.SetActive(roomPlayerLabel.gameObject, true);
					// These modes show a role icon instead of a medal. Modes 25 and 55 use this
					// branch only once the room has started.
					if (this.room.mode == 22 || (this.room.mode == 25 && this.room.isStarted) || (this.room.mode == 55 && this.room.isStarted))
					{
						Utility.SetActive(role, true);
						Utility.SetActive(medal, false);
						string roleSprite = "role_00";
						// Only roles 1 to 15 get their own icon, e.g. role 7 gives "role_07". Any
						// other value keeps "role_00".
						if (tplayer.game.role > 0 && tplayer.game.role < 16)
						{
							roleSprite = string.Format("role_{0:00}", tplayer.game.role);
						}
						// While room state is 2 in mode 25, roles of players on the other team are
						// hidden behind the default icon.
						if (this.room.mode == 25 && this.room.state == 2 && this.room.myTPlayer.game.team != tplayer.game.team)
						{
							roleSprite = "role_00";
						}
						// In mode 55 the team whose number equals the round's parity (round % 2)
						// gets a separate icon, replacing its role icon.
						if (this.room.mode == 55 && tplayer.game.team == this.room.troom.round % 2)
						{
							roleSprite = "NNN_icon_02";
						}
						text = string.Format("Lv.{0} {1}[-]", tplayer.@public.level, Utility.NickColor(Utility.escapeNGUISymbols(tplayer.@public.name), tplayer.@public.nameColor));
						// The sprite is only reassigned and marked changed when it differs, which
						// avoids a redraw on every refresh.
						if (role.spriteName != roleSprite)
						{
							role.spriteName = roleSprite;
							role.MarkAsChanged();
						}
					}
					else if (this.room.mode == 41 || this.room.mode == 57 || this.room.mode == 58)
					{
						// Same as the role branch above, but with icons named
						// "halloween_role_icon_XX" and a valid role range of 1 to 10.
						Utility.SetActive(role, true);
						Utility.SetActive(medal, false);
						string halloweenRole = "role_00";
						if (tplayer.game.role > 0 && tplayer.game.role < 11)
						{
							halloweenRole = string.Format("halloween_role_icon_{0:00}", tplayer.game.role);
						}
						text = string.Format("Lv.{0} {1}[-]", tplayer.@public.level, Utility.NickColor(Utility.escapeNGUISymbols(tplayer.@public.name), tplayer.@public.nameColor));
						if (role.spriteName != halloweenRole)
						{
							role.spriteName = halloweenRole;
							role.MarkAsChanged();
						}
					}
					else if ((this.room.mode == 26 || this.room.mode == 42 || this.room.mode == 40) && this.room.isStarted)
					{
						// Medal shows list position from the index i, not the label counter n.
						// Names here skip NickColor, and the local player's line is prefixed
						// yellow.
						Utility.SetActive(role, false);
						Utility.SetActive(medal, true);
						medal.atlas = DataManager.get().medalAtlas;
						text = string.Format("Lv.{0} {1}[-]", tplayer.@public.level, Utility.escapeNGUISymbols(tplayer.@public.name));
						medal.spriteName = string.Format("Race{0}", i + 1);
						if (this.player != null && tplayer.id == this.player.unitInfo.playerID)
						{
							text = "[FFFF00]" + text;
						}
						medal.MarkAsChanged();
					}
					else if (this.room.mode == 36 && this.room.isStarted)
					{
						// Medal picks one of four icons by priority: team 9 first, then the mode
						// manager's preyId, then the local player, else the default. If the
						// manager is not a Mode36Manager_NOMNOMNOM, the medal sprite is left as it
						// was.
						Utility.SetActive(role, false);
						Utility.SetActive(medal, true);
						medal.atlas = DataManager.get().medalAtlas;
						text = string.Format("Lv.{0} {1}[-]", tplayer.@public.level, Utility.NickColor(Utility.escapeNGUISymbols(tplayer.@public.name), tplayer.@public.nameColor));
						Mode36Manager_NOMNOMNOM mode36Manager_NOMNOMNOM = this.room.modeManager as Mode36Manager_NOMNOMNOM;
						if (mode36Manager_NOMNOMNOM != null)
						{
							string spriteName;
							if (tplayer.game.team == 9)
							{
								spriteName = "NNN_icon_02";
							}
							else if (tplayer.id == mode36Manager_NOMNOMNOM.preyId)
							{
								spriteName = "NNN_icon_04";
							}
							else if (tplayer.id == this.player.unitInfo.playerID)
							{
								spriteName = "NNN_icon_03";
							}
							else
							{
								spriteName = "NNN_icon_01";
							}
							medal.spriteName = spriteName;
						}
						medal.MarkAsChanged();
					}
					else if (this.room.mode == 38 && this.room.isStarted)
					{
						Utility.SetActive(role, false);
						Utility.SetActive(medal, true);
						medal.atlas = DataManager.get().medalAtlas;
						text = string.Format("Lv.{0} {1}[-]", tplayer.@public.level, Utility.NickColor(Utility.escapeNGUISymbols(tplayer.@public.name), tplayer.@public.nameColor));
						// enemyTag 0 and 1 each get an icon; for any other tag, or when no unit
						// exists, the medal keeps its previous sprite.
						MovableUnit unitByPlayerID = this.GetUnitByPlayerID(tplayer.id);
						if (unitByPlayerID != null)
						{
							if (unitByPlayerID.unitInfo.enemyTag == 0)
							{
								medal.spriteName = "list_icon_master";
							}
							else if (unitByPlayerID.unitInfo.enemyTag == 1)
							{
								medal.spriteName = "list_icon_pet";
							}
						}
						medal.MarkAsChanged();
					}
					else if (!Constants.Mode.IsBoothMode(this.room.mode))
					{
						// Booth modes skip this branch, leaving role and medal visibility
						// untouched and the text empty before the suffixes below.
						Utility.SetActive(role, false);
						Utility.SetActive(medal, true);
						medal.atlas = DataManager.get().medalAtlas;
						if (Constants.Mode.IsLadderMode(this.room.mode))
						{
							text = string.Format("{0}{1}", Utility.NickColor(Utility.escapeNGUISymbols(tplayer.@public.name), tplayer.@public.nameColor), "[-]");
							// Team 0 shows "Red" and every other team shows "Blue".
							medal.spriteName = ((tplayer.game.team != 0) ? "Blue" : "Red");
							isLadder = true;
						}
						else
						{
							text = string.Format("Lv.{0} {1}[-]", tplayer.@public.level, Utility.NickColor(Utility.escapeNGUISymbols(tplayer.@public.name), tplayer.@public.nameColor));
							// Level medal clamped to 1..100, e.g. level 0 gives "1" and level 250
							// gives "100".
							medal.spriteName = string.Empty + Math.Min(100, Math.Max(1, tplayer.@public.level));
						}
						medal.MarkAsChanged();
					}
					// Team 0 players stay white even when dead; players on other teams turn gray
					// when dead.
					Color white = Color.white;
					if (tplayer.game.team == 0)
					{
						white = Color.white;
					}
					else if (tplayer.game.dead)
					{
						white = Color.gray;
					}
					// Appended before the status prefixes below, so the master tag always ends the
					// line.
					if (this.room.troom.masterPlayerID == tplayer.id)
					{
						text += string.Format(" ({0})", LocalizerUtility.Localized("RoomMaster"));
					}
					// Team mode overrides the color rule above: everyone is white unless dead,
					// whatever their team.
					if (Constants.Mode.IsTeamMode(this.room.troom.mode)) // Team mode
					{
						white = Color.white;
						teamCounts[tplayer.game.team]++;
						if (!isLadder)
						{
							if (tplayer.game.team == 0)
							{
								text = string.Format("[FF0000][RED][-] {0}", text);
							}
							else if (tplayer.game.team == 1)
							{
								text = string.Format("[005FFF][BLUE][-] {0}", text);
							}
						}
						if (tplayer.game.dead)
						{
							white = Color.gray;
						}
					}
					else if (this.room.mode == 37 && this.room.state == 3)
					{
						// At room state 3 in mode 37, status comes from the player's unit: no unit
						// gives "Escape", enemyTag 0 gives "Hiroshi" (or "Escape" once the unit is
						// CLEARED or inactive), and any other tag gives "Infection".
						white = Color.white;
						PlayerUnit playerUnit = (PlayerUnit)this.GetUnitByPlayerID(tplayer.id);
						if (playerUnit == null)
						{
							string status = LocalizerUtility.Localized("Escape");
							text = string.Format("[00ffff][{0}][-] {1}", status, text);
						}
						else if (playerUnit.unitInfo.enemyTag == 0)
						{
							string status = LocalizerUtility.Localized("Hiroshi");
							string statusText = string.Format("[DDDDDD][{0}][-] {1}", status, text);
							if (playerUnit.Contains(UnitState.CLEARED, true) || !Utility.IsActive(playerUnit))
							{
								status = LocalizerUtility.Localized("Escape");
								statusText = string.Format("[00ffff][{0}][-] {1}", status, text);
							}
							text = statusText;
						}
						else
						{
							string status = LocalizerUtility.Localized("Infection");
							string statusText = string.Format("[FF0000][{0}][-] {1}", status, text);
							text = statusText;
						}
					}
					else if (this.room.state == 3 && this.room.mode != 6 && this.room.mode != 22 && this.room.mode != 26 && this.room.mode != 36 && this.room.mode != 38 && this.room.mode != 42 && this.room.mode != 41 && this.room.mode != 40 && this.room.mode != 57 && this.room.mode != 58)
					{
						// State 3 fallback for modes not handled by their own branches: team 0 is
						// "Hiroshi" and other teams "Infection". Mode 19 uses "Out" for dead
						// team-0 players and "Ice_Infection" for infection.
						if (tplayer.game.team == 0)
						{
							string status = LocalizerUtility.Localized("Hiroshi");
							if (this.room.mode == 19 && tplayer.game.dead)
							{
								status = LocalizerUtility.Localized("Out");
								white = Color.gray;
							}
							string statusText = string.Format("[DDDDDD][{0}][-] {1}", status, text);
							text = statusText;
						}
						else
						{
							string status = LocalizerUtility.Localized("Infection");
							if (this.room.mode == 19)
							{
								status = LocalizerUtility.Localized("Ice_Infection");
							}
							string statusText = string.Format("[FF0000][{0}][-] {1}", status, text);
							text = statusText;
						}
					}
					// Each prefix wraps the text built so far, so later ones appear leftmost, e.g.
					// "[Injury] [RED] Lv.5 name".
					if (Constants.Mode.IsMedicRespawnMode(this.room.mode) && tplayer.game.dead)
					{
						text = string.Format("[FF0000][{0}][-] {1}", LocalizerUtility.Localized("Injury"), text);
						white = Color.gray;
					}
					// Mode 36 is excluded from the state 3 fallback above, so its players get
					// exactly one status prefix, from here.
					if (this.room.state == 3 && this.room.troom.mode == 36) // NOM NOM NOM
					{
						if (tplayer.game.team == 9)
						{
							string status = LocalizerUtility.Localized("Infection");
							string statusText = string.Format("[FF0000][{0}][-] {1}", status, text);
							text = statusText;
						}
						else
						{
							string status = LocalizerUtility.Localized("Hiroshi");
							string statusText = string.Format("[DDDDDD][{0}][-] {1}", status, text);
							text = statusText;
						}
					}
					// The kick button is offered only before the start, in a room with a non-empty
					// secret, to the room master, and never on the master's own line.
					bool canKick = !Utility.IsNullOrEmpty(this.room.troom.secret) && GameManager.Get().myPlayer.id == this.room.troom.masterPlayerID && GameManager.Get().myPlayer.id != tplayer.id && !this.room.isStarted;
					label.text = text;
					label.color = white;
					// Once started, the same button is shown for every other player and acts as a
					// mute toggle (see OnClickPlayerKick).
					bool active = this.room.isStarted && !(GameManager.Get().myPlayer.id == tplayer.id);
					kickButton.SetActive(canKick || active);
					// Reset to the kick sprite on every refresh; OnClickPlayerMute swaps it to the
					// mute sprites.
					roomPlayerLabel.kickButtonSprite.spriteName = "btn_out_n";
				}
			}
		}
		// Hides every label left over after the filled ones, e.g. 5 players on 8 labels hides
		// labels 5 to 7.
		for (int j = n; j < this.roomPlayerLabels.Length; j++)
		{
			NGUITools.SetActive(this.roomPlayerLabels[j].gameObject, false);
		}
	}

	/// <summary>
	/// Pairs the i-th player with the i-th label, matching the order set by RefreshPlayerList, and
	/// shows a ping sprite named by quality.
	/// </summary>
	private void refreshPings()
	{
		List<TPlayer> playerList = this.room.playerList;
		int num = 0;
		// Stops when the labels run out, like RefreshPlayerList.
		for (int i = 0; i < playerList.Count; i++)
		{
			TPlayer tp = playerList[i];
			if (num >= this.roomPlayerLabels.Length)
			{
				break;
			}
			RoomPlayerLabel roomPlayerLabel = this.roomPlayerLabels[num++];
			UISprite ping = roomPlayerLabel.ping;
			ping.spriteName = "ping_" + Utility.getPingQuality(tp.game.ping);
		}
	}

	/// <summary>
	/// idx is the label index, used directly as the player list index.
	/// </summary>
	public void OnClickPlayerKick(int idx)
	{
		// After the start the button acts as mute, matching how RefreshPlayerList shows it.
		if(room.isStarted)
		{
			OnClickPlayerMute(idx);
		}
		else
		{
			TPlayer tplayer = this.room.playerList[idx];
			this.RequestKickPlayer(tplayer);
		}
	}

	public void OnClickObserverKick(int idx)
	{
		TPlayer tplayer = this.room.observerList[idx];
		this.RequestKickPlayer(tplayer, true);
	}

	/// <summary>
	/// Asks for confirmation before sending the kick request. The observer flag only picks the
	/// message key.
	/// </summary>
	private void RequestKickPlayer(TPlayer target, bool observer = false)
	{
		// Only one kick confirmation may be open at a time; further clicks are ignored until it
		// closes.
		if(_kickAlert)
		{
			return;
		}
		string message = string.Format(LocalizerUtility.Localized(observer ? "KickObserver" : "KickPlayer"), new object[]
		{
			target.@public.name
		});
		_kickAlert = true;
		GameManager.Get().showAlert(message, Panel_Alert.ButtonType.YES_NO, delegate(Panel_Alert alert, int result)
		{
			// Cleared on any answer, so a "no" also allows a new request.
			_kickAlert = false;
			// Result 1 is the confirming button; only then is the kick packet sent with the
			// target's id.
			if(result == 1)
			{
				ClientManager.SendPacket(Packet.Type.REQUEST_KICK_PLAYER, new RequestKickPlayer
				{
					playerID = target.id
				});
			}
		});
	}

	/// <summary>
	/// Toggles local muting of one player, announces the change in chat, swaps the button sprite
	/// and tells the server.
	/// </summary>
	public void OnClickPlayerMute(int idx)
	{
		List<TPlayer> playerList = this.room.playerList;
		if (idx >= playerList.Count)
		{
			return;
		}
		bool mute;
		// A player not yet in the map counts as unmuted, so the first click mutes.
		this._playerMute.TryGetValue(playerList[idx].id, out mute);
		this._playerMute[playerList[idx].id] = !mute;
		this.chattingManager.AddChat(string.Format(LocalizerUtility.Localized("MutePlayer"),
			playerList[idx].@public.name, this._playerMute[playerList[idx].id] ? LocalizerUtility.Localized("Block") : LocalizerUtility.Localized("UnblockPlayer")), new Color(0f, 255f, 0f), ChattingManager.Type.System);
		// Indexes labels with the same idx as the player list; this assumes RefreshPlayerList
		// placed no null players before this one.
		this.roomPlayerLabels[idx].kickButtonSprite.spriteName = this._playerMute[playerList[idx].id] ? "btn_sd_c" : "btn_sd_n";
		Packet packet = new Packet
		{
			type = Packet.Type.FIRE_CUSTOM_EVENT
		};
		FireCustomEvent customEvent = new FireCustomEvent
		{
			type = 17
		};
		// The event carries two parameters in order: the player id, then 1 for muted or 0 for
		// unmuted.
		customEvent.@params.Add((int)playerList[idx].id);
		customEvent.@params.Add(this._playerMute[playerList[idx].id] ? 1 : 0);
		Utility.AppendValue(packet, customEvent);
		ClientManager.SendPacket(packet, true);
	}

	public void OnClickCustomExit()
	{
		// The mode manager gets the first chance to handle exit; a false return falls back to
		// leaving the room.
		if (!this.room.modeManager.OnClickIngameExit())
		{
			this.OnClickLeaveRoom();
		}
	}

	public void OnClickLeaveRoom()
	{
		// Single mode does not leave; it hides the story start panel if there is one and opens
		// settings.
		if (Constants.SINGLEMODE)
		{
			if (this.singleStoryStartPanel != null)
			{
				Utility.SetActive(this.singleStoryStartPanel, false);
			}
			this.OpenSetting();
		}
		else
		{
			// Tells the server first, then clears the map cache and result screen. A sub-room does
			// not load the lobby scene.
			ClientManager.SendPacket(Packet.Type.LEAVE_ROOM, new LeaveRoom());
			this.terrain.ClearMapCache(true);
			this.CloseGameResult();
			if (!this.room.troom.isSubRoom)
			{
				AwesomeSceneManager.Get().LoadLobby(false);
			}
		}
	}

	public void OnClickStartGame()
	{
		// Ignores presses less than 1.0 after the last accepted one, in Utility.getTime units, so
		// the start packet is not sent twice.
		if (Utility.getTime() - this._gameStartTimer < 1.0)
		{
			return;
		}
		this._gameStartTimer = Utility.getTime();
		ClientManager.SendPacket(Packet.Type.START_GAME, new StartGame());
	}

	public void OnClickSingleMenu()
	{
		// Disabled while an NPC dialog is shown, or while a mode-39 manager's
		// CheckBeforeStartEffect returns false.
		if (Utility.IsActive(this.npcDialog))
		{
			return;
		}
		Mode39Manager_SINGLE_STORY mode39Manager_SINGLE_STORY = this.room.modeManager as Mode39Manager_SINGLE_STORY;
		if (mode39Manager_SINGLE_STORY != null && !mode39Manager_SINGLE_STORY.CheckBeforeStartEffect())
		{
			return;
		}
		this.SingleGamePanelPanel.OnShow(false, Panel_SingleGamePanel.PanelType.MENU);
	}

	public void OnClickResultContinue()
	{
		Room room = GameManager.Get().room;
		// Ladder rooms, or a pending mustLeaveAtResult, leave the room instead of returning to it.
		if (Constants.Mode.IsLadderMode(room.mode) || this.mustLeaveAtResult)
		{
			this.OnClickLeaveRoom();
		}
		else
		{
			this.CloseGameResult();
		}
	}

	public void OnClickFriendInvite()
	{
		GameManager.Get().showCustomAlert("Panel_FriendInvite", string.Empty, null, Panel_Alert.ButtonType.NONE, null, null, false);
	}

	public void OnClickMakePublic()
	{
		// Hidden right away so the request cannot be sent twice from this button.
		this.makePublicButton.SetActive(false);
		Packet packet = new Packet();
		packet.type = Packet.Type.MAKE_PUBLIC;
		MakePublic makePublic = new MakePublic();
		Utility.AppendValue(packet, makePublic);
		ClientManager.SendPacket(packet, true);
	}

	/// <summary>
	/// Restarts both tweens from the beginning, so a new message replaces one still animating.
	/// </summary>
	public void ShowCenterLabel(string message, int fontSize = 37)
	{
		Utility.SetActive(this.centerLabel, true);
		this.centerLabel.text = message;
		this.centerLabel.fontSize = fontSize;
		TweenScale tweenScale = this.centerLabelTweenScale;
		tweenScale.enabled = true;
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();
		
		// Fades from transparent to opaque over 0.3 seconds each time.
		TweenAlpha tweenAlpha = this.centerLabelTweenAlpha;
		tweenAlpha.enabled = true;
		tweenAlpha.from = 0f;
		tweenAlpha.to = 1.0f;
		tweenAlpha.duration = 0.3f;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
		// Stores the display duration: 2 when the language is Korean, 3.5 otherwise.
		this.centerLabelTime = ((GlobalManager.Get().language == Global.Language.KOREAN) ? 2f : 3.5f);
	}

	/// <summary>
	/// Handles the press (not release) of the first skill button; only PRESSING and CHARGE skills
	/// act on press.
	/// </summary>
	public void OnPressFirstSkill()
	{
		// While an NPC dialog is open, a press is treated as a release so the dialog path in
		// OnShotFirstSkill runs.
		if (Utility.IsActive(this.npcDialog))
		{
			this.OnShotFirstSkill();
			return;
		}
		if (!this._enableSkillBtn)
		{
			return;
		}
		if (!this.IsSkillType(0, ResourceSkill.EffectType.PRESSING) && !this.IsSkillType(0, ResourceSkill.EffectType.CHARGE))
		{
			return;
		}
		// Pressing or charging cannot start while stunned, skill-sealed, dead, bound or during an
		// effect.
		if (this.player.Contains(UnitState.STUN, true) || this.player.Contains(UnitState.SKILL_SEALED, true) || this.player.Contains(UnitState.DEAD, true) || this.player.Contains(UnitState.BIND, true))
		{
			return;
		}
		if (this.isDuringEffect)
		{
			return;
		}
		ResourceSkill resourceSkill = this.skills[0];
		if (this.IsSkillType(0, ResourceSkill.EffectType.PRESSING))
		{
			// Starts pressing only if not already pressing and the gauge exceeds checkPeriod /
			// coolTime, e.g. 0.5 / 5 needs more than 0.1.
			if (!this.player.duringPress && this.player.skillGuage > resourceSkill.checkPeriod / (float)resourceSkill.coolTime)
			{
				this.ShotSkill(0);
				this.player.ShootSkill(resourceSkill.pressStartSkill, this.player.unitInfo.playerID, default(Vector2), default(Vector2));
			}
		}
		else if (this.IsSkillType(0, ResourceSkill.EffectType.CHARGE))
		{
			// Charging starts only when the cooldown timer has run out and no charge is in
			// progress.
			if (this.skillTimers[0] <= 0f)
			{
				if (!this.player.duringCharge)
				{
					this.player.chargeSkill = resourceSkill;
					this.player.ShootSkill(resourceSkill.pressStartSkill, this.player.unitInfo.playerID, default(Vector2), default(Vector2));
					// Start time of the charge; ShotSkill passes the elapsed time to
					// GetChargeSkill on release.
					this._chargeStartAt = Time.time;
				}
			}
		}
	}

	/// <summary>
	/// Handles release of the first skill button: PRESSING ends the press, CHARGE fires the charged
	/// skill, and other types fire normally unless an NPC dialog is open.
	/// </summary>
	public void OnShotFirstSkill()
	{
		if (this.IsSkillType(0, ResourceSkill.EffectType.PRESSING))
		{
			this.player.duringPress = false;
		}
		else if (this.IsSkillType(0, ResourceSkill.EffectType.CHARGE))
		{
			if (this.player.duringCharge)
			{
				this.ShotSkill(0);
			}
		}
		else
		{
			if (Utility.IsActive(this.npcDialog))
			{
				return;
			}
			this.ShotSkill(0);
		}
	}

	public void OnShotSecondSkill()
	{
		if (Utility.IsActive(this.npcDialog))
		{
			return;
		}
		this.ShotSkill(1);
	}

	/// <summary>
	/// Central fire path. It runs a chain of guards, then either cycles a CHANGE skill or fires the
	/// skill, uses up one-shot items and starts cooldown.
	/// </summary>
	private void ShotSkill(int idx)
	{
		ResourceSkill resourceSkill = this.skills[idx];
		// PRESSING skills skip the cooldown check because they are gated by the gauge in
		// OnPressFirstSkill.
		if (resourceSkill == null || (resourceSkill.effectType != ResourceSkill.EffectType.PRESSING && this.skillTimers[idx] > 0f))
		{
			return;
		}
		if (this.player == null)
		{
			return;
		}
		if (this.player.Contains(UnitState.DEAD, true) || this.player.isCorpse)
		{
			return;
		}
		if (this.player.Contains(UnitState.STUN, true))
		{
			return;
		}
		// Only these two states play the "cannot" sound; the other blocking states fail silently.
		if ((this.player.Contains(UnitState.SKILL_SEALED, true) || this.player.Contains(UnitState.BIND, true)))
		{
			AudioController.Play("SE_CANNOT_SKILL");
			return;
		}
		if (!this._enableSkillBtn)
		{
			return;
		}
		if (!this.skillButtons[idx].isActiveAndEnabled)
		{
			return;
		}
		// Dash skills need a human enemyTag or a mode that allows zombie dash; one-shot items are
		// exempt.
		if (this.oneshotSkill[idx] != resourceSkill && resourceSkill.isDash && !Constants.EnemyTag.IsHuman(player.unitInfo.enemyTag) && !Constants.Mode.IsCanZombieDash(room.mode))
		{
			return;
		}
		if (this.room != null && this.room.state == 10)
		{
			return;
		}
		// In mode 34 a CA_STUN player can still use a one-shot item only if it is skill 602.
		if (this.oneshotSkill[idx] == resourceSkill && this.room != null && this.room.mode == 34 && this.player.Contains(UnitState.CA_STUN, true) && resourceSkill.id != 602)
		{
			return;
		}
		if (this.room.mode == 36 && this.player.Contains(UnitState.CA_STUN, true)) // NOM NOM NOM
		{
			return;
		}
		if (Constants.Mode.IsPlazaContentsMode(this.room.mode) && this.player.vehicle != null && resourceSkill.id == 850)
		{
			this.ShowCenterLabel(LocalizerUtility.Localized("CantZombieDuringRiding"), 37);
			return;
		}
		// A CHANGE skill in slot 1 does not fire; it advances to the next skill, which
		// RefreshSkillButtons then places in slot 0.
		if (idx == 1 && this.IsSkillType(1, ResourceSkill.EffectType.CHANGE))
		{
			resourceSkill.GetNextChangeSkill();
			this.RefreshSkillButtons();
		}
		else
		{
			// Blocks summoning onto a tile that already holds the same summoned unit, unless the
			// skill allows duplicates.
			if (resourceSkill.summonedID != 0 && !resourceSkill.canSummonDuplicatePos && this.GetUnitByPositionAndDataID(resourceSkill.summonedID, this.player.gamePosition))
			{
				return;
			}
			// If the player could not shoot, nothing is used up and no cooldown starts.
			if (!this.player.ShootSkill(resourceSkill.id, this.player.unitInfo.playerID, default(Vector2), default(Vector2)))
			{
				return;
			}
			// Uses one charge of a one-shot item; at zero the slot is cleared, and the refresh
			// puts the normal skill back.
			if (this.oneshotSkill[idx] == resourceSkill)
			{
				this._oneshotSkillCount[idx]--;
				if (this._oneshotSkillCount[idx] <= 0)
				{
					this.oneshotSkill[idx] = null;
				}
				this.RefreshSkillButtons();
				if (room.mode != 40)
				{
					AudioController.Play("SE_HUMAN_USEITEM");
				}
			}
			if (this.IsSkillType(idx, ResourceSkill.EffectType.CHARGE))
			{
				// Elapsed hold time picks a follow-up charged skill; 0 or less means none is
				// fired.
				int chargeSkill = resourceSkill.GetChargeSkill(Time.time - this._chargeStartAt);
				if (chargeSkill > 0)
				{
					this.player.ShootSkill(chargeSkill, this.player.unitInfo.playerID, default(Vector2), default(Vector2));
				}
			}
			// Shared cooldown puts every slot on this skill's cooldown, e.g. a 5-second skill
			// locks both buttons for 5.
			if (resourceSkill.shareCoolTime)
			{
				for (int i = 0; i < this.skills.Length; i++)
				{
					this.maxCoolTimes[i] = resourceSkill.coolTime;
					this.skillTimers[i] = resourceSkill.coolTime;
				}
			}
			else
			{
				 // Skill 100 uses shotDelay instead of its own coolTime.
				 this.skillTimers[idx] = ((this.skills[idx] == null || this.skills[idx].id == 100) ? shotDelay : resourceSkill.coolTime);
				 this.skillButtons[idx].target.color = Color.gray;
				// The check is on slot 0: while slot 0 holds a PRESSING skill, the used button
				// stays enabled and is only grayed.
				if (!this.IsSkillType(0, ResourceSkill.EffectType.PRESSING))
				{
					this.skillButtons[idx].isEnabled = false;
				}
			}
			// Reports which button fired to the mode manager: 1 for the first slot, 2 for the
			// second.
			int clickedUI = (idx == 0) ? 1 : 2;
			this.room.modeManager.HandleClickUI(clickedUI);
		}
	}

	/// <summary>
	/// Writes each listed skill ID into the slot of the same index.
	/// </summary>
	private void HandleSkillChanged(List<int> newSkills)
	{
		for (int i = 0; i < newSkills.Count; i++)
		{
			ResourceSkill skillByID = ResourceManager.Get().getSkillByID(newSkills[i]);
			this.skills[i] = skillByID;
		}
	}

	/// <summary>
	/// Rebuilds the two skill slots, their icons, level labels and cooldown maximums, and resets
	/// player skill state for any slot whose skill changed.
	/// </summary>
	public void RefreshSkillButtons()
	{
		// Kept to detect per-slot changes at the end.
		ResourceSkill[] previousSkills = this.skills;
		this.skills = new ResourceSkill[2];
		// With no player or unit info the slots stay empty and nothing else updates.
		if (this.player == null)
		{
			return;
		}
		if (this.player.unitInfo == null)
		{
			return;
		}
		List<int> list = (this.player.unitInfo.settings == null) ? null : this.player.unitInfo.settings.quickSkillIDs;
		// A missing list, or a first entry of -100, falls back to the mode manager's skills.
		if (list != null && list[0] != -100)
		{
			this.HandleSkillChanged(list);
		}
		else
		{
			this.skills = this.room.modeManager.GetSkills();
		}
		// Equipped one-shot items replace the normal skill in their slot.
		for (int i = 0; i < this.oneshotSkill.Length; i++)
		{
			if (this.oneshotSkill[i] != null)
			{
				this.skills[i] = this.oneshotSkill[i];
			}
		}
		if (this.skills.Length > 0)
		{
			// With a CHANGE skill in slot 1, slot 0 shows that skill's current choice.
			if (this.IsSkillType(1, ResourceSkill.EffectType.CHANGE))
			{
				 this.skills[0] = ResourceManager.Get().getSkillByID(this.skills[1].GetCurChangeSkill());
			}
                
		}
		for (int i = 0; i < this.skills.Length; i++)
		{
			ResourceSkill resourceSkill = this.skills[i];
			if (resourceSkill != null)
			{
				Utility.SetActive(this.skillButtonIcons[i], true);
				if (resourceSkill.id == 100)
				{
					// Skill 100's icon depends on buffs 5 and 6: both use images[3], only 5 uses
					// images[1], only 6 uses images[2], neither uses the plain icon.
					bool hasFirstBuff = this.player.HasBuff(5);
					bool hasSecondBuff = this.player.HasBuff(6);
					if (hasFirstBuff && hasSecondBuff)
					{
						this.skillButtonIcons[i].sprite2D = resourceSkill.images[3];
					}
					else if (hasFirstBuff)
					{
						this.skillButtonIcons[i].sprite2D = resourceSkill.images[1];
					}
					else if (hasSecondBuff)
					{
						this.skillButtonIcons[i].sprite2D = resourceSkill.images[2];
					}
					else
					{
						this.skillButtonIcons[i].sprite2D = resourceSkill.icon;
					}
				}
				else if (resourceSkill.id == 500)
				{
					// Skill 500 shows the icon of the item tile chosen by createItemTileID; the
					// icon is left unchanged if no tile is found.
					ResourceItemTile resourceItemTile = ResourceManager.Get().GetItemTileByID(this.createItemTileID);
					if (resourceItemTile != null)
					{
						this.skillButtonIcons[i].sprite2D = resourceItemTile.icon;
					}
				}
				else if (resourceSkill.effectType == ResourceSkill.EffectType.ON_OFF && this.player.skillOnID > 0)
                {
					// An ON_OFF skill that is switched on shows its alternate image.
					this.skillButtonIcons[i].sprite2D = resourceSkill.images[1];
                }
				else
				{
					this.skillButtonIcons[i].sprite2D = resourceSkill.icon;
				}
				this.skillButtonIcons[i].MakePixelPerfect();
				this.skillButtons[i].isEnabled = true;
				this.skillButtons[i].target.color = Color.white;
				// The counter label shows in mode 6 or for a one-shot item, never while room state
				// is 0. Mode 6 shows "+gameLevel" on slot 0 and "+0" on slot 1; otherwise it shows
				// "X" and the remaining uses.
				bool showLevel = (this.room.mode == 6 || this.oneshotSkill[i] != null) && this.room.state != 0;
				Utility.SetActive(this.skillLevels[i], showLevel);
				if (this.room.mode == 6)
				{
					this.skillLevels[i].text = string.Format("+{0}", (i == 0) ? this.room.gameLevel : 0);
				}
				else
				{
					this.skillLevels[i].text = string.Format("X{0}", this._oneshotSkillCount[i]);
				}
				// Maximum cooldown is only updated for a newly placed skill, so the fill of a
				// running cooldown is not rescaled.
				if (previousSkills[i] != this.skills[i] && !this.IsSkillType(1, ResourceSkill.EffectType.CHANGE))
				{
					this.maxCoolTimes[i] = ((resourceSkill.id != 100) ? resourceSkill.coolTime : shotDelay);
				}
			}
			else
			{
				Utility.SetActive(this.skillButtonIcons[i], false);
				this.skillButtons[i].isEnabled = false;
				this.skillButtons[i].target.color = Color.gray;
				Utility.SetActive(this.skillLevels[i], false);
				// -1 marks an empty slot as having no cooldown.
				this.skillTimers[i] = -1f;
			}
			// A replaced skill must not leave the player stuck charging, pressing or in a duration
			// or on-off state; a switched-on skill is turned off and the change is sent.
			if (previousSkills[i] != this.skills[i] && previousSkills[i] != null)
			{
				if (previousSkills[i].effectType == ResourceSkill.EffectType.CHARGE)
				{
					this.player.duringCharge = false;
				}
				if (previousSkills[i].effectType == ResourceSkill.EffectType.PRESSING)
				{
					this.player.duringPress = false;
				}
				if (previousSkills[i].effectType == ResourceSkill.EffectType.DURATION)
				{
					this.player.duringDurationSkill = false;
				}
				if (previousSkills[i].effectType == ResourceSkill.EffectType.ON_OFF && this.player.skillOnID > 0)
                {
					this.player.skillOnID = -1;
					this.player.SendSkillOnOff();
                }
			}
		}
	}

	/// <summary>
	/// Rebuilds the buttons from the player's current settings and mode.
	/// </summary>
	public void setSkillSlot(int skill_1, int skill_2)
	{
		this.RefreshSkillButtons();
	}

	/// <summary>
	/// Puts a one-shot item of the given skill into a slot, slot 1 by default, with count uses.
	/// </summary>
	public void equipOneshotSkill(int skillID, int count = 1, int index = 1)
	{
		ResourceSkill skillByID = ResourceManager.Get().getSkillByID(skillID);
		this.oneshotSkill[index] = skillByID;
		this._oneshotSkillCount[index] = count;
		if (skillByID != null)
		{
			// Clears any cooldown so the item can be used at once.
			this.skillTimers[index] = -1f;
		}
		this.RefreshSkillButtons();
		if (skillByID != null)
		{
			this.animateSkillButton(index);
		}
	}

	/// <summary>
	/// Icon grows down from 3x and the button from 2x to normal size, both fading in over 0.5
	/// seconds.
	/// </summary>
	public void animateSkillButton(int idx)
	{
		TweenScale.Begin(this.skillButtonIcons[idx].gameObject, 0.5f, Vector3.one).from = Vector3.one * 3f;
		TweenAlpha.Begin(this.skillButtonIcons[idx].gameObject, 0.5f, 1f).from = 0f;
		TweenScale.Begin(this.skillButtons[idx].target.gameObject, 0.5f, Vector3.one).from = Vector3.one * 2f;
		TweenAlpha.Begin(this.skillButtons[idx].target.gameObject, 0.5f, 1f).from = 0f;
	}

	public void onTestButton()
	{
		this.ShowCenterLabel("[FFFF00]TEST TEST TEST LABEL", 37);
	}

	/// <summary>
	/// Number of chat macro slots: chatMacroSlotLevel + 1, or 0 when player data is missing.
	/// </summary>
	public int numOfMySlots
	{
		get
		{
			int result = 0;
			MyPlayer myPlayer = GameManager.Get().myPlayer;
			if (myPlayer != null && myPlayer.tplayer != null && myPlayer.tplayer.@private != null)
			{
				result = (myPlayer.tplayer.@private.chatMacroSlotLevel + 1);
			}
			return result;
		}
	}

	public void onClickMacro1()
	{
		this.OnClickMacro(0);
	}

	public void onClickMacro2()
	{
		this.OnClickMacro(1);
	}

	public void onClickMacro3()
	{
		this.OnClickMacro(2);
	}

	/// <summary>
	/// Sends the macro text of one of the three buttons in the current chat mode.
	/// </summary>
	private void OnClickMacro(int index)
	{
		if (!this.chattingManager.isActiveAndEnabled)
		{
			return;
		}
		// Each button has its own 2-second cooldown.
		if (Time.time - this.macroPushedAts[index] < 2f)
		{
			return;
		}
		this.macroPushedAts[index] = Time.time;
		string text = this.macroButtons[index].text;
		// Macros are never sent through the megaphone channel.
		if (this.chattingManager.chattingMode != ChattingManager.Type.Megaphone)
		{
			this.chattingManager.SendChat(text, this.chattingManager.chattingMode, string.Empty);
		}
	}

	public void OnClickBeforeMacroSlot()
	{
		// Adds the slot count before the modulo so going back from slot 0 wraps, e.g. with 3 slots
		// 0 becomes 2.
		this.lastMacroSlot = (this.lastMacroSlot - 1 + this.numOfMySlots) % this.numOfMySlots;
		this.MacroSlotChange();
	}

	public void OnClickNextMacroSlot()
	{
		this.lastMacroSlot = (this.lastMacroSlot + 1) % this.numOfMySlots;
		this.MacroSlotChange();
	}

	/// <summary>
	/// Saves the selected slot in PlayerPrefs and loads its name and three texts into the buttons.
	/// </summary>
	public void MacroSlotChange()
	{
		PlayerPrefs.SetInt("LAST_MACRO_SLOT", this.lastMacroSlot);
		// Clears cooldowns so the new slot's macros can be sent at once.
		for (int i = 0; i < 3; i++)
		{
			this.macroPushedAts[i] = 0f;
		}
		string macroName = MacroManager.get().GetMacroName(this.lastMacroSlot);
		List<string> macroStrings = MacroManager.get().GetMacroStrings(this.lastMacroSlot);
		this.macroSlotName.text = macroName;
		// Expects at least three strings per slot.
		for (int j = 0; j < 3; j++)
		{
			this.macroButtons[j].text = macroStrings[j];
		}
	}

	/// <summary>
	/// Restarts every tweener on the sprite from the beginning and hides it again after 0.45
	/// seconds.
	/// </summary>
	public void showZombieAttack()
	{
		Utility.SetActive(this.zombieAttackSprite, true);
		UITweener[] components = this.zombieAttackSprite.GetComponents<UITweener>();
		for (int i = 0; i < components.Length; i++)
		{
			UITweener tweener = components[i];
			tweener.enabled = true;
			tweener.ResetToBeginning();
			tweener.PlayForward();
		}
		base.StartCoroutine(this.hideZombieAttackSoon());
	}

	public IEnumerator hideZombieAttackSoon()
	{
		yield return new WaitForSeconds(0.45f);
		Utility.SetActive(this.zombieAttackSprite, false);
		yield break;
	}

	/// <summary>
	/// Parameterless overload for UI callbacks; always passes false.
	/// </summary>
	public void ToggleRedPanel()
	{
		this.ToggleRedPanel(false);
	}
}

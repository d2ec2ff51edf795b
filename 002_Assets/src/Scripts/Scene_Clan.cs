/*
 * Drives the clan screen: it shows the local player's clan details, member list, mineral progress
 * and clan mark, and turns button clicks into confirmation alerts that send request packets
 * through ClientManager. Most requests show a loading alert first. handleEvent gets the matching
 * result packet, hides that alert, shows the server message and, on success, calls requestGetClan
 * again. The GET_CLAN_RESULT stores the returned clan on the player and calls Reload, which
 * rebuilds every label, the mark editor state and the member scroll list from that stored clan.
 * The mark editor keeps its choices in four index fields: Reload seeds them from the clan,
 * OnClickClanMarkChange cycles them, and ShowSetClanMark redraws the preview and price from them.
 */
using UnityEngine;
using ProtoBuf;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Scene_Clan : Scene_Base
{
	
	public UISprite setClanMark_Mark;
	public UISprite setClanMark_Background;
	public UILabel setClanMark_Mineral;
	public UISprite setClanMark_MineralSprite;
	public UILabel[] setClanMarkSlotLabels;
	/// <summary>
	/// Index of the mark shape, from 0 to the count of ResourceManager clan marks minus one; it is
	/// also used directly in the "Mark_" sprite name.
	/// </summary>
	private int markID;
	/// <summary>
	/// Index into Constants.ClanMarkColors for the shape color; it is turned into a color value
	/// only when the mark is saved.
	/// </summary>
	private int markColor;
	private int backgroundColor;
	/// <summary>
	/// Background IDs start at 1000 in this class: the wrap in OnClickClanMarkChange, the reset in
	/// ShowSetClanMark, the clamp in Reload and the slot label (backgroundID-1000+1) all assume
	/// that base.
	/// </summary>
	private int backgroundID = 1000;
	/// <summary>
	/// Sum of the shape and background prices, computed by ShowSetClanMark and formatted into the
	/// save confirmation by OnClickSaveClanMark.
	/// </summary>
	private int price;
	
	/// <summary>
	/// Assigned only at the end of Awake, so Get returns null before that point or when Awake
	/// redirected to another scene.
	/// </summary>
	private static Scene_Clan _singleton;

	public UIPanel[] tabs;
	public Panel_TopBar topBar;
	public UISprite[] buttonTabs;
	
	// Info Panel
	public UILabel clanRankLabel;
	public UILabel clanLadderScore;
	public UISprite clanLadderMark;
	public UIDraggablePanel2 clanMemberScrollView;
	public Panel_FriendInfo friendInfo;
	
	public UILabel clanNotice;
	public GameObject noticeGroup;
	public UILabel clanMasterName;
	public UILabel clanLevel;
	public UILabel clanMemberCount;
	public UIImageButton clanLevelInfoButton;
	public UISprite clanEmblem;

	public GameObject tabMenu;
	public UILabel manageMaxPlayersLabel;
	public UIInput clanCommentInput;
	public GameObject leftPanel;
	public GameObject beforeJoinPanel;
	public UIImageButton changeClanNameButton;
	public UILabel changeClanNameLabel;

	public UIPanel clanMarkPanel;
	public UISprite clanMark;
	public UISprite clanMarkBackground;
	public UILabel clanMineral;
	public UILabel clanMineralAbove;
	public UISlider mineralSlider;
	public GameObject underMineralGroup;
	public GameObject clanLevelInfoPanel;
	
	private Panel_FriendsClans setSubMasterPopup;
	/// <summary>
	/// Kept so CHANGE_CLAN_MASTER_RESULT can close the master picker that OnClickSetMemberAsAdmin
	/// opened.
	/// </summary>
	private Panel_FriendsClans setMasterPopup;

	public Scene_Clan()
	{}
	
	public override void handleEvent(GameEvent e)
	{
		// The base handler runs first, for every event, before the clan packets are handled here.
		base.handleEvent(e);
		
		if (e.type == GameEventType.SOCKET_GOT_PACKET)
		{
			// The first event argument is taken as the packet; every case below reads its typed
			// payload with Utility.GetExtensible.
			sylefen.Packet p = e.args[0] as sylefen.Packet;

			switch (p.type)
			{
			case sylefen.Packet.Type.GET_CLAN_RESULT:
			{
				hideLoadingAlert();

				sylefen.GetClanResult v = Utility.GetExtensible<sylefen.GetClanResult>(p);
				// The fetched clan replaces the cached one on the player before Reload, because
				// Reload reads only GameManager's myPlayer.tclan.
				GameManager.Get().myPlayer.tclan = v.clan;

				Reload();

			} break;

			case sylefen.Packet.Type.CHANGE_CLAN_NAME_RESULT:
			{
				sylefen.ChangeClanNameResult msg = Utility.GetExtensible<sylefen.ChangeClanNameResult>(p);

				GameManager.Get().showAlert(msg.message, Panel_Alert.ButtonType.OKAY);

				hideLoadingAlert();

				// On success the clan returned with the rename is stored at once, then a full
				// fetch follows, so the screen is redrawn twice: once by the GET_CLAN_RESULT and
				// not before.
				if (LMPacketResult.isSuccess(msg.status))
				{
					GameManager.Get().myPlayer.tclan = msg.clan;
					requestGetClan();
				}

			} break;

			case sylefen.Packet.Type.INVITE_CLAN_RESULT:
			{
				sylefen.InviteClanResult msg = Utility.GetExtensible<sylefen.InviteClanResult>(p);
				hideLoadingAlert();
				GameManager.Get().showAlert(msg.message, Panel_Alert.ButtonType.OKAY);

			} break;
				
			case sylefen.Packet.Type.ACCEPT_CLAN_INVITE_RESULT:
			{
				sylefen.AcceptClanInviteResult c = Utility.GetExtensible<sylefen.AcceptClanInviteResult>(p);
				GameManager.Get().showAlert(c.message, Panel_Alert.ButtonType.OKAY);

				hideLoadingAlert();

				if (LMPacketResult.isSuccess(c.status))
				{
					requestGetClan();
				}
				
			} break;
				
			case sylefen.Packet.Type.CREATE_CLAN_RESULT:
			{
				sylefen.CreateClanResult c = Utility.GetExtensible<sylefen.CreateClanResult>(p);
				GameManager.Get().showAlert(c.message, Panel_Alert.ButtonType.OKAY);
				
				hideLoadingAlert();
				if (LMPacketResult.isSuccess(c.status))
				{
					requestGetClan();
					
					// After a successful create, the view switches back to the info tab while the
					// refetch is pending.
					ShowTab(0);
				}
			} break;

			case sylefen.Packet.Type.DESTROY_CLAN_RESULT:
			{
				sylefen.DestroyClanResult c = Utility.GetExtensible<sylefen.DestroyClanResult>(p);
				hideLoadingAlert();
				GameManager.Get().showAlert(c.message, Panel_Alert.ButtonType.OKAY);
				
				if (LMPacketResult.isSuccess(c.status))
				{
					requestGetClan();
					
					ShowTab(0);
				}
			} break;

			case sylefen.Packet.Type.CHANGE_CLAN_MEMBER_RESULT:
			{
				sylefen.SetClanMemberAsResult c = Utility.GetExtensible<sylefen.SetClanMemberAsResult>(p);
				hideLoadingAlert();
				GameManager.Get().showAlert(c.message, Panel_Alert.ButtonType.OKAY);
				
				if (LMPacketResult.isSuccess(c.status))
				{
					requestGetClan();
				}
			} break;
				
			case sylefen.Packet.Type.BAN_CLAN_MEMBER_RESULT:
			{
				sylefen.BanClanMemberResult c = Utility.GetExtensible<sylefen.BanClanMemberResult>(p);
				hideLoadingAlert();
				GameManager.Get().showAlert(c.message, Panel_Alert.ButtonType.OKAY);
				
				if (LMPacketResult.isSuccess(c.status))
				{
					requestGetClan();

					// The banned member's info panel is hidden, and the scroll view re-lays out
					// its current cells before the refetched list arrives.
					Utility.SetActive(friendInfo, false);
					clanMemberScrollView.UpdateCurrentPosition();
				}
			} break;
				
			case sylefen.Packet.Type.UNREGISTER_CLAN_RESULT:
			{
				sylefen.UnregisterClanResult c = Utility.GetExtensible<sylefen.UnregisterClanResult>(p);
				hideLoadingAlert();
				GameManager.Get().showAlert(c.message, Panel_Alert.ButtonType.OKAY);

				if (LMPacketResult.isSuccess(c.status))
				{
					requestGetClan();
				}


			} break;

			case sylefen.Packet.Type.BUY_ITEM_RESULT:
			{
				sylefen.BuyItemResult c = Utility.GetExtensible<sylefen.BuyItemResult>(p);
				// Gas and mineral purchase results leave this case at once, so neither the loading
				// alert nor the player data are touched here for those items.
				if(Constants.ItemID.IsGas(c.itemID) || Constants.ItemID.IsMineral(c.itemID))
				{
					break;
				}
				
				hideLoadingAlert();
				if (LMPacketResult.isSuccess(c.status))
				{
					GameManager.Get().showAlert(LocalizerUtility.Localized("AlertBuyItem"), Panel_Alert.ButtonType.OKAY);
					// The purchase returns the updated player, which replaces the cached one
					// before the clan is fetched again.
					GameManager.Get().myPlayer.tplayer = c.player;
					requestGetClan();
				}
				else
				{
					GameManager.Get().showAlert(c.message, Panel_Alert.ButtonType.OKAY);
				}
				
			} break;
			case sylefen.Packet.Type.SET_CLAN_COMMENT_RESULT:
			{
				hideLoadingAlert();
				
				sylefen.SetClanCommentResult c = Utility.GetExtensible<sylefen.SetClanCommentResult>(p);
				
				if (LMPacketResult.isSuccess(c.status))
				{
					GameManager.Get().showAlert(LocalizerUtility.Localized("ClanCommentComplete"), Panel_Alert.ButtonType.OKAY);
					
				}
				else
				{
					GameManager.Get().showAlert(c.message, Panel_Alert.ButtonType.OKAY);
				}
				
				// The clan is fetched on both success and failure, so the comment input is reset
				// to the server's comment either way.
				requestGetClan();
				
			} break;

			case sylefen.Packet.Type.DEPOSIT_CLAN_GAME_MONEY_RESULT:
			{
				sylefen.DepositClanGameMoneyResult c = Utility.GetExtensible<sylefen.DepositClanGameMoneyResult>(p);
				
				hideLoadingAlert();
				GameManager.Get().showAlert(c.message, Panel_Alert.ButtonType.OKAY);

				if (LMPacketResult.isSuccess(c.status))
				{
					requestGetClan();
				}

			} break;
			
			case sylefen.Packet.Type.CHANGE_CLAN_MARK_RESULT:
			{
				sylefen.ChangeClanMarkResult c = Utility.GetExtensible<sylefen.ChangeClanMarkResult>(p);
				
				hideLoadingAlert();
				GameManager.Get().showAlert(c.message, Panel_Alert.ButtonType.OKAY);
				
				if (LMPacketResult.isSuccess(c.status))
				{
					requestGetClan();
				}
			} break;
				
			case sylefen.Packet.Type.CHANGE_CLAN_MASTER_RESULT:
			{
				sylefen.ChangeClanMasterResult c = Utility.GetExtensible<sylefen.ChangeClanMasterResult>(p);
				
				hideLoadingAlert();

				// Closes the master picker popup only if one was opened on this screen; the alert
				// is shown after it closes.
				if(setMasterPopup != null)
				{
					setMasterPopup.OnClickCancel();
				}
				
				GameManager.Get().showAlert(c.message, Panel_Alert.ButtonType.OKAY);
				
				if (LMPacketResult.isSuccess(c.status))
				{
					requestGetClan();
				}
			} break;
				
			}
		}
	}

	/// <summary>
	/// Hides the editor, then asks for confirmation showing the price from the last
	/// ShowSetClanMark. Only a "yes" (result 1) sends the change.
	/// </summary>
	public void OnClickSaveClanMark ()
	{
		Utility.SetActive(clanMarkPanel, false);
		
		GameManager.Get().showAlert(System.String.Format(LocalizerUtility.Localized("AlertSetClanMark2"), price), Panel_Alert.ButtonType.YES_NO, (Panel_Alert alert, int result) =>
		                            {
			if (result == 1)
			{
				showLoadingAlert(LocalizerUtility.Localized("Loading"));

				sylefen.Packet p = new sylefen.Packet();
				p.type = sylefen.Packet.Type.CHANGE_CLAN_MARK;
				
				sylefen.ChangeClanMark addSubMaster = new sylefen.ChangeClanMark();
				addSubMaster.mark0ID = markID;
				// The stored values are palette indices, so each is looked up in
				// Constants.ClanMarkColors and converted before sending; background ID and color
				// go in the second mark slot.
				addSubMaster.mark0Color = Utility.ToColor(Constants.ClanMarkColors[markColor]);
				addSubMaster.mark1ID = backgroundID;
				addSubMaster.mark1Color = Utility.ToColor(Constants.ClanMarkColors[backgroundColor]);
				
				Utility.AppendValue(p, addSubMaster);
				
				ClientManager.SendPacket(p);
			}
		});
	}
	
	public void OnClickCloseClanMark ()
	{
		Utility.SetActive(clanMarkPanel, false);
	}
	
	/// <summary>
	/// Only the clan master may edit the mark. The preview is drawn before the panel is shown, so
	/// it opens with the values Reload took from the clan.
	/// </summary>
	public void OnClickSetClanMark ()
	{
		MyPlayer my = GameManager.Get().myPlayer;

		if (!my.isClanMaster)
		{
			GameManager.Get().showAlert(LocalizerUtility.Localized("AlertOnlyClanMaster"), Panel_Alert.ButtonType.OKAY);
			return;
		}

		ShowSetClanMark();

		Utility.SetActive(clanMarkPanel, true);
	}
	
	/// <summary>
	/// idx picks the slot (0 shape, 1 shape color, 2 background, 3 background color); way 0 steps
	/// back and way 1 steps forward, wrapping at both ends. With 5 marks, back from 0 gives 4 and
	/// forward from 4 gives 0. Any other way value steps forward without wrapping, and any other
	/// idx changes nothing but still redraws.
	/// </summary>
	public void OnClickClanMarkChange (int idx, int way)
	{
		int maxMarkCount = ResourceManager.Get().clanMarks.Count;
		int maxMarkBackgroundCount = ResourceManager.Get().clanMarkBackgrounds.Count;
		
		if(idx == 0)
		{
			if(way == 0 && markID==0)
			{
				markID=maxMarkCount-1;
			}
			else if(way == 1 && markID==maxMarkCount-1)
			{
				markID=0;
			}
			else
			{
				markID = markID + ((way==0) ? -1 : 1);
			}
		}
		else if(idx == 1)
		{
			if(way == 0 && markColor==0)
			{
				markColor=Constants.ClanMarkColors.Length-1;
			}
			else if(way == 1 && markColor==Constants.ClanMarkColors.Length-1)
			{
				markColor=0;
			}
			else
			{
				markColor = markColor + ((way==0) ? -1 : 1);
			}
		}
		else if(idx == 2)
		{
			// Background IDs wrap within 1000 to 1000+count-1: with 4 backgrounds, back from 1000
			// gives 1003 and forward from 1003 gives 1000.
			if(way == 0 && backgroundID==1000)
			{
				backgroundID=1000+maxMarkBackgroundCount-1;
			}
			else if(way == 1 && backgroundID==1000+maxMarkBackgroundCount-1)
			{
				backgroundID=1000;
			}
			else
			{
				backgroundID = backgroundID + ((way==0) ? -1 : 1);
			}
		}
		else if(idx == 3)
		{
			if(way == 0 && backgroundColor==0)
			{
				backgroundColor=Constants.ClanMarkColors.Length-1;
			}
			else if(way == 1 && backgroundColor==Constants.ClanMarkColors.Length-1)
			{
				backgroundColor=0;
			}
			else
			{
				backgroundColor = backgroundColor + ((way==0) ? -1 : 1);
			}
		}
		
		ShowSetClanMark();
	}
	
	/// <summary>
	/// Redraws the mark editor from the four index fields and recomputes price. If either lookup
	/// fails, shape and background both fall back to 0 and 1000; the two color indices are kept.
	/// </summary>
	private void ShowSetClanMark()
	{
		ResourceClanMark crm = ResourceManager.Get().GetClanMarkByID(markID);
		ResourceClanMark crmb = ResourceManager.Get().GetClanMarkBackgroundByID(backgroundID);
		
		if(crm == null || crmb == null)
		{
			markID=0;
			crm = ResourceManager.Get().GetClanMarkByID(markID);
			backgroundID=1000;
			crmb = ResourceManager.Get().GetClanMarkBackgroundByID(backgroundID);
		}
		
		// The price is rebuilt from zero each time, so it always matches the shape and background
		// now shown.
		price = 0;
		price += (int)crm.price;
		price += (int)crmb.price;
		
		setClanMark_Mineral.text = price.ToString();
		setClanMark_Mineral.MakePixelPerfect();

		// Sprite names come straight from the IDs, for example "Mark_3" and "Background_1002".
		setClanMark_Mark.spriteName = "Mark_" + markID;
		setClanMark_Mark.color = Constants.ClanMarkColors[markColor];
		setClanMarkSlotLabels [0].text = LocalizerUtility.Localized("Shape");
		// Slot labels count from 1: markID 0 shows as 1, and backgroundID 1002 shows as 3
		// (1002-1000+1).
		setClanMarkSlotLabels [0].text += (markID+1);
		
		setClanMarkSlotLabels[1].text = LocalizerUtility.Localized("Color");
		setClanMarkSlotLabels[1].text += (markColor+1);
		
		setClanMark_Background.spriteName = "Background_" + (backgroundID);
		setClanMark_Background.color = Constants.ClanMarkColors[backgroundColor];
		setClanMarkSlotLabels[2].text = LocalizerUtility.Localized("Background");
		setClanMarkSlotLabels[2].text += (backgroundID-1000+1);
		
		setClanMarkSlotLabels[3].text = LocalizerUtility.Localized("Color");
		setClanMarkSlotLabels[3].text += (backgroundColor+1);
	}
	/// <summary>
	/// Returns the index of the first palette entry equal to the given color, or 0 when none
	/// matches, so a color outside the palette opens the editor on the first color.
	/// </summary>
	private int FindColorIdxInConstants(Color32 color)
	{
		for(int i=0; i<Constants.ClanMarkColors.Length; i++)
		{
			if(color.Equals(Constants.ClanMarkColors[i]))
			{			
				return i;
			}
			
		}
		return 0;
	}
	
	// -------------------------------------------------------------------------------
	
	public static Scene_Clan Get()
	{
		return _singleton;
	}
	
	/// <summary>
	/// When no AudioController object exists, the init scene is loaded and the method returns
	/// before base.Awake, the tab setup and the singleton assignment run.
	/// </summary>
	public override void Awake()
	{
		if (GameObject.Find("AudioController") == null)
		{
			SceneManager.LoadScene("Scene_Init");
			return;
		}
		
		
		base.Awake();
		AndroidManager.ShowBannerAd(false);
		// The info tab is shown first on every entry to the scene.
		ShowTab(0);
		
		// track
		ClientManager.SendPacket(sylefen.Packet.Type.TRACK_PAGE, new sylefen.TrackPage(){ page = "clan" });

		if (GameManager.Get ().showSnow) {
			ShowBackgroundParticle (true);
		}
		
		// The clan ladder score and rank label are shown only when the clan ladder is enabled.
		Utility.SetActive(clanLadderScore, GameManager.Get().ClanLadderEnabled);
		Utility.SetActive(clanRankLabel, GameManager.Get().ClanLadderEnabled);
		
		
		_singleton = this;
	}

	/// <summary>
	/// Reload first draws whatever clan is already cached on the player, then a fresh fetch is sent
	/// whose result calls Reload again.
	/// </summary>
	public override void Start()
	{
		base.Start();
		Reload();
		requestGetClan();
	}

	/// <summary>
	/// Sends an empty GetClan request and shows the loading alert; the GET_CLAN_RESULT case hides
	/// the alert and redraws.
	/// </summary>
	private void requestGetClan()
	{
		sylefen.Packet p = new sylefen.Packet();
		p.type = sylefen.Packet.Type.GET_CLAN;
		
		sylefen.GetClan msg = new sylefen.GetClan();
		
		Utility.AppendValue(p, msg);
		
		ClientManager.SendPacket(p);

		showLoadingAlert(LocalizerUtility.Localized("Loading"));
	}

	public override void OnBack()
	{		
		// When the base handler takes the back action, the lobby is not loaded.
		if(OnBackBase())
			return;
		
		AwesomeSceneManager.Get().LoadLobby(false);
	}

	public void OnClanInfo()
	{
		ShowTab(0);
	}

	public void OnClanManagement()
	{
		// The management tab needs admin rights (hasClanAdmin), not only the master role.
		MyPlayer my = GameManager.Get().myPlayer;

		if (!my.hasClanAdmin)
		{
			GameManager.Get().showAlert(LocalizerUtility.Localized("AlertOnlyClanAdmin"), Panel_Alert.ButtonType.OKAY);
			return;
		}

		// Below clan level 7 the rename button is disabled and its label gets a color tag prefix.
		// At level 7 or higher only the label text is reset here; the button's enabled state is
		// not changed.
		if(my.tclan.level < 7)
		{
			changeClanNameButton.isEnabled = false;
			changeClanNameLabel.text = "[768384]" + LocalizerUtility.Localized("ChangeClanName");
		}
		else
		{
			changeClanNameLabel.text = LocalizerUtility.Localized("ChangeClanName");
		}

		ShowTab(1);
	}

	public void OnClickLeaveClan()
	{
		GameManager.Get().showAlert(LocalizerUtility.Localized("AlertUnregisterClan"), Panel_Alert.ButtonType.YES_NO, (Panel_Alert alert, int result) =>
        {
			if (result == 1)
			{
				showLoadingAlert(LocalizerUtility.Localized("Loading"));

				sylefen.Packet p = new sylefen.Packet();
				p.type = sylefen.Packet.Type.UNREGISTER_CLAN;

				sylefen.UnregisterClan unregisterClan = new sylefen.UnregisterClan();

				Utility.AppendValue(p, unregisterClan);

                ClientManager.SendPacket(p);
            }
        });
    }

	public void OnClickDonate()
	{
		// Uses the number-input alert; any result of 1 or more sends the deposit.
		Panel_Alert panel = GameManager.Get().showCustomAlert("Panel_NumberInput_Alert", LocalizerUtility.Localized("AlertDonateMineral"), (Panel_Alert alert, int result) =>
		                                         {
			if (result >= 1)
			{
				int dotaeMineral;
				// If the text does not parse, TryParse leaves the amount at 0 and 0 is sent.
				int.TryParse(((Panel_Input_Alert)alert).text, out dotaeMineral);
				
				showLoadingAlert(LocalizerUtility.Localized("Loading"));
				
				sylefen.Packet p = new sylefen.Packet();
				p.type = sylefen.Packet.Type.DEPOSIT_CLAN_GAME_MONEY;

				sylefen.DepositClanGameMoney dotaeMineralo = new sylefen.DepositClanGameMoney();
				dotaeMineralo.amount = dotaeMineral;
				
				Utility.AppendValue(p, dotaeMineralo);
				
				ClientManager.SendPacket(p);
			}
		}, Panel_Alert.ButtonType.YES_NO);

		panel.title = LocalizerUtility.Localized("AlertDonateMineralTitle");
	}

	public void OnClickJoinClanroom()
	{
		// Joining the clan room is blocked with an alert unless the global nation is None.
		if(Global.GlobalManager.Get().nation != Global.Nations.None)
		{
			GameManager.Get().showAlert(LocalizerUtility.Localized("Ing"), Panel_Alert.ButtonType.OKAY);
			return;
		}
		
		JoinClanRoom();
	}

	
	public void OnCreateClan()
	{
		// First confirmation only; on "yes" it opens the name input dialog, and no packet is sent
		// from here.
		GameManager.Get().showAlert(string.Format(LocalizerUtility.Localized("AlertCreateClan"), name), Panel_Alert.ButtonType.YES_NO, (Panel_Alert alert, int result) =>
                                    {
			if (result == 1)
			{
				// 클랜 이름 입력하는 다이얼로그를 띄운다
				ShowCreateClanInputName();
			}
		});
	}
	
	/// <summary>
	/// Opens the name input. The trimmed name must be non-empty, and a second confirmation shows it
	/// before CREATE_CLAN is sent.
	/// </summary>
	private void ShowCreateClanInputName()
	{
		Panel_Alert panel = GameManager.Get().showCustomAlert("Panel_Input_Alert", LocalizerUtility.Localized("AlertEnterClanName"), (Panel_Alert alert, int result) =>
                                                              {
			if (result >= 1)
			{
				string name = ((Panel_Input_Alert)alert).text.Trim();
				
				// Empty or blank input closes the dialog without a message or request.
				if (name.Length < 1)
				{
					return;
				}
				
				GameManager.Get().showAlert(string.Format(LocalizerUtility.Localized("AlertSubmitClanName"), name), Panel_Alert.ButtonType.YES_NO, (Panel_Alert alert2, int result2) =>
                                            {
					if (result2 == 1)
					{
						showLoadingAlert(LocalizerUtility.Localized("Loading"));

						sylefen.Packet p = new sylefen.Packet();
						p.type = sylefen.Packet.Type.CREATE_CLAN;
						
						sylefen.CreateClan createClan = new sylefen.CreateClan();
						createClan.name = name;
						
						Utility.AppendValue(p, createClan);

						ClientManager.SendPacket(p);
					}
				});
			}
		}, Panel_Alert.ButtonType.YES_NO);

		panel.title = LocalizerUtility.Localized("AlertCreateClanTitle");
	}

	public void OnClickDestroyClan()
	{
		MyPlayer my = GameManager.Get().myPlayer;
		
		if (!my.isClanMaster)
		{
			GameManager.Get().showAlert(LocalizerUtility.Localized("AlertOnlyClanMaster"), Panel_Alert.ButtonType.OKAY);
			return;
		}

		GameManager.Get().showAlert(LocalizerUtility.Localized("AlertDestroyClan"), Panel_Alert.ButtonType.YES_NO, (Panel_Alert alert, int result) =>
        {
            if (result == 1)
            {
				showLoadingAlert(LocalizerUtility.Localized("Loading"));
				
				sylefen.Packet p = new sylefen.Packet();
				p.type = sylefen.Packet.Type.DESTROY_CLAN;

				sylefen.DestroyClan destroyClan = new sylefen.DestroyClan();
  
				Utility.AppendValue(p, destroyClan);
				
                ClientManager.SendPacket(p);
            }
        });
	}

	public void OnClickInviteMember()
	{
		Panel_Alert panel = GameManager.Get().showCustomAlert("Panel_Input_Alert", LocalizerUtility.Localized("AlertClanInviteMessageByNickName"), (Panel_Alert alert, int result) =>
		{
			if (result >= 1)
			{
				PostInviteClanMember(((Panel_Input_Alert)alert).text);
			}
		}, Panel_Alert.ButtonType.YES_NO);

		panel.title = LocalizerUtility.Localized("AlertClanInviteTitle");
	}
	
	/// <summary>
	/// Invites by nickname. The text is trimmed, and blank input sends nothing and shows no loading
	/// alert.
	/// </summary>
	private void PostInviteClanMember(string userNickname)
	{
		string rawString = userNickname.Trim();
		
		if (string.IsNullOrEmpty(rawString))
		{
			return;
		}

		showLoadingAlert(LocalizerUtility.Localized("Loading"));

		sylefen.Packet p = new sylefen.Packet();
		p.type = sylefen.Packet.Type.INVITE_CLAN;
		
		sylefen.InviteClan inviteClan = new sylefen.InviteClan();
		inviteClan.userName = rawString;
		
		Utility.AppendValue(p, inviteClan);

		ClientManager.SendPacket(p);
	}

	//submaster
	public void OnClickSetMemberAsSemiAdmin()
	{
		// Master only. Loads the Panel_FriendsClans prefab, adds it as a child of this object and
		// shows it in sub-master mode; if the prefab fails to load, nothing appears.
		MyPlayer my = GameManager.Get().myPlayer;
		
		if ( !my.isClanMaster )
		{
			GameManager.Get().showAlert(LocalizerUtility.Localized("AlertOnlyClanMaster"), Panel_Alert.ButtonType.OKAY);
			return;
		}
		
		GameObject member_popup = Resources.Load("Panel_FriendsClans", typeof(GameObject)) as GameObject;
		if(member_popup != null)
		{
			GameObject popup = NGUITools.AddChild(this.gameObject, member_popup);
			if(popup != null)
			{
				setSubMasterPopup = popup.GetComponent<Panel_FriendsClans>();
				setSubMasterPopup.Show(Panel_FriendsClans.Type.CLAN_SUBMASTER, null);
			}
		}
	}
	
	//master
	public void OnClickSetMemberAsAdmin()
	{
		// Same as the sub-master picker but in master mode; the reference is kept so the
		// master-change result can close it.
		MyPlayer my = GameManager.Get().myPlayer;
		
		if ( !my.isClanMaster )
		{
			GameManager.Get().showAlert(LocalizerUtility.Localized("AlertOnlyClanMaster"), Panel_Alert.ButtonType.OKAY);
			return;
		}
		
		GameObject member_popup = Resources.Load("Panel_FriendsClans", typeof(GameObject)) as GameObject;
		if(member_popup != null)
		{
			GameObject popup = NGUITools.AddChild(this.gameObject, member_popup);
			if(popup != null)
			{
				setMasterPopup = popup.GetComponent<Panel_FriendsClans>();
				setMasterPopup.Show(Panel_FriendsClans.Type.CLAN_MASTER, null);
			}
		}
	}

	
	/// <summary>
	/// Promotes by user ID with permission 1 after confirmation; blank IDs are ignored without a
	/// prompt.
	/// </summary>
	private void PostSetMemberAsAdmin(string userID)
	{
		string rawString = userID.Trim();
		
		if (string.IsNullOrEmpty(rawString))
		{
			return;
		}

		GameManager.Get().showAlert(LocalizerUtility.Localized("AlertSetMemberAsAdmin"), Panel_Alert.ButtonType.YES_NO, (Panel_Alert alert, int result) =>
		{
			if (result == 1)
			{
				showLoadingAlert(LocalizerUtility.Localized("Loading"));

				sylefen.Packet p = new sylefen.Packet();
				p.type = sylefen.Packet.Type.CHANGE_CLAN_MEMBER;
				
				sylefen.SetClanMemberAs setClanMemberAs = new sylefen.SetClanMemberAs();
				setClanMemberAs.userID = rawString;
				setClanMemberAs.permission = 1;
				
				Utility.AppendValue(p, setClanMemberAs);
				
				ClientManager.SendPacket(p);
			}
		});
	}


	public void OnClickClanNameChange()
	{
		// Renaming is master-only here, on top of the level 7 label rule in OnClanManagement.
		MyPlayer my = GameManager.Get().myPlayer;
		
		if (!my.isClanMaster)
		{
			GameManager.Get().showAlert(LocalizerUtility.Localized("AlertOnlyClanMaster"), Panel_Alert.ButtonType.OKAY);
			return;
		}
		
		Panel_Alert panel = GameManager.Get().showCustomAlert("Panel_Input_Alert", LocalizerUtility.Localized("AlertClanChangeNameMessage"), (Panel_Alert alert, int result) =>
                        	{
                        		if (result >= 1)
                        		{
                        			PostClanNameChange(((Panel_Input_Alert)alert).text);
                        		}
		}, Panel_Alert.ButtonType.YES_NO);

		panel.title = LocalizerUtility.Localized("AlertClanChangeNameTitle");
	}
	
	/// <summary>
	/// The trimmed name must be non-empty; the confirmation shows the trimmed name, and that exact
	/// text is sent.
	/// </summary>
	private void PostClanNameChange(string newName)
	{
		string newClanName = newName.Trim();
		
		if (newClanName.Length < 1)
		{
			return;
		}
		
		GameManager.Get().showAlert(string.Format(LocalizerUtility.Localized("AlertClanNameChange"), newClanName), Panel_Alert.ButtonType.YES_NO, (Panel_Alert alert, int result) =>
                                    {
			if (result == 1)
			{
				showLoadingAlert(LocalizerUtility.Localized("Loading"));

				sylefen.Packet p = new sylefen.Packet();
				p.type = sylefen.Packet.Type.CHANGE_CLAN_NAME;
				
				sylefen.ChangeClanName changeFriendName = new sylefen.ChangeClanName();
				changeFriendName.name = newClanName;
				
				Utility.AppendValue(p, changeFriendName);
				
				ClientManager.SendPacket(p);
			}
		});
	}

	
	public void OnClickIncreaseMembers()
	{		
		// After confirmation, buys the item with data ID 1003; the BUY_ITEM_RESULT case shows the
		// outcome, updates the player and refetches the clan.
		GameManager.Get().showAlert(LocalizerUtility.Localized("AlertIncreaseMembers"), Panel_Alert.ButtonType.YES_NO, (Panel_Alert alert, int result) =>
		{
			if (result == 1)
			{
				showLoadingAlert(LocalizerUtility.Localized("Loading"));

				sylefen.Packet p = new sylefen.Packet();
				p.type = sylefen.Packet.Type.BUY_ITEM;
				
				sylefen.BuyItem buy = new sylefen.BuyItem();
				buy.dataID = 1003;
				
				Utility.AppendValue(p, buy);
				
				ClientManager.SendPacket(p);
			}
		});
	}

	/// <summary>
	/// Uses the player shown in the friend info panel. A sub-owner target is demoted by name
	/// through PostBanSemiAdmin, and any other member is banned by ID.
	/// </summary>
	public void OnClickBanPlayerFromInfo()
	{
		MyPlayer my = GameManager.Get().myPlayer;
		sylefen.TPlayer target = friendInfo.Player;

		if (Utility.IsSubOwner(target.id, my.tclan))
		{
			GameManager.Get().showAlert(string.Format(LocalizerUtility.Localized("AlertBanClanAdmin"), target.@public.name), Panel_Alert.ButtonType.YES_NO, (Panel_Alert alert, int result) =>
		    {
		        if (result == 1)
		        {
					PostBanSemiAdmin(target.@public.name);
		        }
			});
		}
		else
		{
			GameManager.Get().showAlert(string.Format(LocalizerUtility.Localized("AlertBanClanMember"), target.@public.name), Panel_Alert.ButtonType.YES_NO, (Panel_Alert alert, int result) =>
			{
				if (result == 1)
				{
					PostBanPlayer(target.id);
				}
			});
		}
	}
	
	/// <summary>
	/// Sends the ban without showing a loading alert; the BAN_CLAN_MEMBER_RESULT case still hides
	/// the alert and closes the info panel on success.
	/// </summary>
	public void PostBanPlayer(long playerID)
	{
		sylefen.Packet p = new sylefen.Packet();
		p.type = sylefen.Packet.Type.BAN_CLAN_MEMBER;
		
		sylefen.BanClanMember msg = new sylefen.BanClanMember();
		msg.playerID = playerID;
		
		Utility.AppendValue(p, msg);
		
		ClientManager.SendPacket(p);
	}
	
	/// <summary>
	/// Sends a member change by user name with permission 0. PostSetMemberAsAdmin uses 1 by user
	/// ID, and the same CHANGE_CLAN_MEMBER_RESULT case handles both.
	/// </summary>
	public void PostBanSemiAdmin(string userName)
	{
		sylefen.Packet p = new sylefen.Packet();
		p.type = sylefen.Packet.Type.CHANGE_CLAN_MEMBER;

		sylefen.SetClanMemberAs setClanMemberAs = new sylefen.SetClanMemberAs();
		setClanMemberAs.userName = userName;
		setClanMemberAs.permission = 0;
		
		Utility.AppendValue(p, setClanMemberAs);
		
		ClientManager.SendPacket(p);
	}
	public void OnClickSetComment()
	{
		// Text that the bad-word filter flags is rejected before anything is sent; otherwise the
		// raw input value, untrimmed, becomes the comment.
		if(BadWordFilter.isFilterString(clanCommentInput.value))
		{
			GameManager.Get().showAlert(LocalizerUtility.Localized("ContainBadword"), Panel_Alert.ButtonType.OKAY);
			return;
		}

		showLoadingAlert(LocalizerUtility.Localized("Loading"));

		sylefen.Packet p = new sylefen.Packet();
		p.type = sylefen.Packet.Type.SET_CLAN_COMMENT;

		sylefen.SetClanComment msg = new sylefen.SetClanComment();
		msg.comment = clanCommentInput.value;

		Utility.AppendValue(p, msg);

		ClientManager.SendPacket(p);
	}

	public void OnClickFollowUser()
	{
		// When the local patch version differs from the server's, the player is offered a reset of
		// asset loading and a return to the login scene instead of following.
		if(!AssetBundleManager.get().IsPatchVersionEqualsToServer())
		{
			GameManager.Get().showAlert(LocalizerUtility.Localized("PleaseGetPatchForIngame"), Panel_Alert.ButtonType.YES_NO, (Panel_Alert alert, int result) =>
			{
				if (result == 1)
				{
					AssetBundleManager.get().ResetLoad(true);
					
					UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Login");
				}
			});
			return;
		}

		showLoadingAlert(LocalizerUtility.Localized("Loading"));
		
		sylefen.Packet p = new sylefen.Packet();
		p.type = sylefen.Packet.Type.FOLLOW_FRIEND;
		
		sylefen.FollowFriend msg = new sylefen.FollowFriend();
		// Follows the player currently shown in the friend info panel.
		msg.playerID = friendInfo.Player.id;
		
		Utility.AppendValue(p, msg);
		
		ClientManager.SendPacket(p);
	}

	/// <summary>
	/// Rebuilds the whole screen from the cached clan: labels, mark preview and editor seeds when
	/// the player has a clan, a cleared view otherwise, then the member list.
	/// </summary>
	private void Reload()
	{
		MyPlayer my = GameManager.Get().myPlayer;
		sylefen.TClan clan = my.tclan;
		
		if (my.hasClan)
		{
			leftPanel.SetActive(true);
			topBar.Init(string.Format("{0} [FFFF00]{1}[-]", clan.name, LocalizerUtility.Localized("Clan")));
			clanLadderScore.text = clan.score.ToString();
			Utility.SetActive(clanRankLabel, true);
			
			if(clan.players != null)
			{
				for (int i = 0; i < clan.players.Count; i++)
				{
					sylefen.TPlayer currentPlayer = clan.players[i];
					
					// The master label is set from the first member whose ID is the owner ID; if
					// none matches, the label keeps its previous text.
					if (currentPlayer.id == clan.ownerID)
					{
						clanMasterName.text = string.Format("{0}{1} [FFFF00]{2}[-]", LocalizerUtility.Localized("Clan"), LocalizerUtility.Localized("ClanMaster"), currentPlayer.@public.name);
						break;
					}
				}
			}

			// A rank of -1 is shown as the out-of-rank text instead of a number.
			if (clan.rank == -1)
			{
				clanRankLabel.text = LocalizerUtility.Localized("OutOfRank");
			}
			else
			{
				clanRankLabel.text = string.Format("{0}{1}", clan.rank, LocalizerUtility.Localized("RankSlot"));
			}
			
			clanLevel.text = string.Format("{0}{1} [FFFF00]{2}[-]", LocalizerUtility.Localized("Clan"), LocalizerUtility.Localized("Level"), clan.level);
			
			clanMemberCount.text = string.Format("{0} [FFFF00]{1}/{2}{3}[-]", LocalizerUtility.Localized("ClanMember"),  clan.players.Count, clan.maxPlayers, LocalizerUtility.Localized("People"));
			manageMaxPlayersLabel.text = string.Format("[ffffff]{2} : [ffff00]{0}{1}[-]", clan.maxPlayers, LocalizerUtility.Localized("People"), LocalizerUtility.Localized("MaxPlayer"));
			
			clanNotice.text = string.Format("[FF8A00][{0}][-] {1}", LocalizerUtility.Localized("NoticeShorten"), clan.comment);
			clanCommentInput.value = clan.comment;
			
			noticeGroup.SetActive(true);
			
			// Below level 15 the label shows the next level and the current/next mineral amounts;
			// at 15 or above it shows Max and only the current amount.
			if(clan.level<15)
			{
				clanMineralAbove.text = string.Format ("{0} {1} Lv.{2} [FFFF00]>>>[-] Lv.{3}",LocalizerUtility.Localized("Clan"), LocalizerUtility.Localized("Mineral"), clan.level, clan.level + 1);
				clanMineral.text = string.Format ("{0} / {1}", Utility.ToMoneyNum(clan.gameMoney), Utility.ToMoneyNum(clan.nextGameMoney));
			}
			else
			{
				clanMineralAbove.text = string.Format("{0} Lv.{1}([FFFF00]Max[-])", LocalizerUtility.Localized("Clan"), clan.level);
				clanMineral.text = string.Format("{0}", Utility.ToMoneyNum(clan.gameMoney));
			}
			
			// The slider is full when nextGameMoney is 0, which avoids dividing by zero; otherwise
			// it is the ratio, for example 250/1000 gives 0.25.
			mineralSlider.value = clan.nextGameMoney == 0 ? 1 : (float)clan.gameMoney / (float)clan.nextGameMoney;
			
			clanEmblem.spriteName = "CEmblem" + clan.ladderMarkID;
			// A mark ID of -1 means no mark, so the editor starts at shape 0 and background 1000.
			markID = clan.mark0ID == -1 ? 0 : clan.mark0ID;
			markColor = FindColorIdxInConstants(Utility.ColorFrom(clan.mark0Color));
			backgroundID = clan.mark1ID == -1 ? 1000 : clan.mark1ID;
			backgroundColor = FindColorIdxInConstants(Utility.ColorFrom(clan.mark1Color));
			
			// Background IDs below 1000 are raised to 1000 to stay in the range the editor cycles
			// through.
			if(backgroundID<1000)
			{
				backgroundID = 1000;
			}
			
			ResourceClanMark form = ResourceManager.Get().GetClanMarkByID(markID);
			clanMark.spriteName = form.spriteName;
			// The shown mark uses the clan's stored colors directly, while the editor uses the
			// palette indices found above, which fall back to 0 when a color is not in the
			// palette.
			clanMark.color = Utility.ColorFrom(clan.mark0Color);
			
			ResourceClanMark back = ResourceManager.Get().GetClanMarkBackgroundByID(backgroundID);
			clanMarkBackground.spriteName = back.spriteName;
			clanMarkBackground.color = Utility.ColorFrom(clan.mark1Color);
			
		}
		else
		{
			leftPanel.SetActive(false);
			topBar.Init(string.Format("{0} {1}", LocalizerUtility.Localized("Clan"), LocalizerUtility.Localized("None")));
			
			Utility.SetActive(clanRankLabel, false);
			noticeGroup.SetActive(false);
			clanMark.spriteName = string.Empty;
			clanMarkBackground.spriteName = string.Empty;
			
			changeClanNameLabel.text = LocalizerUtility.Localized("ChangeClanName");
		}
		
		// These run after both branches and set visibility again from hasClan, so noticeGroup ends
		// in the same state either way.
		beforeJoinPanel.SetActive(!my.hasClan);
		noticeGroup.SetActive(my.hasClan);
		Utility.SetActive(clanLevelInfoButton, my.hasClan);
		Utility.SetActive(clanMemberScrollView, my.hasClan);
		underMineralGroup.SetActive(my.hasClan);
		tabMenu.SetActive(my.hasClan);
		
		// List
		if(clan!=null && clan.players!=null)
		{
			// The scroll view is given the member count and a callback that fills whichever cell
			// it asks for by index, reading the clan captured here.
			clanMemberScrollView.Init(clan.players.Count, (item, index) => 
			{
				sylefen.TPlayer tp = clan.players[index];

				GameObject go = item.Target;
				ClanMemberCell cell = go.GetComponent<ClanMemberCell>();
				cell.init(this, clanMemberScrollView, tp);
				NGUITools.SetActive(go, true);

				UILabel rank = cell.rank;
				UILabel nameBox = cell.name;
				UILabel levelBox = cell.level;
				UISprite medal = cell.medal;
				UILabel recentBox = cell.recent;
				UILabel mineralBox = cell.mineral;
				UILabel ladderBox = cell.ladder;
				UILabel clanLadderScoreLabel = cell.clanLadderScoreLabel;
				
				// Titles are tested in a fixed order, and the first match wins: master,
				// sub-master, ace, champion, nobless, veteran, then plain member.
				if(clan.ownerID == tp.id)
				{
					rank.text = LocalizerUtility.Localized("ClanMaster");
				}
				else if (Utility.IsSubOwner(tp.id, clan))
				{
					rank.text = LocalizerUtility.Localized("ClanSubMaster");
				}
				else if (clan.aceID == tp.id)
				{
					rank.text = LocalizerUtility.Localized("ClanAce");
				}
				else if (clan.championID == tp.id)
				{
					rank.text = LocalizerUtility.Localized("ClanChampion");
				}
				else if (clan.noblessID == tp.id)
				{
					rank.text = LocalizerUtility.Localized("ClanNobless");
				}
				else if (clan.veteranID == tp.id)
				{
					rank.text = LocalizerUtility.Localized("ClanVeteran");
				}
				else
				{
					rank.text = LocalizerUtility.Localized("ClanMember");
				}

				mineralBox.text = tp.clan.depositGameMoney.ToString();

				nameBox.text = Utility.NickColor(tp.@public.name, tp.@public.nameColor);
				levelBox.text = string.Format("Lv.{0}",  tp.@public.level);
				ladderBox.text = string.Format("[00ff00]({0} {1})[-]",LocalizerUtility.Localized("Ladder"), tp.@public.ladderScore);

				// The per-member ladder label and score box follow the personal ladder setting,
				// not the clan ladder one.
				if(!GameManager.Get ().PersonalLadderEnabled)
				{
					ladderBox.gameObject.SetActive(false);
					cell.scoreBox.SetActive(false);
				}else{
					ladderBox.gameObject.SetActive(true);
					cell.scoreBox.SetActive(true);
				}

				medal.atlas = DataManager.get().medalAtlas;
				// The medal sprite is the member level clamped to 1..100: level 0 shows "1" and
				// level 150 shows "100".
				medal.spriteName = Mathf.Min(100, Mathf.Max(1, tp.@public.level)).ToString();					
				medal.MarkAsChanged();

				clanLadderScoreLabel.text = tp.clan.depositScore.ToString();
				
				
				// lastConnectedAt is read as milliseconds since 1970-01-01 UTC and moved to local
				// time before the elapsed time since then is formatted.
				System.DateTime startTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
				System.DateTime lastTime = startTime.AddMilliseconds(tp.@public.lastConnectedAt).ToLocalTime();
				recentBox.text = Utility.ToPrettyFormat(System.DateTime.Now - lastTime);

				return;
			});
			
			// After Init, the current position is refreshed so cells already on screen show the
			// new data.
			clanMemberScrollView.UpdateCurrentPosition();
		}

	}
	
	/// <summary>
	/// Shows only the tab at idx and marks its button as pressed; buttonTabs must have at least as
	/// many entries as tabs.
	/// </summary>
	private void ShowTab(int idx)
	{
		for (int i = 0; i < tabs.Length; i++)
		{
			NGUITools.SetActive(tabs[i].gameObject, i == idx);
			buttonTabs[i].spriteName = i == idx ? "list_tap_a_p" : "list_tap_a_n";
		}
	}

	public void OnClickClanBoard()
	{
		// If the localized lookup returns the key text itself, an alert is shown instead of
		// opening a link.
		if(LocalizerUtility.Localized("ClanBoardURL").Equals("ClanBoardURL"))
		{
			GameManager.Get().showAlert(LocalizerUtility.Localized("Ing"), Panel_Alert.ButtonType.OKAY);
		}
		else
		{
			Application.OpenURL (LocalizerUtility.Localized ("ClanBoardURL"));
		}
	}

	public void OnClickClanLevelInfo()
	{
		clanLevelInfoPanel.SetActive(true);
	}

	public void OnClickClanLevelInfoClose()
	{
		clanLevelInfoPanel.SetActive (false);
	}
	
	public void OnClickClanClassInfo()
	{
		Panel_Alert alert = GameManager.Get().showAlert(GameManager.Get().ClanLadderEnabled? LocalizerUtility.Localized("ClanClassInfo"):LocalizerUtility.Localized("ClanClassInfoNoLadder"), Panel_Alert.ButtonType.OKAY);
		
		// The class info message is left-aligned, and its text depends on whether the clan ladder
		// is enabled.
		alert.messageLabel.alignment = NGUIText.Alignment.Left;
	}

}

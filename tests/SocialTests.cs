/*
 * Drives the game's friend, clan, room and challenge screens through their click handlers while
 * TestClient connections act as the other players, then checks the alerts the UI shows and the
 * server's state. Each test logs the game's player into the lobby with GameWorld.LoginToLobby,
 * opens a scene and waits with Engine.RunUntil for it to finish loading before clicking. The
 * dialogs are handled by Answer, which confirms the open alert and can type into an input alert
 * first, and by AlertShown, which waits for a given message and closes it. Direct writes to
 * Program.State are made under lock (Program.State), the lock that Player and TestClient.Login
 * also take.
 */
using System.Linq;
using sylefen;
using UnityEngine;
using Xunit;

// Friends, clans, emblems and challenges: the game's player from the live lobby and a second player
// (TestClient) on the same server stand-in.
public class SocialTests
{
    [Fact]
    public void FriendRequestIsSeenAcceptedCommentedRecommendedAndRemoved()
    {
        // Kenta is logged in before the lobby player exists, so the request sent by ID below
        // reaches an online player whose incoming list can be read from the packets he receives.
        using (TestClient kenta = TestClient.Login("social-friend2", "pw", "SocialKenta"))
        {
            // Player makes the account if it is new and returns its data, so refuseAddFriend is
            // set before any request and the second by-name request is refused with SocialShy's
            // own alert.
            Player("social-friend3", "SocialShy").refuseAddFriend = true;
            GameWorld.LoginToLobby("social-friend1", "SocialHiro");
            Scene_Lobby.Get().OnClickFriend();
            // Clicking before isLoading turns false would act on a scene whose lists are still
            // empty.
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<Scene_Friend>() != null && !Object.FindObjectOfType<Scene_Friend>().isLoading(), 300));
            Scene_Friend scene = Object.FindObjectOfType<Scene_Friend>();

            scene.OnClickAddByName();
            // Answer types the name into the input alert that OnClickAddByName opened and confirms
            // it. No account has that name, so the server answers with the "no player" alert.
            Answer("Nobody");
            Assert.True(AlertShown("There is no player Nobody."));
            scene.OnClickAddByName();
            Answer("SocialShy");
            Assert.True(AlertShown("SocialShy does not accept friend requests."));
            scene.OnClickAddById();
            Answer("social-friend2");
            Assert.True(AlertShown("You asked SocialKenta to be your friend."));

            // WaitFor skips GET_FRIENDS_RESULT packets whose incoming list does not hold exactly
            // one player, leaving them queued, and takes the first that does.
            GetFriendsResult kentaList = kenta.WaitFor<GetFriendsResult>(Packet.Type.GET_FRIENDS_RESULT, r => r.incomingPlayers.Count == 1);
            Assert.Equal("SocialHiro", kentaList.incomingPlayers[0].@public.name);
            // The comment is set before accepting, so the friend cell that appears after the
            // accept already carries it.
            kenta.Send(Packet.Type.SET_FRIEND_COMMENT, new SetFriendComment { text = "Hi from Kenta" });
            kenta.Send(Packet.Type.ADD_FRIEND, new AddFriend { playerID = kentaList.incomingPlayers[0].id });
            Assert.Equal("SocialHiro is now your friend.", kenta.WaitFor<AddFriendResult>(Packet.Type.ADD_FRIEND_RESULT).message);
            // A cell showing Kenta's comment proves the game's friend list reloaded after Kenta
            // accepted.
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<FriendMemberCell>().Any(c => c.comment.text == "Hi from Kenta"), 300));
            Object.FindObjectsOfType<FriendMemberCell>().First().OnInfo();
            Assert.Equal("SocialKenta", scene.friendInfo.myName.text);
            // Kenta logged in during this test, so his last login is shown in the shortest bucket.
            Assert.Equal("1min ago", scene.friendInfo.myRecentLogin.text);        // logged in just now

            scene.friendOneMadiInput.value = "Hiro here";
            scene.OnClickSaveComment();
            Assert.True(AlertShown(LocalizerUtility.Localized("OneMadiSaved")));
            // The recommendation goes by user ID; the scene then shows the matching player name in
            // recommendedFriend.
            scene.friendRecommendInput.value = "social-friend2";
            scene.onRecommendFriend();
            Assert.True(AlertShown(LocalizerUtility.Localized("RecommendFriendComplete")));
            Assert.True(Engine.RunUntil(() => scene.recommendedFriend == "SocialKenta", 300));

            scene.OnClickDeleteFriend();
            // Answer(null) confirms a yes/no question that has no text field.
            Answer(null);
            Assert.True(AlertShown(LocalizerUtility.Localized("RemoveFriendComplete")));
            Assert.True(Engine.RunUntil(() => GameManager.Get().myPlayer.tfriends.Count == 0, 300));
            // The removal is checked from both sides: the game's tfriends list is empty, and Kenta
            // gets a friend list with no players.
            Assert.Empty(kenta.WaitFor<GetFriendsResult>(Packet.Type.GET_FRIENDS_RESULT, r => r.players.Count == 0).players);
        }
    }

    [Fact]
    public void FriendIsFollowedIntoTheirRoomAndInvitedBackToIt()
    {
        using (TestClient ryo = TestClient.Login("social-follow2", "pw", "SocialRyo"))
        using (TestClient aoi = TestClient.Login("social-follow3", "pw", "SocialAoi"))
        {
            // Aoi's account is already logged in, so the flag is set on his entry in the server's
            // players table, keyed by the ID from his login result.
            lock (Program.State)
            {
                Program.State.players[aoi.playerID].refuseInviteRoom = true;
            }
            GameWorld.LoginToLobby("social-follow1", "SocialMika");
            foreach (TestClient friend in new[] { ryo, aoi })
            {
                // Both players send requests by name before the friend scene opens, so the request
                // list starts with two cells.
                friend.Send(Packet.Type.ADD_FRIEND, new AddFriend { name = "SocialMika" });
                Assert.Equal(0, friend.WaitFor<AddFriendResult>(Packet.Type.ADD_FRIEND_RESULT).status);
            }
            // Ryo's room ID is kept to compare with the room the game's player ends up in after
            // following him.
            ryo.Send(Packet.Type.CREATE_ROOM, new CreateRoom { mode = 2, name = "Ryo's room", playerLimit = 8 });
            long roomID = ryo.WaitFor<CreateRoomResult>(Packet.Type.CREATE_ROOM_RESULT).roomID;

            Scene_Lobby.Get().OnClickFriend();
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<Scene_Friend>() != null && !Object.FindObjectOfType<Scene_Friend>().isLoading(), 300));
            Scene_Friend scene = Object.FindObjectOfType<Scene_Friend>();
            scene.OnFriendRequestListMenu();
            Object.FindObjectsOfType<FriendRequestCell>().First(c => c.name.text.Contains("SocialRyo")).OnAccept();
            Assert.True(AlertShown("SocialRyo is now your friend."));
            // Waiting until a single request cell is left keeps Single() on the next line from
            // failing on the accepted cell before it is removed.
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<FriendRequestCell>().Length == 1, 300));
            Object.FindObjectsOfType<FriendRequestCell>().Single().OnAccept();
            Assert.True(AlertShown("SocialAoi is now your friend."));
            scene.OnFriendListMenu();
            Object.FindObjectsOfType<FriendMemberCell>().First(c => c.name.text.Contains("SocialRyo")).OnInfo();
            scene.OnClickFollowFriend();
            // A longer limit than the others, since following loads the game scene and the room.
            Assert.True(Engine.RunUntil(() => Scene_Game.Get() != null && GameManager.Get().room != null, 3000), "the follow did not load the friend's room");
            Assert.Equal(roomID, Program.State.players[GameManager.Get().myPlayer.id].roomID);

            // Ryo leaves so that he can be invited back. His server roomID of -1 shows he is out.
            ryo.Send(Packet.Type.LEAVE_ROOM, new LeaveRoom());
            Assert.True(Engine.RunUntil(() => Program.State.players[ryo.playerID].roomID == -1, 300));
            // InviteFromTheRoom is true only when it finds the friend's cell and the click on its
            // button succeeds. Aoi's refusal then comes back as an alert.
            Assert.True(InviteFromTheRoom("SocialAoi"));
            Assert.True(AlertShown("SocialAoi does not accept room invitations."));
            Assert.True(InviteFromTheRoom("SocialRyo"));
            Assert.True(AlertShown("You invited SocialRyo."));
            // Ryo's invitation is the alert of type 3, and its param2 carries the room to join.
            Assert.Equal(roomID, ryo.WaitFor<Alert>(Packet.Type.ALERT, a => a.type == 3).param2);
        }
    }

    [Fact]
    public void ClanIsCreatedJoinedFundedManagedAndDisbanded()
    {
        // Level and money are set before login so the game's player loads with them. The 30000
        // starts the balance that the donation and the purchases below reduce.
        ServerState.PlayerData kaito = Player("social-clan1", "SocialKaito");
        lock (Program.State)
        {
            kaito.level = 3;
            kaito.gameMoney = 30000;
        }
        GameWorld.LoginToLobby("social-clan1", "SocialKaito");
        using (TestClient sora = TestClient.Login("social-clan2", "pw", "SocialSora"))
        using (TestClient rival = TestClient.Login("social-clan3", "pw", "SocialRival"))
        {
            // A rival clan with 500 minerals donated: ranked above a new clan, below one with more.
            rival.Send(Packet.Type.CREATE_CLAN, new CreateClan { name = "Social Rivals" });
            // A status of 0 is a success throughout these tests.
            Assert.Equal(0, rival.WaitFor<CreateClanResult>(Packet.Type.CREATE_CLAN_RESULT).status);
            rival.Send(Packet.Type.DEPOSIT_CLAN_GAME_MONEY, new DepositClanGameMoney { amount = 500 });
            Assert.Equal(0, rival.WaitFor<DepositClanGameMoneyResult>(Packet.Type.DEPOSIT_CLAN_GAME_MONEY_RESULT).status);
            MyPlayer me = GameManager.Get().myPlayer;
            Scene_Clan scene = OpenClan();
            scene.OnCreateClan();
            // Creating a clan takes three dialogs: a question, the name input, then a last
            // confirmation.
            Answer(null);
            Answer("Social Foxes");
            Answer(null);
            Assert.True(AlertShown("The clan Social Foxes was created."));
            Assert.True(Engine.RunUntil(() => me.isClanMaster, 300));
            // The new clan has donated nothing, so the rival's 500 puts it first and this clan
            // second.
            Assert.Equal("2", scene.clanRankLabel.text);

            scene.OnClickInviteMember();
            Answer("SocialSora");
            Assert.True(AlertShown("You invited SocialSora to the clan."));
            Alert invite = sora.WaitFor<Alert>(Packet.Type.ALERT, a => a.type == 1);
            sora.Send(Packet.Type.ACCEPT_CLAN_INVITE, new AcceptClanInvite { clanID = invite.param1 });
            Assert.Equal(0, sora.WaitFor<AcceptClanInviteResult>(Packet.Type.ACCEPT_CLAN_INVITE_RESULT).status);

            scene.OnClickDonate();
            Answer("21000");
            Assert.True(AlertShown("You donated 21000 minerals to the clan."));
            // The donation raises the clan to level 7. The count of 2 shows that Sora's accept has
            // reached the game.
            Assert.True(Engine.RunUntil(() => me.tclan.level == 7 && me.tclan.players.Count == 2, 300));
            // 30000 - 21000 leaves 9000.
            Assert.Equal(9000, me.tplayer.@private.gameMoney);
            // After donating 21000 this clan ranks first, and the rival sees its own clan drop to
            // 2.
            Assert.Equal("1", scene.clanRankLabel.text);
            rival.Send(Packet.Type.GET_CLAN, new GetClan());
            Assert.Equal(2, rival.WaitFor<GetClanResult>(Packet.Type.GET_CLAN_RESULT).clan.rank);

            scene.OnClickSetMemberAsSemiAdmin();
            // OnClickSetMemberAsSemiAdmin opens the member panel, and ClickClanMember picks Sora
            // there and confirms.
            ClickClanMember("SocialSora");
            Assert.True(AlertShown("SocialSora is a clan admin now."));
            scene.OnClanManagement();
            scene.OnClickClanNameChange();
            Answer("Social Wolves");
            Answer(null);
            Assert.True(AlertShown("The clan is called Social Wolves now."));
            Assert.True(Engine.RunUntil(() => !scene.isLoading(), 300));     // its reload would take back a mark picked meanwhile
            scene.OnClickSetClanMark();
            // Slot 0 gets mark 1, which is checked below as mark0ID == 1.
            scene.OnClickClanMarkChange(0, 1);
            scene.OnClickSaveClanMark();
            Answer(null);
            Assert.True(AlertShown("The clan mark was changed."));
            Assert.True(Engine.RunUntil(() => me.tclan.name == "Social Wolves" && me.tclan.mark0ID == 1, 300));
            scene.OnClickIncreaseMembers();
            Answer(null);
            Assert.True(AlertShown(LocalizerUtility.Localized("AlertBuyItem")));
            Assert.True(Engine.RunUntil(() => me.tclan.maxPlayers == 15, 300));
            // The expected balance takes 100 and 500 off the 9000 left after the donation, for the
            // paid steps since then.
            Assert.Equal(9000 - 100 - 500, me.tplayer.@private.gameMoney);

            // Making Sora full admin hands her the master role. She hands it back with permission
            // 2, so Kaito is master again for the ban and the disband.
            scene.OnClickSetMemberAsAdmin();
            ClickClanMember("SocialSora");
            Assert.True(AlertShown("SocialSora is the clan master now."));
            sora.Send(Packet.Type.ChangeClanMaster, new SetClanMemberAs { userName = "SocialKaito", permission = 2 });
            Assert.Equal(0, sora.WaitFor<ChangeClanMasterResult>(Packet.Type.CHANGE_CLAN_MASTER_RESULT).status);
            Assert.True(Engine.RunUntil(() => !scene.isLoading(), 300));     // its reload would take back the comment typed
            scene.clanCommentInput.value = "Meet at nine";
            scene.OnClickSetComment();
            Assert.True(AlertShown(LocalizerUtility.Localized("ClanCommentComplete")));
            Assert.True(Engine.RunUntil(() => me.isClanMaster && scene.clanNotice.text.Contains("Meet at nine"), 300));

            // ShowInfo puts Sora into the info panel, and OnClickBanPlayerFromInfo acts on that
            // player.
            scene.friendInfo.ShowInfo(me.tclan.players.Single(p => p.@public.name == "SocialSora"));
            scene.OnClickBanPlayerFromInfo();
            Answer(null);
            Assert.True(AlertShown("SocialSora was banned from the clan."));
            scene.OnClickDestroyClan();
            Answer(null);
            Assert.True(AlertShown("The clan Social Wolves was disbanded."));
            Assert.True(Engine.RunUntil(() => !me.hasClan, 300));
        }
    }

    [Fact]
    public void PlainClanMemberIsRefusedWhatOnlyTheMasterOrAdminsMayDo()
    {
        // Nao's level is raised before login, like the clan creator's in the test above.
        Player("social-member1", "SocialNao").level = 3;
        GameWorld.LoginToLobby("social-member1", "SocialNao");
        using (TestClient rin = TestClient.Login("social-member2", "pw", "SocialRin"))
        {
            rin.Send(Packet.Type.CREATE_CLAN, new CreateClan { name = "Social Cats" });
            Assert.Equal(0, rin.WaitFor<CreateClanResult>(Packet.Type.CREATE_CLAN_RESULT).status);
            // The server's invitation reaches the game as a Panel_Alert. Answer(null) confirms it,
            // which joins the clan.
            rin.Send(Packet.Type.INVITE_CLAN, new InviteClan { userName = "SocialNao" });
            Assert.Equal(0, rin.WaitFor<InviteClanResult>(Packet.Type.INVITE_CLAN_RESULT).status);
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Panel_Alert>().Any(a => a.enabled && a.messageLabel.text == "SocialRin invites you to the clan Social Cats."), 300));
            Answer(null);
            Assert.True(Engine.RunUntil(() => Scene_Lobby.Get().clanPlace.activeSelf && Scene_Lobby.Get().clanLabel.text == "Social Cats", 300), "the lobby shows no clan");
            Scene_Clan scene = OpenClan();
            Assert.True(Engine.RunUntil(() => GameManager.Get().myPlayer.hasClan, 300));

            // The first two refusals use localized texts. The invite and comment attempts get a
            // fixed English message instead.
            scene.OnClanManagement();
            Assert.True(AlertShown(LocalizerUtility.Localized("AlertOnlyClanAdmin")));
            scene.OnClickDestroyClan();
            Assert.True(AlertShown(LocalizerUtility.Localized("AlertOnlyClanMaster")));
            scene.OnClickInviteMember();
            Answer("SocialRin");
            Assert.True(AlertShown("Only the clan master and admins can do this."));
            scene.clanCommentInput.value = "Mine now";
            scene.OnClickSetComment();
            Assert.True(AlertShown("Only the clan master and admins can do this."));

            // Leaving is still allowed to a plain member, and it clears hasClan.
            scene.OnClickLeaveClan();
            Answer(null);
            Assert.True(AlertShown("You left the clan Social Cats."));
            Assert.True(Engine.RunUntil(() => !GameManager.Get().myPlayer.hasClan, 300));
        }
    }

    [Fact]
    public void ChallengeIsEarnedByPlayingAndItsEmblemWornShowsOnThePlayerPanel()
    {
        MyPlayer me;
        // MakeRoom puts both accounts in one room. The Oni is the other side, and oni.game is its
        // connection.
        using (RoundTests.Oni oni = RoundTests.MakeRoom("social-emblem1", "SocialYui", "social-emblem2", "SocialKen"))
        {
            me = GameManager.Get().myPlayer;
            // Before any round, the player holds emblem data 2 with createdAt -1 and condValue 10,
            // and no valid emblem 1.
            Assert.Contains(me.tplayer.@private.emblems, e => e.dataID == 2 && e.createdAt == -1 && e.condValue == 10);
            Assert.False(me.hasValidEmblem(1));

            // The first round played (the oni catches the game's player): the challenge "Beginner" is earned.
            RoundTests.StartRound(oni);
            // A SKILL_ATTACKED with skill 200 on the game's player ends the round, which is what
            // earns the first challenge.
            oni.game.Send(Packet.Type.SKILL_ATTACKED, new SkillAttacked { skillID = 200, unitIDs = { me.id } });
            Assert.True(Engine.RunUntil(() => me.hasValidEmblem(1), 600), "the first round earned no emblem");
            // The other player is told of the new emblem too, through GET_EMBLEM_ALERT.
            Assert.Contains(1, oni.game.WaitFor<GetEmblemAlert>(Packet.Type.GET_EMBLEM_ALERT).emblemIDs);
            // The result screen comes only once the room is shut down, so leaving earlier would
            // skip it.
            Assert.True(Engine.RunUntil(() => GameManager.Get().room.state == Room.State.shutdown, 600), "no result");
            Scene_Game.Get().OnClickLeaveRoom();
            Assert.True(Engine.RunUntil(() => Scene_Lobby.Get() != null, 3000), "the lobby did not load");
        }
        // The room's connection has been disposed here; the rest uses the lobby only.
        Scene_Lobby lobby = Scene_Lobby.Get();
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Panel_GetEmblemAnimation>().Any(p => p.emblemName.text == "Beginner"), 300));

        lobby.OnClickChallenge();
        // The challenge cell whose emblem is 1 is the one earned above.
        Object.FindObjectsOfType<ChallengeCell>().First(c => c.emblem != null && c.emblem.id == 1).OnClick();
        lobby.challengePanel.OnClickEquip();
        Assert.True(AlertShown("You are wearing the emblem now."));
        // Wearing emblem 1 sets the player panel's sprite to its name built from the ID, and
        // taking it off empties it.
        Assert.Equal("emblem_1", lobby.playerPanel.myCurrentEmblem.spriteName);
        lobby.challengePanel.OnClickUnequip();
        Assert.True(AlertShown("You took the emblem off."));
        Assert.Equal(string.Empty, lobby.playerPanel.myCurrentEmblem.spriteName);
    }

    /// <summary>
    /// Returns the clan scene only once it is active and done loading, so callers can click
    /// straight away.
    /// </summary>
    private static Scene_Clan OpenClan()
    {
        Scene_Lobby.Get().OnClickClan();
        Assert.True(Engine.RunUntil(() => Scene_Clan.Get() != null && Scene_Clan.Get().gameObject.activeInHierarchy && !Scene_Clan.Get().isLoading(), 300), "the clan scene did not load");
        return Scene_Clan.Get();
    }

    // Picks a member in the clan's member list (Panel_FriendsClans) and says yes.
    private static void ClickClanMember(string name)
    {
        // One frame lets the member panel open before Single() requires exactly one of them.
        Engine.RunFrames(1);
        Panel_FriendsClans panel = Object.FindObjectsOfType<Panel_FriendsClans>().Single();
        // Member entries in the grid are found by their object name, which is the player's name.
        UICamera.Click(panel.grid.transform.Find(name).gameObject);
        Answer(null);
    }

    // An account made on the server stand-in (when new): its player.
    private static ServerState.PlayerData Player(string userID, string name)
    {
        // The server is started first, so its state exists before it is searched.
        GameWorld.StartServer();
        lock (Program.State)
        {
            // An existing account is reused, so calling twice with one ID yields the same player.
            // The name only applies when the account is created.
            ServerState.Account account = Program.State.FindAccount(0, userID)
                ?? Program.State.CreateAccount(0, userID, "pw-" + userID, name, userID + "@example.com", "device");
            return account.player;
        }
    }

    // The room's friend invite (Scene_Game.OnClickFriendInvite): a click on that friend's invite button.
    private static bool InviteFromTheRoom(string name)
    {
        // The invite list opens on the click, and one frame is run so its cells exist before the
        // search.
        Scene_Game.Get().OnClickFriendInvite();
        Engine.RunFrames(1);
        FriendInviteCell cell = Object.FindObjectsOfType<FriendInviteCell>().FirstOrDefault(c => c.name.text == name);
        // A missing cell or a click that UICamera refuses reports false without inviting anyone.
        if (cell == null || !UICamera.Click(cell.button.gameObject))
        {
            return false;
        }
        cell.onInvite();
        return true;
    }

    // Answers the question on top (an input alert takes the text) with yes.
    private static void Answer(string text)
    {
        // One frame lets a just-opened alert appear. Only enabled, non-loading alerts count, and
        // the last one FindObjectsOfType returns is taken.
        Engine.RunFrames(1);
        Panel_Alert alert = Object.FindObjectsOfType<Panel_Alert>().Last(a => a.enabled && !a.IsLoading);
        // Passing text to an alert that is not a Panel_Input_Alert makes the cast throw.
        if (text != null)
        {
            ((Panel_Input_Alert)alert).text = text;
        }
        alert.onOK();
        // One more frame lets the confirm handler's effects start before the caller checks them.
        Engine.RunFrames(1);
    }

    // Whether an alert with that message comes up (it is closed then).
    private static bool AlertShown(string message)
    {
        Panel_Alert shown = null;
        // The lambda stores the match in shown, so the alert found within the limit can be closed
        // without a second search.
        bool found = Engine.RunUntil(() => (shown = Object.FindObjectsOfType<Panel_Alert>().FirstOrDefault(a => a.enabled && a.messageLabel.text == message)) != null, 300);
        if (found)
        {
            // Closing the matched alert keeps a later AlertShown with the same text from matching
            // this one again.
            shown.onClickConfirm();
            Engine.RunFrames(1);
        }
        return found;
    }
}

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
        using (TestClient kenta = TestClient.Login("social-friend2", "pw", "SocialKenta"))
        {
            lock (Program.State)
            {
                if (Program.State.FindAccount(0, "social-friend3") == null)
                {
                    Program.State.CreateAccount(0, "social-friend3", "pw", "SocialShy", "s@example.com", "device").player.refuseAddFriend = true;
                }
            }
            GameWorld.LoginToLobby("social-friend1", "SocialHiro");
            Scene_Lobby.Get().OnClickFriend();
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<Scene_Friend>() != null && !Object.FindObjectOfType<Scene_Friend>().isLoading(), 300));
            Scene_Friend scene = Object.FindObjectOfType<Scene_Friend>();

            scene.OnClickAddByName();
            Answer("Nobody");
            Assert.True(AlertShown("There is no player Nobody."));
            scene.OnClickAddByName();
            Answer("SocialShy");
            Assert.True(AlertShown("SocialShy does not accept friend requests."));
            scene.OnClickAddById();
            Answer("social-friend2");
            Assert.True(AlertShown("You asked SocialKenta to be your friend."));

            GetFriendsResult kentaList = kenta.WaitFor<GetFriendsResult>(Packet.Type.GET_FRIENDS_RESULT, r => r.incomingPlayers.Count == 1);
            Assert.Equal("SocialHiro", kentaList.incomingPlayers[0].@public.name);
            kenta.Send(Packet.Type.SET_FRIEND_COMMENT, new SetFriendComment { text = "Hi from Kenta" });
            kenta.Send(Packet.Type.ADD_FRIEND, new AddFriend { playerID = kentaList.incomingPlayers[0].id });
            Assert.Equal("SocialHiro is now your friend.", kenta.WaitFor<AddFriendResult>(Packet.Type.ADD_FRIEND_RESULT).message);
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<FriendMemberCell>().Any(c => c.comment.text == "Hi from Kenta"), 300));
            Object.FindObjectsOfType<FriendMemberCell>().First().OnInfo();
            Assert.Equal("SocialKenta", scene.friendInfo.myName.text);

            scene.friendOneMadiInput.value = "Hiro here";
            scene.OnClickSaveComment();
            Assert.True(AlertShown(LocalizerUtility.Localized("OneMadiSaved")));
            scene.friendRecommendInput.value = "social-friend2";
            scene.onRecommendFriend();
            Assert.True(AlertShown(LocalizerUtility.Localized("RecommendFriendComplete")));
            Assert.True(Engine.RunUntil(() => scene.recommendedFriend == "SocialKenta", 300));

            scene.OnClickDeleteFriend();
            Answer(null);
            Assert.True(AlertShown(LocalizerUtility.Localized("RemoveFriendComplete")));
            Assert.True(Engine.RunUntil(() => GameManager.Get().myPlayer.tfriends.Count == 0, 300));
            Assert.Empty(kenta.WaitFor<GetFriendsResult>(Packet.Type.GET_FRIENDS_RESULT, r => r.players.Count == 0).players);
        }
    }

    // Answers the question on top (an input alert takes the text) with yes.
    private static void Answer(string text)
    {
        Engine.RunFrames(1);
        Panel_Alert alert = Object.FindObjectsOfType<Panel_Alert>().Last(a => a.enabled && !a.IsLoading);
        if (text != null)
        {
            ((Panel_Input_Alert)alert).text = text;
        }
        alert.onOK();
        Engine.RunFrames(1);
    }

    // Whether an alert with that message comes up (it is closed then).
    private static bool AlertShown(string message)
    {
        Panel_Alert shown = null;
        bool found = Engine.RunUntil(() => (shown = Object.FindObjectsOfType<Panel_Alert>().FirstOrDefault(a => a.enabled && a.messageLabel.text == message)) != null, 300);
        if (found)
        {
            shown.onClickConfirm();
            Engine.RunFrames(1);
        }
        return found;
    }
}

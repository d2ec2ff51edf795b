using System.Reflection;
using sylefen;
using UnityEngine;
using Xunit;

// The plain-round modes whose rule differs from the plain round's (ModeRules in the server's round).
public partial class ModeTests
{
    // 34 CA_BOMBERMAN: the oni's hit is a bomb (custom event 20 puts its indicator on the human, who is stunned); the
    // next hit on the stunned human catches it.
    [Fact]
    public void BombermanTheOnisHitIsABombAndTheStunnedHumanIsCaught()
    {
        using (Second oni = MakeRoom("plain-bomber", "Bomber", (int)Constants.ModeID.CA_BOMBERMAN, "plain-bomber2", "Blast"))
        {
            Scene_Game game = StartRound(oni);
            Room room = GameManager.Get().room;
            Assert.IsType<Mode34Manager_CA_BOMBERMAN>(room.modeManager);
            Assert.Equal("BGM_TREASURE", room.modeManager.GetModeMusic(false));
            oni.game.Send(Packet.Type.SKILL_ATTACKED, new SkillAttacked { skillID = 200, unitIDs = { game.player.id } });
            Assert.Equal(new[] { (int)game.player.id }, oni.game.WaitFor<FireCustomEvent>(Packet.Type.FIRE_CUSTOM_EVENT, e => e.type == 20).@params);
            FieldInfo readyToBomb = typeof(MovableUnit).GetField("_isReadyToBomb", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.True(Engine.RunUntil(() => (bool)readyToBomb.GetValue(game.player) && game.player.Contains(UnitState.CA_STUN, true), 300), "no bomb");
            Assert.True(room.modeManager.IsTouchable(game.GetUnitByID(oni.playerID), game.player));
            Assert.Equal(Room.State.Game, room.state);
            oni.game.Send(Packet.Type.SKILL_ATTACKED, new SkillAttacked { skillID = 200, unitIDs = { game.player.id } });
            Assert.True(Engine.RunUntil(() => Field<Popup_GameResult>(game, "popupGameResult") != null, 600), "no result");
            Leave();
        }
    }
}

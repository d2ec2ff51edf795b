using System;
using System.Collections.Generic;
using System.Linq;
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
            // The first hit does not catch the human. It only brings custom event 20 carrying the
            // human's ID.
            oni.game.Send(Packet.Type.SKILL_ATTACKED, new SkillAttacked { skillID = 200, unitIDs = { game.player.id } });
            Assert.Equal(new[] { (int)game.player.id }, oni.game.WaitFor<FireCustomEvent>(Packet.Type.FIRE_CUSTOM_EVENT, e => e.type == 20).@params);
            FieldInfo readyToBomb = typeof(MovableUnit).GetField("_isReadyToBomb", BindingFlags.Instance | BindingFlags.NonPublic);
            // _isReadyToBomb is private and is read by reflection. The bomb needs both that flag
            // and the CA_STUN state.
            Assert.True(Engine.RunUntil(() => (bool)readyToBomb.GetValue(game.player) && game.player.Contains(UnitState.CA_STUN, true), 300), "no bomb");
            // The stunned human is still touchable and the round goes on, so the next hit counts.
            Assert.True(room.modeManager.IsTouchable(game.GetUnitByID(oni.playerID), game.player));
            Assert.Equal(Room.State.Game, room.state);
            oni.game.Send(Packet.Type.SKILL_ATTACKED, new SkillAttacked { skillID = 200, unitIDs = { game.player.id } });
            Assert.True(Engine.RunUntil(() => Field<Popup_GameResult>(game, "popupGameResult") != null, 600), "no result");
            Leave();
        }
    }

    // 19 ICE: the oni's touch freezes the human (state ICE: an ally may touch it, Mode19Manager_ICE.IsTouchable) and the
    // game's player, walking into the frozen ally, thaws it; every human frozen ends the round.
    [Fact]
    public void IceTheOnisTouchFreezesAndAnAllysTouchThaws()
    {
        using (Second ally = MakeRoom("plain-ice", "Skater", (int)Constants.ModeID.ICE, "plain-ice2", "Skier"))
        using (Second oni = Third("plain-ice3", "Frost"))
        {
            Scene_Game game = StartRound(ally, oni);
            Room room = game.room;
            MovableUnit friend = game.GetUnitByID(ally.playerID);
            oni.game.Send(Packet.Type.SKILL_ATTACKED, new SkillAttacked { skillID = 200, unitIDs = { ally.playerID } });
            Assert.True(Engine.RunUntil(() => friend.Contains(UnitState.ICE) && room.modeManager.IsTouchable(game.player, friend), 300), "not frozen");
            Assert.Equal(Constants.EnemyTag.HUMAN, friend.unitInfo.enemyTag);
            // Walking right reaches the ally only because it stands on the same row, to the right.
            Assert.True(friend.gamePosition.y == game.player.gamePosition.y && friend.gamePosition.x > game.player.gamePosition.x);   // START2 right of START1
            // The walk ends as soon as the ally is thawed and no longer touchable by this player.
            GameWorld.Walk(Vector2.right, () => !friend.Contains(UnitState.ICE) && !room.modeManager.IsTouchable(game.player, friend));
            Assert.Equal(Room.State.Game, room.state);
            // Freezing both humans in one hit leaves no human free, which ends the round.
            oni.game.Send(Packet.Type.SKILL_ATTACKED, new SkillAttacked { skillID = 200, unitIDs = { game.player.id, ally.playerID } });
            Assert.True(Engine.RunUntil(() => Field<Popup_GameResult>(game, "popupGameResult") != null, 600), "no result");
            // Every player except the oni ends dead with the HUMAN role.
            Assert.All(room.troom.players.Where(p => p.id != oni.playerID), p => Assert.Equal((true, Constants.EnemyTag.HUMAN), (p.game.dead, p.game.role)));
            Leave();
        }
    }

    // 38 FIND_PET (a party tent pitched in the plaza): the seeker is the pets' master (enemy tag 0, Mode38Manager_FIND_PET),
    // the others are its pets (tag 1, moving left and right only); the master's hit catches a pet.
    [Fact]
    public void FindPetTheSeekerIsThePetsMasterAndCatchesThePet()
    {
        Scene_Game game = GameWorld.EnterPlaza("plain-pet", "Pet");
        PlazaTests.EnterTentArea(game);
        Field<Panel_PlazaUI>(game, "_plazaUIPanel").OnClickTent();
        Panel_PartyTentMaking tent = Field<Panel_PartyTentMaking>(game, "_partyTentPanel");
        Assert.True(tent.SetCreateMode(Field<List<int>>(tent, "_partyModes").IndexOf((int)Constants.ModeID.FIND_PET)));
        tent.OnClickCreate();
        Assert.True(Engine.RunUntil(() => game.room.mode == (int)Constants.ModeID.FIND_PET && game.room.troom.isSubRoom, 300), "no tent");
        // The second player joins the tent's room, which is found by its owner's player ID.
        using (Second master = new Second("plain-pet2", "Master", ServerRoomID(GameManager.Get().myPlayer.id), true))
        {
            Assert.True(Engine.RunUntil(() => game.room.playerList.Count == 2, 300), "the master did not come in");
            game.OnClickStartGame();
            // The round starts only after the second player acknowledges the welcomed field.
            WelcomeField field = master.game.WaitFor<WelcomeField>(Packet.Type.WELCOME_FIELD, w => w.field.dataID < 100);
            master.game.Send(Packet.Type.WELCOME_FIELD_DONE, new WelcomeFieldDone { fieldID = field.field.id });
            // The player who joined becomes the master with tag 0, and the tent's owner becomes a
            // pet with tag 1.
            Assert.True(Engine.RunUntil(() => game.room.state == Room.State.Game && game.GetUnitByID(master.playerID)?.unitInfo.enemyTag == 0
                && game.player.unitInfo.enemyTag == 1, 600), "no master and pet");
            // A pet has exactly two moves, left and right.
            Assert.Equal(2, game.room.modeManager.GetAvailableMove().Length);
            master.game.Send(Packet.Type.SKILL_ATTACKED, new SkillAttacked { skillID = 200, unitIDs = { game.player.id } });
            Assert.True(Engine.RunUntil(() => Field<Popup_GameResult>(game, "popupGameResult") != null, 600), "no result");
            game.OnClickLeaveRoom();
            // Leaving a tent returns to the plaza's mode, not the lobby.
            Assert.True(Engine.RunUntil(() => game.room.mode == (int)Constants.ModeID.PLAZA, 600), "not back in the plaza");
        }
    }
}

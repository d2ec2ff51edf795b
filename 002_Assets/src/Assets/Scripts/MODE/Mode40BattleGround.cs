/*
 * Battle-ground mode: it gives the scene's two one-shot skills during play, turns off the circle
 * mask and uses a fixed music track.
 */
using UnityEngine;
using sylefen;

public class Mode40Manager_BATTLE_GROUND : ModeManagerBase
{
    public Mode40Manager_BATTLE_GROUND(Room room) : base(room) {
    }

    public override ResourceSkill[] GetSkills() {
        if (room.isStarted) {
            return new ResourceSkill[2] { scene.oneshotSkill[0], scene.oneshotSkill[1] };
        } else {
            // Before the start both skill slots are empty.
            return new ResourceSkill[2];
        }
    }

    /// <summary>
    /// Attacks fail only while the room is showing results.
    /// </summary>
    public override bool IsSkillAttackable(MovableUnit attacker, MovableUnit attacked) {
        if (room.state == (int)Constants.RoomState.RESULT) {
            return false;
        }
        return true;
    }

    public override void GetMaskInfo(ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask) {
		range = -1f;

		showQuad = false;
		enableMask = false;

	}

    public override string GetModeMusic(bool nearZombie)
    {
        return "BGM_BGMODE";
    }
}

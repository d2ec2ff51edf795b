/*
 * Gives soccer feedback from room state changes. It caches the last red and blue scores, so a
 * state 4 update can tell which side scored and replay that side's goal effect with a sound.
 * Effects are cleared before start, and both effects and cached scores are cleared in state 6. The
 * fog mask and quad are turned off entirely.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using sylefen;

public class Mode56Manager_SOCCER : ModeManagerBase {
	private int redScore;
	private int blueScore;

	public Mode56Manager_SOCCER(Room room) : base(room)
	{
		redScore = 0;
		blueScore = 0;
	}

	public override void GetMaskInfo (ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask)
	{
		showQuad = false;
		enableMask = false;
	}

	public override void HandleRoomStateChanged(TRoom p)
	{
		if (p.state == 3) {
			scene.RefreshSoccerPanel();
            AudioController.Play("SE_BGMODE_WHISTLE");
		} else if (p.state == 4) {
			// Only one side is handled per update, red first. For example, with 0-0 cached and a
			// new 1-1, only red is replayed now, and blue's change is caught on a later state 4.
			if (p.scores[0] != redScore) {
				redScore = p.scores[0];
				// Turning the effect off before on makes it re-enable even if it was still active.
				scene.redGoalEffect.SetActive(false);
				scene.redGoalEffect.SetActive(true);
				AudioController.Play("SE_BOOTH_SUCCESS");
			}
			else if (p.scores[1] != blueScore) {
				blueScore = p.scores[1];
				scene.blueGoalEffect.SetActive(false);
				scene.blueGoalEffect.SetActive(true);
				AudioController.Play("SE_BOOTH_SUCCESS");
			}
		} else if (p.state == Room.STATE_BEFORE_START) {
			scene.redGoalEffect.SetActive(false);
			scene.blueGoalEffect.SetActive(false);
		} else if (p.state == 6) {
			// Resetting the cache means the next nonzero score counts as a goal.
			redScore = 0;
			blueScore = 0;
			scene.redGoalEffect.SetActive(false);
			scene.blueGoalEffect.SetActive(false);
		}
	}
};

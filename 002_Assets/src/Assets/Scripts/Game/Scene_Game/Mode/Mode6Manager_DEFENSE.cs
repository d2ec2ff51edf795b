/*
 * Writes the health of five units to the record label every frame, one entry per unit tag 1000 to
 * 1004, labeled A to E and colored by health band. The fog mask range is set to -1.
 */
using System;

using UnityEngine;
using sylefen;

public class Mode6Manager_DEFENSE : ModeManagerBase {
	public Mode6Manager_DEFENSE(Room room) : base(room)
	{
	}

	public override void Update(float dt) {
		string text = string.Empty;
		for (int i = 0; i < 5; ++i) {
			MovableUnit unit = scene.GetUnitByTag(1000 + i);
			int hp = 0;
			if (unit != null)
				hp = (int)(unit.unitInfo.hp / (float)unit.unitInfo.maxHP * 100);
			text += string.Format("{0}{1} {2}%[-]", colorForSwitchHP(hp), (char)('A' + i), hp);
			if (i != 4)
				text += "  ";
		}

		scene.recordLabel.text = text;
	}

	private static string colorForSwitchHP(int hp)
	{
		// Bands are 20 points wide and checked from the top; anything under 20, negatives
		// included, gets the last color.
		if (hp >= 80) return "[00E01A]";
		else if (hp >= 60) return "[FFE400]";
		else if (hp >= 40) return "[FF8A00]";
		else if (hp >= 20) return "[E13C00]";
		else return "[D80000]";
	}

	public override void GetMaskInfo (ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask)
	{
		base.GetMaskInfo (ref range, ref maskType, ref showQuad, ref enableMask);
		range = -1.0f;
	}
};

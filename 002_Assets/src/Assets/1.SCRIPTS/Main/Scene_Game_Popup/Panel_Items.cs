/*
 * Mirrors the local player's timed, non-default buffs into a fixed row of Cell_Item slots every
 * frame. Slots are filled in buff order, and every slot left over is hidden.
 */
using System;
using sylefen;
using static Constants;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Panel_Items : MonoBehaviour
{
	public Cell_Item[] items;

	public void Update()
	{
		int num = 0;
		MyPlayerUnit myPlayerUnit = GameManager.Get().myPlayerUnit;
		if (myPlayerUnit == null)
		{
			return;
		}
		// These modes return before touching the slots, so the slots keep whatever state they had.
		if (Mode.IsDF2SkillMode(Scene_Game.Get().room.mode)) // 스킬 정보 UI가 아이템 UI와 위치가 동일함
		{
			return;
		}
		if (Mode.IsBoothMode (Scene_Game.Get ().room.mode)) {
			return;
		}
		if (Scene_Game.Get ().room.mode == (int)ModeCategory.Booth_Raid) { // 부스 레이드
			return;
		}
		for (int i = 0; i < myPlayerUnit.buffs.Count; i++)
		{
			BuffBase buffBase = myPlayerUnit.buffs[i];
			if (num >= this.items.Length)
			{
				break;
			}
			if (!buffBase.isDefaultBuff)
			{
				int num2 = (int)buffBase.time;
				if ((float)buffBase.time > 0f)
				{
					// Sprite, position and scale are reset only when a slot's buff ID changes;
					// otherwise only the countdown text updates.
					if (!buffBase.dataID.Equals((ObscuredInt)this.items[num].buffID))
					{
						this.items[num].buffID = (int)buffBase.dataID;
						this.items[num].gameObject.SetActive(true);
						this.items[num].sprite.spriteName = "item" + buffBase.dataID;
						this.items[num].sprite.MakePixelPerfect();
						this.items[num].transform.localPosition = new Vector3(380f, -178.67f, 0f);
						this.items[num].sprite.transform.localScale = Vector3.one * 0.5f;
					}
					// Shows the truncated time plus one, so 2.4 reads 3 and 0.5 reads 1.
					this.items[num].label.text = string.Empty + (num2 + 1);
					num++;
				}
			}
		}
		while (num < this.items.Length)
		{
			Utility.SetActive(this.items[num], false);
			// Setting buffID to -1 makes the next buff placed in this slot take the full setup
			// path above.
			this.items[num].buffID = -1;
			num++;
		}
	}
}

/// <summary>
/// Plaza mode manager. Every unit name is shown, the circle mask is off, and background particles
/// and music follow the current field and map. Music prefers a custom-event track when bgmSetted is
/// on and that ID is valid, and otherwise picks a track by map theme or map ID. Skill 850 is
/// refused while the player holds any buff that blocks plaza contents.
/// </summary>
public class Mode18Manager_PLAZA : ModeManagerBase
{
    public bool bgmSetted = false;

    public Mode18Manager_PLAZA(Room room) : base(room)
    {
        fixedDeltaTime = 0.5f;
    }

    public override void HandleFieldChanged(sylefen.TField field)
    {
        base.HandleFieldChanged(field);

        if (GameData.Get().particleEffectName.Contains("sakura"))
        {
            // Particles are only touched for a "sakura" effect. They are then shown on fields
            // 5100, 5108 or 5109, and only when snow is enabled.
            scene.ShowBackgroundParticle(
                (field.dataID == 5100
                 || field.dataID == 5108
                 || field.dataID == 5109)
                && GameManager.Get().showSnow == true);
        }

    }

    public override void PlayBGMNotStarted()
    {
        if (bgmSetted && AudioController.IsValidAudioID(GameData.Get().plazaBgmByCustomEvent))
            AudioController.PlayMusic(GameData.Get().plazaBgmByCustomEvent);
        else
        {
            // Theme is checked before map ID, so a map 5202 with theme 14 or 17 gets the theme
            // track instead of the pixel track.
            int themeCode = ResourceManager.Get().getMapByID(scene.terrain.dataID).theme;
            if(themeCode == 14)
            {
                AudioController.PlayMusic("BGM_CLUB");
            }
            else if(themeCode == 17)
            {
                AudioController.PlayMusic("BGM_AQUA");
            }
            else if(scene.terrain.dataID == 5202)
            {
                AudioController.PlayMusic("BGM_PIXEL_DARAMA_SET");
            }
            else
            {
                AudioController.PlayMusic(GameData.Get().plazaBGM);
            }
        }
    }

    public override bool ShowUnitName(MovableUnit unit, bool originValue)
    {
        return true;
    }

    public override void GetMaskInfo(ref float range, ref CircleMask.Type maskType, ref bool showQuad,
        ref bool enableMask)
    {
        base.GetMaskInfo(ref range, ref maskType, ref showQuad, ref enableMask);
        enableMask = false;
    }
    public override bool HandleShootSkill(int skillID, long targetPlayerId, UnityEngine.Vector3 pos, UnityEngine.Vector3 dir, bool shootSpecial)
    {
        // The base handler always runs first and its result is ignored. This override returns
        // false only when skill 850 is blocked by a buff, after showing a localized label.
        base.HandleShootSkill(skillID, targetPlayerId, pos, dir, shootSpecial);
        if (skillID == 850)
        {
            var unitInfos = scene.player.buffs;
            for (int i = 0; i < unitInfos.Count; i++)
            {
                if (Constants.BuffType.CannotUsePlazaContents((int)unitInfos[i].dataID))
                {
                    scene.ShowCenterLabel(LocalizerUtility.Localized("CantUsePotionDuringPotion"), 37);
                    return false;
                }
            }
        }
        return true;
    }
}

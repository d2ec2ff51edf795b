/*
 * Shows the local player's lobby profile from GameManager's player data: level medal, name, kill
 * and survival counts, clan, rank, experience progress and both emblems. Init places the panel in
 * its opened or collapsed layout at once, with no animation. Reload fills every widget, while
 * ReloadName refreshes only the name. OnClickToggle flips the state with an animation, saves it to
 * PlayerPrefs under "PlayerPanelOpened" and asks the lobby to refresh its hot-time button.
 */
using sylefen;
using System;
using UnityEngine;

public class Panel_Player : MonoBehaviour
{
    public Transform backgroundTransform;
    public Transform playerSpriteTransform;
    public WidgetAlpha playerSimpleInfoAlpha;
    public UISprite levelSprite;
    public UILabel levelLabel;
    public UILabel nameLabel;
    public UISprite expGaugeSprite;
    public UILabel expLabel;
    public UISprite myCurrentEmblem;
    public UISprite myCurrentLadderEmblem;
    public UILabel clanLabel;
    public UILabel zombieKillLabel;
    public UILabel humanKillLabel;
    public UILabel survivalLabel;
    public UILabel rankingLabel;

    public UISprite toggleButtonSprite;
    public Animation anim;

    /// <summary>
    /// Shared by Init and OnClickToggle, so the next toggle animates in the right direction from
    /// whatever layout Init set.
    /// </summary>
    bool _opened = true;

    public void Init(bool opened = true)
    {
        _opened = opened;
        // Opened puts the background at x 0 and the player sprite at x -80. Collapsed slides the
        // background to -276 and the sprite to -220.
        backgroundTransform.localPosition = new Vector3(_opened ? 0f : -276f, 0f);
        playerSpriteTransform.localPosition = new Vector3(_opened ? -80f : -220f, -280f);
        // The compact info block shows only while the panel is collapsed.
        playerSimpleInfoAlpha.alpha = _opened ? 0f : 1f;
        toggleButtonSprite.spriteName = _opened ? "hide_p" : "hide_n";
    }

    public void Reload()
    {
        MyPlayer me = GameManager.Get().myPlayer;

        levelSprite.atlas = DataManager.get().medalAtlas;
        // The medal sprite name is the level clamped to 1..100. For example, level 150 uses sprite
        // "100" and level 0 uses "1", while the label below still shows the real level.
        levelSprite.spriteName = "" + Math.Min(100, Math.Max(1, me.tplayer.@public.level));
        levelSprite.MarkAsChanged();
        levelLabel.text = string.Format("Lv. {0}", me.tplayer.@public.level);
        nameLabel.text = Utility.NickColor(me.tplayer.@public.name, me.tplayer.@public.nameColor);
        zombieKillLabel.text = me.tplayer.@private.oniKill.ToString();
        humanKillLabel.text = me.tplayer.@private.humanKill.ToString();
        survivalLabel.text = me.tplayer.@private.survival.ToString();
        clanLabel.text = (string.IsNullOrEmpty(me.tplayer.@public.clanName)) ? string.Format("{0} {1}", LocalizerUtility.L("Clan"), LocalizerUtility.L("None")) : me.tplayer.@public.clanName;
        // A negative rank means the player is unranked.
        rankingLabel.text = (me.tplayer.@private.rank < 0) ? LocalizerUtility.Localized("OutOfRank") : me.tplayer.@private.rank + LocalizerUtility.Localized("RankSlot");

        // Experience is counted within the current level. For example, baseEXP 1000, exp 1250 and
        // maxEXP 1500 give "250/500 (50.00%)" and a gauge of 0.5.
        int prevExp = me.tplayer.@private.baseEXP;
        int nextExp = me.tplayer.@private.exp - prevExp;
        int maxExp = me.tplayer.@private.maxEXP - prevExp;

        // A maxExp of zero or less is treated as the top level: the label shows "(Max)" and the
        // gauge is full, which also avoids dividing by zero.
        expLabel.text = maxExp <= 0 ? string.Format("{0} (Max)", nextExp) : string.Format("{0}/{1} ({2:0.00}%)", nextExp, maxExp, ((float)nextExp / (float)maxExp) * 100f);
        expGaugeSprite.fillAmount = maxExp <= 0 ? 1f : (float)nextExp / (float)maxExp;

        ResourceEmblem emblem = ResourceManager.Get().GetEmblemByID(me.tplayer.@public.emblemID);
        myCurrentEmblem.atlas = DataManager.get().newEmblemAtlas;
        // If the emblem ID has no resource, the sprite name is emptied.
        myCurrentEmblem.spriteName = emblem != null ? emblem.imageName : string.Empty;
        // ladderMarkID is used as an index into this table, so ID 0 gives "Emblem_LadderOrigin_1"
        // and ID 1 gives "_8". Any ID other than -1 must lie in 0..10 or the lookup throws.
        int[] ladderNum = new int[] { 1, 8, 7, 9, 6, 5, 4, 3, 2, -1, -1 };
        int ladderEmblem = me.tplayer.@public.ladderMarkID;

        myCurrentLadderEmblem.atlas = DataManager.get().newEmblemAtlas;
        myCurrentLadderEmblem.spriteName = ladderEmblem == -1 ? "Emblem_901" : string.Format("Emblem_LadderOrigin_{0}", ladderNum[ladderEmblem]);
    }

    public void ReloadName ()
    {
        MyPlayer me = GameManager.Get().myPlayer;
        nameLabel.text = Utility.NickColor(me.tplayer.@public.name, me.tplayer.@public.nameColor);
    }

    public void OnClickToggle ()
    {
        _opened = !_opened;
        anim.Play(_opened ? "PlayerPanelOpen" : "PlayerPanelClose");
        toggleButtonSprite.spriteName = _opened ? "hide_p" : "hide_n";
        // Save writes the preference at once, so the choice survives a restart.
        PlayerPrefs.SetInt("PlayerPanelOpened", _opened ? 1 : 0);
        PlayerPrefs.Save();
        Scene_Lobby.Get().RefreshHotTimeBtn();
    }
}

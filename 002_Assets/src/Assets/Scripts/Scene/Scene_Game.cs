/*
 * Holds a share of the game scene's helpers: swapping in-game text sprites to localized art,
 * preloading pooled instances for mode skills and story-map rides, resetting camera and skill
 * gauges, and opening and closing the result popup with a canvas scaler fitted to the screen's
 * shape. Most of them read scene state such as room, player, units and the pools. PopGameResult
 * and CloseGameResult share popupGameResult: the first fills it and the second clears it.
 */
using DG.Tweening;
using Global;
using sylefen;
using LitJson;
using PathologicalGames;
using ProtoBuf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using UnityEngine.UI;

public partial class Scene_Game : Scene_Base
{
    /// <summary>
    /// Two units plus an optional effect object, which defaults to null.
    /// </summary>
    private struct Couple
    {
        public MovableUnit player1;

        public MovableUnit player2;

        public GameObject effect;

        public Couple(MovableUnit player1, MovableUnit player2, GameObject effect = null)
        {
            this.player1 = player1;
            this.player2 = player2;
            this.effect = effect;
        }
    }

    /// <summary>
    /// Pairs an item tile with a position.
    /// </summary>
    private class OldItemTile
    {
        public ItemTile tile;

        public Vector2 pos;

        public OldItemTile(ItemTile tile, Vector2 pos)
        {
            this.tile = tile;
            this.pos = pos;
        }
    }

    /// <summary>
    /// Skipped for channel type 2 and in single mode. Each text sprite takes its named sprite from
    /// the shared image-text atlas and is resized to its pixel size. An exception is logged, and
    /// the sprites after the failing one keep their previous art.
    /// </summary>
    private void LocalizingIngameTexts()
    {
        if (GameManager.Get().channel.type == 2 || Constants.SINGLEMODE)
        {
            return;
        }
        try
        {
            UIAtlas imageTextAtlas = DataManager.get().imageTextAtlas;
            _deadText.atlas = imageTextAtlas;
            _deadText.spriteName = "txt_dead";
            _deadText.MakePixelPerfect();
            _revivalText.atlas = imageTextAtlas;
            _revivalText.spriteName = "txt_revival";
            _revivalText.MakePixelPerfect();
            _awesomepieceText.atlas = imageTextAtlas;
            _awesomepieceText.spriteName = "txt_awesome";
            _awesomepieceText.MakePixelPerfect();
            _bonusText.atlas = imageTextAtlas;
            _bonusText.spriteName = "txt_bonus";
            _bonusText.MakePixelPerfect();
            _timeText.atlas = imageTextAtlas;
            _timeText.spriteName = "txt_time";
            _timeText.MakePixelPerfect();
            _sirenText1.atlas = imageTextAtlas;
            _sirenText1.spriteName = "txt_siren_01";
            _sirenText1.MakePixelPerfect();
            _sirenText2.atlas = imageTextAtlas;
            _sirenText2.spriteName = "txt_siren_02";
            _sirenText2.MakePixelPerfect();
            _recoveryText.atlas = imageTextAtlas;
            _recoveryText.spriteName = "txt_recovery";
            _recoveryText.MakePixelPerfect();
            _injuryText.atlas = imageTextAtlas;
            _injuryText.spriteName = "txt_injury";
            _injuryText.MakePixelPerfect();
            // The critical sprite alone is loaded as a Sprite from the global asset path instead
            // of the atlas.
            criticalSprite.sprite2D = Utility.LoadResource<Sprite>(GlobalUtility.GlobalAssetFullName("ETC/game_critical.png"), true);
            criticalSprite.MakePixelPerfect();
        }
        catch (Exception ex)
        {
            Utility.Log(ex);
        }
    }

    /// <summary>
    /// Adds the prefab named by GameData.cameraPrefabByCustomEvent as a child of the follow camera;
    /// nothing happens when it fails to load.
    /// </summary>
    private void AddPrefabToCamera()
    {
        GameObject prefab;
        prefab = Utility.LoadResource<GameObject>(GameData.Get().cameraPrefabByCustomEvent, true);
        if (prefab == null)
        {
            return;
        }
        NGUITools.AddChild(followCamera.gameObject, prefab);

    }

    /// <summary>
    /// Preloads skill effects. For every player with game data, it takes the mode manager's skill
    /// list; for each skill with an effect name, it creates one new instance in every pool whose
    /// key starts with that name, so effect E also matches E_hit. The list comes from the mode
    /// manager, not the player, so two such players give two instances per matching pool.
    /// </summary>
    private void CachingDefense2Skills(SpawnPool pool)
    {
        List<TPlayer> playerList = room.playerList;
        for (int i = 0; i < playerList.Count; i++)
        {
            TPlayer tPlayer = playerList[i];
            ResourceSkill[] array = null;
            if (tPlayer != null && tPlayer.game != null)
            {
                array = room.modeManager.GetSkills();
            }
            if (array == null)
            {
                continue;
            }
            for (int j = 0; j < array.Length; j++)
            {
                ResourceSkill resourceSkill = array[j];
                if (resourceSkill == null || resourceSkill.effect == null)
                {
                    continue;
                }
                List<string> list = new List<string>(pool.prefabPools.Keys);
                for (int k = 0; k < list.Count; k++)
                {
                    string text = list[k];
                    if (text.StartsWith(resourceSkill.effect))
                    {
                        PrefabPool prefabPool = pool.prefabPools[text];
                        prefabPool.SpawnNew();
                    }
                }
            }
        }
    }

    /// <summary>
    /// True only when the local player exists and carries buff 18.
    /// </summary>
    private bool IsDPADReversed()
    {
        return !(player == null) && player.HasBuff(18);
    }

    /// <summary>
    /// Maps 935 and 940 recurse into three maps each: 909, 919 and 931, and 914, 925 and 936. The
    /// other listed maps scan all units for their own flag, and an unlisted map skips the switch.
    /// The ride step below runs in every case.
    /// </summary>
    private void CachingStoryMode(int mapID)
    {
        List<ResourceUnit> units = ResourceManager.Get().GetUnits();
        ResourceSprite resourceSprite = null;
        switch (mapID)
        {
            case 900:
                for (int i = 0; i < units.Count; i++)
                {
                    ResourceUnit resourceUnit = units[i];
                    if (resourceUnit.isDF1Unit)
                    {
                        resourceSprite = resourceUnit.sprite;
                    }
                }
                break;
            case 909:
                for (int j = 0; j < units.Count; j++)
                {
                    ResourceUnit resourceUnit2 = units[j];
                    if (resourceUnit2.isDF2EP1NormUnit)
                    {
                        resourceSprite = resourceUnit2.sprite;
                    }
                }
                break;
            case 914:
                for (int k = 0; k < units.Count; k++)
                {
                    ResourceUnit resourceUnit3 = units[k];
                    if (resourceUnit3.isDF2EP1HardUnit)
                    {
                        resourceSprite = resourceUnit3.sprite;
                    }
                }
                break;
            case 919:
                for (int l = 0; l < units.Count; l++)
                {
                    ResourceUnit resourceUnit4 = units[l];
                    if (resourceUnit4.isDF2EP2NormUnit)
                    {
                        resourceSprite = resourceUnit4.sprite;
                    }
                }
                break;
            case 925:
                for (int m = 0; m < units.Count; m++)
                {
                    ResourceUnit resourceUnit5 = units[m];
                    if (resourceUnit5.isDF2EP2HardUnit)
                    {
                        resourceSprite = resourceUnit5.sprite;
                    }
                }
                break;
            case 931:
                for (int n = 0; n < units.Count; n++)
                {
                    ResourceUnit resourceUnit6 = units[n];
                    if (resourceUnit6.isDF2EP3NormUnit)
                    {
                        resourceSprite = resourceUnit6.sprite;
                    }
                }
                break;
            case 936:
                for (int num = 0; num < units.Count; num++)
                {
                    ResourceUnit resourceUnit7 = units[num];
                    if (resourceUnit7.isDF2EP3HardUnit)
                    {
                        resourceSprite = resourceUnit7.sprite;
                    }
                }
                break;
            case 935:
                CachingStoryMode(909);
                CachingStoryMode(919);
                CachingStoryMode(931);
                break;
            case 940:
                CachingStoryMode(914);
                CachingStoryMode(925);
                CachingStoryMode(936);
                break;
            case 941:
                for (int num2 = 0; num2 < units.Count; num2++)
                {
                    ResourceUnit resourceUnit8 = units[num2];
                    if (resourceUnit8.isDF2EX1NormUnit)
                    {
                        resourceSprite = resourceUnit8.sprite;
                    }
                }
                break;
            case 945:
                for (int num3 = 0; num3 < units.Count; num3++)
                {
                    ResourceUnit resourceUnit9 = units[num3];
                    if (resourceUnit9.isDF2EX1HardUnit)
                    {
                        resourceSprite = resourceUnit9.sprite;
                    }
                }
                break;
            case 949:
                for (int num4 = 0; num4 < units.Count; num4++)
                {
                    ResourceUnit resourceUnit10 = units[num4];
                    if (resourceUnit10.isDF2EX2NormUnit)
                    {
                        resourceSprite = resourceUnit10.sprite;
                    }
                }
                break;
            case 955:
                for (int num5 = 0; num5 < units.Count; num5++)
                {
                    ResourceUnit resourceUnit11 = units[num5];
                    if (resourceUnit11.isDF2EX2HardUnit)
                    {
                        resourceSprite = resourceUnit11.sprite;
                    }
                }
                break;
            case 961:
                for (int num6 = 0; num6 < units.Count; num6++)
                {
                    ResourceUnit resourceUnit12 = units[num6];
                    if (resourceUnit12.isDF2EX3NormUnit)
                    {
                        resourceSprite = resourceUnit12.sprite;
                    }
                }
                break;
            case 966:
                for (int num7 = 0; num7 < units.Count; num7++)
                {
                    ResourceUnit resourceUnit13 = units[num7];
                    if (resourceUnit13.isDF2EX3HardUnit)
                    {
                        resourceSprite = resourceUnit13.sprite;
                    }
                }
                break;
        }
        // For each ride item ID of the map that resolves to an item of type 117, one instance is
        // spawned and despawned at once, leaving it pooled in poolRide for later spawns. A null
        // array skips this step.
        int[] array = StoryModeConstants.GetEpisodeRide(mapID);
        if (array != null)
        {
            for (int num8 = 0; num8 < array.Length; num8++)
            {
                ResourceItem resourceItem = ResourceManager.Get().getItemByID(array[num8]);
                if (resourceItem != null && (ushort)resourceItem.type == 117)
                {
                    Transform transform = poolRide.Spawn(resourceItem.prefabName);
                    poolRide.Despawn(transform, true);
                }
            }
        }
    }

    /// <summary>
    /// Re-enables the player, drops the camera target, resets the orthographic size to the mode's
    /// default and clears isDuringEffect.
    /// </summary>
    public void HandleChangeRoom()
    {
        player.OnEnable();
        followCamera.SetTarget(null);
        followCamera.GetCamera.orthographicSize = room.modeManager.GetDefaultCameraSize();
        isDuringEffect = false;
    }

    /// <summary>
    /// Sets the gauge to 1 and clears duringPress for the local player and every unit in units.
    /// </summary>
    private void ResetPlayersSkillGuage()
    {
        player.skillGuage = 1f;
        player.duringPress = false;
        for (int i = 0; i < units.Count; i++)
        {
            units[i].skillGuage = 1f;
            units[i].duringPress = false;
        }
    }

    /// <summary>
    /// False when skills is empty or the entry is null; otherwise idx must be a valid index into
    /// skills.
    /// </summary>
    private bool IsSkillType(int idx, ResourceSkill.EffectType type)
    {
        return skills.Length > 0 && !(skills[idx] == null) && skills[idx].effectType == type;
    }

    /// <summary>
    /// Does nothing while a result popup exists. A screen wider than 16:9 makes the canvas match
    /// height (1), and any other screen matches width (0): 2340×1080 gives 2.17 &gt; 1.78, so 1.
    /// With a scaler present it waits for the end of the frame before creating the popup; without
    /// one it shows the popup at once.
    /// </summary>
    private IEnumerator PopGameResult()
    {
        if ((bool)popupGameResult)
        {
            yield break;
        }
        CanvasScaler resolt = canvas.GetComponent<CanvasScaler>();
        if (resolt != null)
        {
            float originW = Screen.width;
            float originH = Screen.height;
            if (originW / originH > 16f / 9f)
            {
                resolt.matchWidthOrHeight = 1;
            }
            else
            {
                resolt.matchWidthOrHeight = 0;
            }
            yield return new WaitForEndOfFrame();
        }
        popupGameResult = Popup_GameResult.Show(this);
    }

    /// <summary>
    /// No-op without a popup. Otherwise it sends CLOSE_POPUP_RESULT and resets the scaler to width.
    /// In ladder mode only the reference is dropped and the popup is not closed here. In other
    /// modes a non-null songpyunPanel gets OnClickOK, then the popup closes and the reference
    /// clears.
    /// </summary>
    private void CloseGameResult()
    {
        if (!popupGameResult)
        {
            return;
        }
        ClientManager.SendPacket(Packet.Type.CLOSE_POPUP_RESULT, new ClosePopupResult());
        CanvasScaler component = canvas.GetComponent<CanvasScaler>();
        if (component != null)
        {
            component.matchWidthOrHeight = 0f;
        }
        if (Constants.Mode.IsLadderMode(room.mode))
        {
            popupGameResult = null;
            return;
        }
        if(songpyunPanel != null)
            songpyunPanel.OnClickOK();
        popupGameResult.Close();
        popupGameResult = null;
    }

    /// <summary>
    /// OnBackBase gets the first chance. If it does not handle the key, leaving the room needs
    /// development mode or an active exit or custom exit button.
    /// </summary>
    public override void OnBack()
    {
        if (OnBackBase())
        {
            return;
        }
        if (Constants.DEVELOPMENT_MODE || Utility.IsActive(exitButton) || Utility.IsActive(customExitButton))
        {
            OnClickLeaveRoom();
        }
    }

    /// <summary>
    /// Spawns respawnAooniPrefab under _panelFront and keeps the new instance in respawnAooni.
    /// </summary>
    public void StartRespawnAooni()
    {
        respawnAooni = Instantiate(respawnAooniPrefab, _panelFront);
	}
}

// Part of the engine stand-in (not Unity's code): what the game's scene files and prefabs hold that the
// stand-in's blanks (Cloner) do not, read from the names and counts the game's code uses. A key is
// "Class.field" of the field's declaring class.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class SceneFile
    {
        // A blank that starts hidden (inactive) until the code shows it.
        internal static readonly HashSet<string> Hidden = new HashSet<string>
        {
            "Scene_Game.npcDialog",                             // NPCDialog.ShowDialog shows it
            "Scene_Game.black",                                 // the fade's black, shown while fading (FadeIn/FadeOut)
            "Scene_Game.respawnAooni",                          // Panel_RespawnAooni: shown by the revive's touch
            "Scene_Game.respawnAooniPrefab",
            "Popup_GameResult._panelHalloweenRaidResult",       // OpenPanelAccordingToMode shows the raids' result only
            "RoomCell.locked",                                  // Scene_Lobby.refreshCells shows it for locked rooms only
            "Scene_Ranking._rankingCellLevelPrefab",            // row templates: FreeWidthGridLayout.AddFromPrefab shows each copy
            "Scene_Ranking._rankingCellPersonalLadderPrefab",
            "Scene_Ranking._rankingCellClanLadderPrefab",
            "Scene_Ranking._rankingCellStoryModePrefab",
            "Scene_Ranking._rankingCellSingleStoryModePrefab",
            "Scene_Ranking._rankingCellEventPrefab",
            "Scene_Ranking._rankingCellStoryModeRanker",        // RefreshJsonWithLastMonthWinner: the last month's row, copied
            "Scene_Ranking._rankingCellSingleStoryModeRanker",
            "Scene_Shop._recommendShopCellPrefab",              // cell templates: AddFromPrefab shows each copy
            "Scene_Shop._bannerShopCellPrefab",
            "Scene_Shop._descShopCellPrefab",
            "Scene_Shop._npcShopCellPrefab",
            "Scene_Shop._basicShopCellPrefab",
            "Scene_Shop._actionShopCellPrefab",
            "Scene_Shop._eventShopCellPrefab",
            "Scene_Shop._fashionShopCellPrefab",
            "Scene_Shop._closetShopCellPrefab",
            "Scene_Shop._rideShopCellPrefab",
            "ItemListView._listPrefab",                         // Init: the gacha list's row template
            "Scene_Shop._itemListView",                         // SetUIType shows it for a gacha's list (RefreshPopups: if shown)
            "Scene_Shop._popupShopAction",                      // the scene's popups: PopupBase.Open shows them
            "Scene_Shop._popupShopCloset",
        };

        // A field that stays null until the code sets it.
        internal static readonly HashSet<string> Null = new HashSet<string>
        {
            "Scene_Game.player",                                // the game makes the player's unit (CreateMPU at WELCOME_FIELD)
            "Scene_Game.selectBlockPanel",                      // MyPlayerUnit makes the block picker
            "Scene_Game.songpyunPanel",                         // custom event 93 makes it from its prefab
            "Scene_Game.panel_dead",                            // made from panel_deadPrefab and the others
            "Scene_Game.panel_injury",
            "Scene_Game.panel_respawnSuccess",
            "Scene_Game.panel_medicSuccess",
        };

        // A blank component that sits on its holder's own object, not on a child of it.
        internal static readonly HashSet<string> OnHolder = new HashSet<string>
        {
            "MovableUnit._gameSpriteTrailer",                   // GameSpriteTrailer.Awake: GetComponent<MovableUnit>()
            "ItemTileUnit._collider",                           // placed by their offsets; its trigger messages reach the tile
            "ItemTileUnit._collider2",
        };

        // A blank component that sits on the object of another field's blank of the same holder ("Class.field" -> "field").
        internal static readonly Dictionary<string, string> Beside = new Dictionary<string, string>
        {
            { "MovableUnit._unitColliderComponent", "_boxCollider" },   // the unit's collider: FanShaped, ShotSkillUnit and
            { "MovableUnit._boxCollider", "_unitColliderComponent" },   // the touch read the unit from the collider's object
        };

        // A blank that sits under the object of another field's blank of the same holder ("Class.field" -> "field").
        internal static readonly Dictionary<string, string> Under = new Dictionary<string, string>
        {
            { "Scene_Shop._fullRectLayout", "_fullScrollRect" },        // RefreshUI shows the menu's scroll view only
            { "Scene_Shop._tabRectLayout", "_tabScrollRect" },
        };

        // A blank Transform that is its holder's parent: the holder's object sits under it.
        internal static readonly HashSet<string> Above = new HashSet<string>
        {
            "UnitColliderComponent._parent",                    // MovableUnit scales it to ResourceUnit.colliderWidth/Height
        };

        // A component a blank (or a game behaviour's object, by its class or a base class) holds beside its own (by class name).
        internal static readonly Dictionary<string, string> Components = new Dictionary<string, string>
        {
            { "MovableUnit", "Rigidbody2D" },                           // the unit's collider (below) moves with it: PlayerUnit's triggers
            { "MovableUnit._sprite", "_2dxFX_ColorRGB" },               // MovableUnit.EffectInfection: sprite.fxRGB
            { "MovableUnit._transparentSprite", "_2dxFX_ColorRGB" },
            { "Panel_RescueSelect", "RectTransform" },                  // Mode55Manager_RESCUE.ShowSelectPanel
        };

        // How many elements a blank array holds, where the code indexes it by its own count.
        internal static readonly Dictionary<string, int> Elements = new Dictionary<string, int>
        {
            { "Panel_3rdAnniv._cells", 7 },                     // SetType's seven sets (Refresh: param[i + 1 + 7])
            { "Panel_4rdAnniv._cells", 8 },                     // Refresh: param[i + 1 + 8]
            { "Popup_Gas.cells", 5 },                           // Constants.ItemID.GAS_ITEMS
            { "Popup_Mineral.cells", 1 },                       // Constants.ItemID.IsMineral: the one mineral item
            { "Panel_RescueSelect._selections", 3 },            // the roles of a side (custom event 84 {0, roles...})
            { "Panel_EP4RoleSelect._roleSelectButtons", 10 },   // DEFENSE_2's roles 1 ~ 10
            { "Panel_Songpyun.rewardList", 11 },                // REWARD_CHECK_POINTS
        };

        // Serialized values of a blank's fields, by its index in the array that holds it (0 when none).
        internal static readonly Dictionary<string, Func<int, object>> Values = new Dictionary<string, Func<int, object>>
        {
            { "RoleSelectButton._role", i => i + 1 },
            { "MineralCell.resourceId", i => 1053 },            // Constants.ItemID.MINERAL
            { "Cell_3rdAnniv.type", i => i },                   // Panel_3rdAnniv.Refresh: cell i shows set i
            { "Cell_4rdAnniv.type", i => i },
        };

        // Children a blank holds ("path", or "path:Component" for a child with that component).
        internal static readonly Dictionary<string, string[]> Children = new Dictionary<string, string[]>
        {
            { "RoomPlayerLabel.kickButtonSprite", new[] { "ObserveIcon" } },                 // RoomPlayerLabel.Start
            { "Panel_Songpyun.rewardList", new[] { "DotCircle/Reward", "DotCircle/Name", "Count" } },
            { "ItemTileUnit.animatedSprite", new[] { "Sprite:SpriteRenderer" } },          // ItemTileSprite.Awake
        };

        internal static void AddComponent(string key, GameObject holder)
        {
            string name;
            if (Components.TryGetValue(key, out name) && !holder._components.Exists(c => c.GetType() == ComponentType(name)))
            {
                holder.AddComponent(ComponentType(name));
            }
        }

        private static Type ComponentType(string name)
        {
            return Type.GetType("UnityEngine." + name) ?? Cloner.FindBehaviourType(name);
        }

        internal static void AddChildren(string key, GameObject holder)
        {
            string[] children;
            if (!Children.TryGetValue(key, out children))
            {
                return;
            }
            foreach (string child in children)
            {
                string[] parts = child.Split(':');
                Transform t = holder.transform;
                foreach (string name in parts[0].Split('/'))
                {
                    Transform found = t.Find(name);
                    if (found == null)
                    {
                        GameObject go = new GameObject(name);
                        go._blank = true;
                        go._transform.SetParent(t, false);
                        found = go._transform;
                    }
                    t = found;
                }
                if (parts.Length > 1)
                {
                    t.gameObject.AddComponent(ComponentType(parts[1]));
                }
            }
        }
    }
}

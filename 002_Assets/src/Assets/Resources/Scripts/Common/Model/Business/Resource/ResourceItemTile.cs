/*
 * Turns one item-tile XML element into a ResourceItemTile, then answers timing and collision
 * questions about it during play. LoadFrom reads each setting from child elements and attributes,
 * falling back to per-field defaults. It also builds the effect, action, animation-shot and
 * direction lists. The expanded shot list drives the rest: IsEffectNow and GetEffectPosList pick
 * the current shot from the room time and shotDelay, and the sprites property loads one sprite per
 * shot on first read. UseCollider looks only at the effect list.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instances come from LoadFrom; fields left unset by the XML keep their initializers, which is why
/// several of them start at -1 or Can.
/// </summary>
public class ResourceItemTile : ResourceBase
{
    //  Nested Types
    public enum EffectType
    {
        /// <summary>
        /// Given to any Effect element whose text matches none of the other names; UseCollider
        /// ignores it.
        /// </summary>
        Null,
        Attack,
        Retire,
        KnockBack,
        Slow,
        /// <summary>
        /// SwitchByTouch, SwitchImmediate and SwitchByServer read param0 into paramFloat and param1
        /// into paramInt, both -1 when absent. None of the three makes UseCollider true.
        /// </summary>
        SwitchByTouch,
        SwitchImmediate,
        /// <summary>
        /// Carries a direction in paramVector2, an int in paramInt (param1, default -1) and a flag
        /// in paramBool (param2, default false).
        /// </summary>
        Moving,
        SwitchByServer,
        Action,
        Hide,
    }

    /// <summary>
    /// One animation frame slot. LoadFrom adds one copy per Duration tick, so equal consecutive
    /// entries form one longer frame.
    /// </summary>
    public struct AnimationShot
    {
        public string spriteName;
        /// <summary>
        /// Whether the tile's effect is active during this shot; IsEffectNow reads null as true.
        /// </summary>
        public bool? effect;
        /// <summary>
        /// Cell offsets stored with Y negated from the XML; null when the Shot element has no
        /// EffectArea attributes.
        /// </summary>
        public List<Vector2> effectArea;
        /// <summary>
        /// When a shot is repeated by Duration, only the first copy keeps its sound and the later
        /// copies hold null.
        /// </summary>
        public string sound;
    }

    /// <summary>
    /// The aliases share values with the first names, e.g. ONLY_USER_VISIBLE equals CannotHuman
    /// (2). The canWalk field keeps the raw int, so any XML number is stored as it is.
    /// </summary>
    public enum CanWalk
    {
        Cannot = 0,
        Can,
        CannotHuman,
        CannotZombie,
        CannotAI,
        NONE = Cannot,
        ONLY_USER_VISIBLE = CannotHuman,
        ONLY_MONSTER_VISIBLE = CannotZombie,
        ONLY_CLIENT_AI = CannotAI
    }

    public enum CanWalkMission // 특정미션을 완료해야 통과 가능
    {
        Null,
        Mode37HaveKey,
        NONE = Null
    }

    /// <summary>
    /// An Action whose Type text matches no name keeps this enum's default value, DIALOG (0).
    /// </summary>
    public enum ActionType
    {
        DIALOG = 0,
        GIVE_ITEM,
        WARP,
        ANIMATION,
        TAKE_ITEM,
        SWITCH_ITEM_TILE,
        TRIGGER_SPAWN,
        SET_FLAG,
        UNSET_FLAG,
        ATTACK,
        CENTER_LABEL,
        WIN_GAME,
        CHANGE_SKIN,
        TELEPORT,
        CLEAR_ENEMY,
        RESPAWN_PLAYERS,
        ADD_TIMER,
        GEN
    }

    //  Fields...
    private Sprite[] _sprites;

    /// <summary>
    /// Expanded frame list: each Shot element appears Duration times, so Count is the animation
    /// length measured in shotDelay steps.
    /// </summary>
    public List<AnimationShot> shots = new List<AnimationShot>();
    public string desc;

    public int layer;
    public float layerOffset;

    /// <summary>
    /// Seconds per shot; below float.Epsilon the tile is treated as having no animation timing.
    /// </summary>
    public float shotDelay;
    /// <summary>
    /// Stored as int rather than CanWalk; LoadFrom forces it back to Can when IsMovableTile is
    /// true.
    /// </summary>
    public int canWalk = (int)CanWalk.Can;

    /// <summary>
    /// Filled by LoadFrom from every Effect element below the tile node, in document order.
    /// </summary>
    public List<Effect> effects;
    /// <summary>
    /// Filled from every Action element below the tile node, in document order.
    /// </summary>
    public List<Action> actions;
    public bool onlyOne;
    public bool visible;
    public bool visibleAtDrawing;
    public bool activatable;
    public Sprite icon; // Ingame icon  

    public bool isRandomAnimation;
    public bool isAdditiveFX;
    public bool isLayer3; // used for fxlayer

    public float scaleX;
    public float scaleY;

    public bool reverse; // 타일이 반전되어 그려지는 효과필요.. 좌우로~
    public bool reverseY;
    public float rotationAngle;

    public bool    playIndependence;
    public string  animPrefab;
    public string effectPrefab; // 타일이 나타날때 효과타일의 위치에서 출력

    public bool isMovableTile;
    public int  moveMinusSpeed;
    public string soundAtMove;

    /// <summary>
    /// Both stay -1 unless a FusionOnPush element supplies them.
    /// </summary>
    public int withTile = -1;
    public int newTile = -1;

    /// <summary>
    /// Both stay -1 unless a SeperateOnPush element supplies them.
    /// </summary>
    public int originTile = -1;
    public int pushTile = -1;

    public CanWalkMission canWalkMission;
    public string activeSound;

    public int colliderPosX;
    public int colliderPosY;
    public int colliderSizeX;
    public int colliderSizeY;
    /// <summary>
    /// -1 when the XML gives no float size.
    /// </summary>
    public float colliderSizeFloatX;
    public float colliderSizeFloatY;

    public int colliderPos2X;
    public int colliderPos2Y;
    public float colliderSize2X;
    public float colliderSize2Y;

    public bool checkOnlyColider;

    public bool playOnce;
    public bool callActionAfterAllPlay;

    public string passiveEffectSound;
    public float passiveEffectSoundOffset;

    public string spawnEffectSound;
    public float spawnEffectSoundDelay;

    public bool playSoundSingle;

    public int drawingModeItemID;

    public bool useGameSprite;
    public string gameSpriteName;
    public string gameSpriteAction;

    public int offsetX;
    public int offsetY;
    public int sizeX;
    public int sizeY;

    public string fusionSound;

    /// <summary>
    /// -1 when the Resetable element is absent.
    /// </summary>
    public int resetable;

    public bool checkPenetrate;
    public bool canNotPenetrate;

    /// <summary>
    /// Holds direction vectors with Y flipped: "up" is stored as Vector2.down and "down" as
    /// Vector2.up.
    /// </summary>
    public List<Vector2> checkDirection = new List<Vector2>();

    public bool interactable;
    /// <summary>
    /// Unlike checkDirection, directions are stored unflipped here: "up" becomes Vector2.up.
    /// </summary>
    public List<Vector2> interactableDirection = new List<Vector2>();

    /// <summary>
    /// Each of these two is true when its element exists at all, whatever its content.
    /// </summary>
    public bool ignoreCheckDirection;
    public bool ignoreWhenDiscoverd;

    //  Constructors...
    public ResourceItemTile(int id) : base(id) { }

    //  Static methods...
    public static ResourceItemTile LoadFrom(XmlNode n)
    {
        // The ID attribute must be present and hold an integer, or the load ends in an exception.
        ResourceItemTile irsc = new ResourceItemTile(int.Parse(n.Attributes["ID"].InnerText));

        // The .//Name query takes the first Name element anywhere below n, not only a direct
        // child.
        irsc.name = LocalizerUtility.Localized(n.SelectSingleNode(".//Name").InnerText);
        irsc.layer = Utility.GetChildInt(n, "Layer", 1);
        irsc.layerOffset = Utility.GetChildFloat(n, "LayerOffset", -0.5f);
        irsc.desc = Utility.GetChildText(n, "Desc", null);
        if (irsc.desc != null) irsc.desc = LocalizerUtility.Localized(irsc.desc);
        irsc.onlyOne = Utility.GetChildBoolean(n, "OnlyOne", false);
        irsc.canWalk = Utility.GetChildInt(n, "CanWalk", (int)CanWalk.Can);        

        irsc.visible = Utility.GetChildBoolean(n, "Visible", false);
        irsc.visibleAtDrawing = Utility.GetChildBoolean(n, "VisibleAtDrawing", false);
        irsc.activatable = Utility.GetChildBoolean(n, "Activatable", false);

        if (Utility.GetChildBoolean(n, "SendClient", false)) irsc.activatable = true; // backward compatibility
        
        string iconName = Utility.GetChildText(n, "Icon", null);
        if (iconName != null)
        {
            // The icon file name is resolved inside the ItemTiles sprite folder.
            irsc.icon = Utility.LoadResource<Sprite>(string.Format("Data/Sprites/ItemTiles/{0}", iconName), true);
        }

        irsc.shotDelay = Utility.GetChildFloat(n, "ShotDelay", 0.1f);
        irsc.checkOnlyColider = Utility.GetChildBoolean(n, "CheckOnlyColider", false);

        // .//Effect matches Effect elements at any depth below n.
        XmlNodeList effects = n.SelectNodes(".//Effect");
        if (effects != null)
        {
            irsc.effects = new List<Effect>();
            for (int i = 0; i < effects.Count; i++)
            {
                XmlNode effect = effects[i];
                Effect resultEffect = new Effect();
                // Matching goes through ToLower, so "Attack" and "ATTACK" both give
                // EffectType.Attack.
                string effectTypeText = effect.InnerText;

                if (effectTypeText.ToLower().Equals("attack"))
                {
                    resultEffect.type = EffectType.Attack;
                }
                else if (effectTypeText.ToLower().Equals("retire"))
                {
                    resultEffect.type = EffectType.Retire;
                }
                else if (effectTypeText.ToLower().Equals("slow"))
                {
                    resultEffect.type = EffectType.Slow;
                }
                else if (effectTypeText.ToLower().Equals("knockback"))
                {
                    resultEffect.type = EffectType.KnockBack;
                }
                else if (effectTypeText.ToLower().Equals("action"))
                {
                    resultEffect.type = EffectType.Action;
                    resultEffect.effectSound = Utility.GetAttributeText(effect, "EffectSound");
                }
                else if (effectTypeText.ToLower().Equals("switchbytouch"))
                {
                    resultEffect.type = EffectType.SwitchByTouch;

                    if (effect.Attributes != null)
                    {
                        resultEffect.paramFloat = Utility.GetAttributeFloat(effect, "param0", -1);
                        resultEffect.paramInt = Utility.GetAttributeInt(effect, "param1", -1);
                    }
                }
                else if (effectTypeText.ToLower().Equals("switchbyserver"))
                {
                    resultEffect.type = EffectType.SwitchByServer;

                    if (effect.Attributes != null)
                    {
                        resultEffect.paramFloat = Utility.GetAttributeFloat(effect, "param0", -1);
                        resultEffect.paramInt = Utility.GetAttributeInt(effect, "param1", -1);
                    }
                }
                else if (effectTypeText.ToLower().Equals("switchimmediate"))
                {
                    resultEffect.type = EffectType.SwitchImmediate;

                    if (effect.Attributes != null)
                    {
                        resultEffect.paramFloat = Utility.GetAttributeFloat(effect, "param0", -1);
                        resultEffect.paramInt = Utility.GetAttributeInt(effect, "param1", -1);
                    }
                }
                else if (effectTypeText.ToLower().Equals("moving"))
                {
                    resultEffect.type = EffectType.Moving;

                    if (effect.Attributes != null)
                    {
                        string directionText = Utility.GetAttributeText(effect, "param0");

                        // Y is flipped as in checkDirection, so "up" yields Vector2.down. Any
                        // other text leaves paramVector2 at zero.
                        if (directionText.ToLower().Equals("right"))
                        {
                            resultEffect.paramVector2 = Vector2.right;
                        }
                        else if (directionText.ToLower().Equals("left"))
                        {
                            resultEffect.paramVector2 = Vector2.left;
                        }
                        else if (directionText.ToLower().Equals("up"))
                        {
                            resultEffect.paramVector2 = Vector2.down;
                        }
                        else if (directionText.ToLower().Equals("down"))
                        {
                            resultEffect.paramVector2 = Vector2.up;
                        }

                        resultEffect.paramInt = Utility.GetAttributeInt(effect, "param1", -1);
                        resultEffect.paramBool = Utility.GetAttributeBool(effect, "param2", false);
                    }
                }
                else if (effectTypeText.ToLower().Equals("hide"))
                {
                    resultEffect.type = EffectType.Hide;
                    resultEffect.effectSound = Utility.GetAttributeText(effect, "EffectSound");
                }
                else
                {
                    resultEffect.type = EffectType.Null;
                }

                // -1 when the attribute is absent. These two counts are read for every effect
                // type, including Null.
                resultEffect.effectOnEnterCount = Utility.GetAttributeInt(effect, "EffectOnEnter", -1);
                resultEffect.effectOnExitCount = Utility.GetAttributeInt(effect, "EffectOnExit", -1);
                irsc.effects.Add(resultEffect);
            }
        }

        XmlNodeList actions = n.SelectNodes(".//Action");
        if (actions != null)
        {
            irsc.actions = new List<Action>();
            for (int i = 0; i < actions.Count; i++)
            {
                XmlNode action = actions[i];
                Action resultAction = new Action();
                // The type comes from a Type child element, unlike Effect, whose type is its own
                // inner text.
                string actionTypeText = Utility.GetChildText(action, "Type", null);

                if (actionTypeText.ToLower().Equals("dialog"))
                {
                    resultAction.type = ActionType.DIALOG;
                }
                else if (actionTypeText.ToLower().Equals("giveitem"))
                {
                    resultAction.type = ActionType.GIVE_ITEM;
                }
                else if (actionTypeText.ToLower().Equals("warp"))
                {
                    resultAction.type = ActionType.WARP;
                }
                else if (actionTypeText.ToLower().Equals("animation"))
                {
                    resultAction.type = ActionType.ANIMATION;
                }
                else if (actionTypeText.ToLower().Equals("takeitem"))
                {
                    resultAction.type = ActionType.TAKE_ITEM;
                }
                else if (actionTypeText.ToLower().Equals("switchitemtile"))
                {
                    resultAction.type = ActionType.SWITCH_ITEM_TILE;
                }
                else if (actionTypeText.ToLower().Equals("triggerspawn"))
                {
                    resultAction.type = ActionType.TRIGGER_SPAWN;
                }
                else if (actionTypeText.ToLower().Equals("setflag"))
                {
                    resultAction.type = ActionType.SET_FLAG;
                }
                else if (actionTypeText.ToLower().Equals("unsetflag"))
                {
                    resultAction.type = ActionType.UNSET_FLAG;
                }
                else if (actionTypeText.ToLower().Equals("attack"))
                {
                    resultAction.type = ActionType.ATTACK;
                }
                else if (actionTypeText.ToLower().Equals("centerlabel"))
                {
                    resultAction.type = ActionType.CENTER_LABEL;
                }
                else if (actionTypeText.ToLower().Equals("wingame"))
                {
                    resultAction.type = ActionType.WIN_GAME;
                }
                else if (actionTypeText.ToLower().Equals("changeskin"))
                {
                    resultAction.type = ActionType.CHANGE_SKIN;
                }
                else if (actionTypeText.ToLower().Equals("teleport"))
                {
                    resultAction.type = ActionType.TELEPORT;
                }
                else if (actionTypeText.ToLower().Equals("clearenemy"))
                {
                    resultAction.type = ActionType.CLEAR_ENEMY;
                }
                else if (actionTypeText.ToLower().Equals("respawnplayers"))
                {
                    resultAction.type = ActionType.RESPAWN_PLAYERS;
                }
                else if (actionTypeText.ToLower().Equals("addtimer"))
                {
                    resultAction.type = ActionType.ADD_TIMER;
                }
                else if (actionTypeText.ToLower().Equals("gen"))
                {
                    resultAction.type = ActionType.GEN;
                }

                // Param stays null when absent, and ConditionPass defaults to true.
                resultAction.param = Utility.GetChildText(action, "Param", null);
                resultAction.conditionPass = Utility.GetChildBoolean(action, "ConditionPass", true);

                irsc.actions.Add(resultAction);
            }
        }

        irsc.isRandomAnimation = Utility.GetChildBoolean(n, "IsRandomAnimation", false);
        irsc.isAdditiveFX = Utility.GetChildBoolean(n, "IsAdditiveFX", false);
        irsc.isLayer3 = Utility.GetChildBoolean(n, "Layer3", false);
        irsc.scaleX = Utility.GetChildFloat(n, "XScaleRatio", 1);
        irsc.scaleY = Utility.GetChildFloat(n, "YScaleRatio", 1);
        irsc.reverse = Utility.GetChildBoolean(n, "Reverse", false);
        irsc.reverseY = Utility.GetChildBoolean(n, "ReverseY", false);
        irsc.rotationAngle = Utility.GetChildFloat(n, "RotationAngle", 0);
        irsc.playIndependence = Utility.GetChildBoolean(n, "PlayIndependence", false);
        irsc.animPrefab = Utility.GetChildText(n, "AnimPrefab", null);


        // SelectSingleNode with a bare name looks only at direct children of n.
        XmlNode eff = n.SelectSingleNode("EffectPrefab");
        if (eff != null)
        {
            irsc.effectPrefab = Utility.GetAttributeText(eff, "Prefab");
        }
        else
        {
            irsc.effectPrefab = null;
        }


        XmlNode movable = n.SelectSingleNode("IsMovableTile");
        if (movable != null)
        {
            // bool.Parse accepts only "true" or "false", in any case and with surrounding spaces;
            // any other text throws.
            irsc.isMovableTile = bool.Parse(movable.InnerText);
            irsc.moveMinusSpeed = Utility.GetAttributeInt(movable, "MinusSpeed", 0);
            // This runs after CanWalk was read, so a movable tile ends up walkable whatever
            // CanWalk said.
            if (irsc.isMovableTile) irsc.canWalk = (int)CanWalk.Can;
            irsc.soundAtMove = Utility.GetAttributeText(movable, "Sound");
        }
        else
        {
            irsc.isMovableTile = false;
            irsc.moveMinusSpeed = 0;
        }

        XmlNodeList shots = n.SelectNodes(".//Shot");
        for (int i = 0; i < shots.Count; i++)
        {
            XmlNode shot = shots[i];
            AnimationShot animationShot = new AnimationShot();
            // The Sprite attribute gets the ItemTiles folder prefix, and the sprites property
            // later loads from this path.
            animationShot.spriteName = "Data/Sprites/ItemTiles/" + Utility.GetAttributeText(shot, "Sprite");
            animationShot.effect = Utility.GetAttributeBool(shot, "Effect", true);

            if (shot.Attributes != null)
            {
                for (int j = 0; j < shot.Attributes.Count; j++)
                {
                    XmlAttribute att = shot.Attributes[j];
                    // Any attribute whose name starts with EffectArea counts, e.g. EffectArea0 and
                    // EffectArea1, taken in attribute order.
                    if (!att.Name.StartsWith("EffectArea")) continue;

                    if (animationShot.effectArea == null)
                    {
                        animationShot.effectArea = new List<Vector2>();
                    }

                    string[] pos = att.Value.Split(',');
                    if (pos.Length == 2)
                    {
                        // Example: "2,3" gives (2, -3). Values without exactly two comma parts are
                        // skipped, and non-integer parts make int.Parse throw.
                        animationShot.effectArea.Add(new Vector2(int.Parse(pos[0]), -int.Parse(pos[1])));
                    }
                }
            }

            animationShot.sound = Utility.GetAttributeText(shot, "Sound");
            // Duration 3 adds three copies; 0 or less adds none, dropping the shot.
            int duration = Utility.GetAttributeInt(shot, "Duration", 1);
            for (int j = 0; j < duration; j++)
            {
                irsc.shots.Add(animationShot);
                // AnimationShot is a struct, so clearing sound after the first Add changes only
                // the later copies. The effectArea list reference is shared by every copy.
                animationShot.sound = null;
            }
        }

        XmlNodeList cds = n.SelectNodes(".//CheckDirection");
        if (cds != null)
        {
            for (int i = 0; i < cds.Count; i++)
            {
                // Same flipped mapping as the Moving effect; unrecognised text adds nothing.
                string cdType = Utility.GetAttributeText(cds[i], "Direction").ToLower();

                if (cdType.Equals("right"))
                {
                    irsc.checkDirection.Add(Vector2.right);
                }
                else if (cdType.Equals("left"))
                {
                    irsc.checkDirection.Add(Vector2.left);
                }
                else if (cdType.Equals("up"))
                {
                    irsc.checkDirection.Add(Vector2.down);
                }
                else if (cdType.Equals("down"))
                {
                    irsc.checkDirection.Add(Vector2.up);
                }
            }
        }

        string canWalkMission = Utility.GetChildText(n, "CanWalkMission", null);
        // Text other than "mode37havekey", in any case, leaves the default CanWalkMission.Null.
        if (canWalkMission == null) irsc.canWalkMission = CanWalkMission.Null;
        else if (canWalkMission.ToLower().Equals("mode37havekey")) irsc.canWalkMission = CanWalkMission.Mode37HaveKey;

        irsc.activeSound = Utility.GetChildText(n, "ActiveSound", null);

        irsc.colliderPosX = Utility.GetChildInt(n, "ColliderPosX", 0);
        irsc.colliderPosY = Utility.GetChildInt(n, "ColliderPosY", 0);
        irsc.colliderSizeX = Utility.GetChildInt(n, "ColliderSizeX", 1);
        irsc.colliderSizeY = Utility.GetChildInt(n, "ColliderSizeY", 1);
        irsc.colliderSizeFloatX = Utility.GetChildFloat(n, "ColliderSizeFloatX", -1);
        irsc.colliderSizeFloatY = Utility.GetChildFloat(n, "ColliderSizeFloatY", -1);

        irsc.colliderPos2X = Utility.GetChildInt(n, "ColliderPos2X", 0);
        irsc.colliderPos2Y = Utility.GetChildInt(n, "ColliderPos2Y", 0);
        irsc.colliderSize2X = Utility.GetChildFloat(n, "ColliderSize2X", 0f);
        irsc.colliderSize2Y = Utility.GetChildFloat(n, "ColliderSize2Y", 0f);

        irsc.playOnce = Utility.GetChildBoolean(n, "PlayOnce", false);
        irsc.callActionAfterAllPlay = Utility.GetChildBoolean(n, "CallActionAfterAllPlay", false);

        irsc.passiveEffectSound = Utility.GetChildText(n, "PassiveEffectSound", null);
        irsc.passiveEffectSoundOffset = Utility.GetChildFloat(n, "PassiveEffectSoundOffset", 0f);

        irsc.spawnEffectSound = Utility.GetChildText(n, "SpawnEffectSound", null);
        // Delay and PlaySingle are attributes of the same SpawnEffectSound element. Without that
        // element the delay stays 0; with it but no Delay attribute, the delay is -1.
        XmlNode seffectsound = n.SelectSingleNode("SpawnEffectSound");
        if (seffectsound != null)
        {
            irsc.spawnEffectSoundDelay = Utility.GetAttributeFloat(seffectsound, "Delay", -1);
            irsc.playSoundSingle = Utility.GetAttributeBool(seffectsound, "PlaySingle", false);
        }

        irsc.drawingModeItemID = Utility.GetChildInt(n, "DrawingModeItemID", -1);


        XmlNode gameSpriteNode = n.SelectSingleNode("GameSprite");
        if (gameSpriteNode != null)
        {
            // The element's presence alone turns useGameSprite on.
            irsc.useGameSprite = true;
            irsc.gameSpriteName = Utility.GetAttributeText(gameSpriteNode, "Name");
            irsc.gameSpriteAction = Utility.GetAttributeText(gameSpriteNode, "Action");
        }

        irsc.offsetX = Utility.GetChildInt(n, "OffsetX", 0);
        irsc.offsetY = Utility.GetChildInt(n, "OffsetY", 0);
        irsc.sizeX = Utility.GetChildInt(n, "SizeX", 1);
        irsc.sizeY = Utility.GetChildInt(n, "SizeY", 1);

        XmlNode fusion = n.SelectSingleNode("FusionOnPush");
        if (fusion != null)
        {
            irsc.withTile = Utility.GetAttributeInt(fusion, "WithTile", -1);
            irsc.newTile = Utility.GetAttributeInt(fusion, "NewTile", -1);
            irsc.fusionSound = Utility.GetAttributeText(fusion, "FusionSound");
        }

        XmlNode seperate = n.SelectSingleNode("SeperateOnPush");
        if (seperate != null)
        {
            irsc.originTile = Utility.GetAttributeInt(seperate, "OriginTile", -1);
            irsc.pushTile = Utility.GetAttributeInt(seperate, "PushTile", -1);
        }

        irsc.resetable = Utility.GetChildInt(n, "Resetable", -1);          

        irsc.checkPenetrate = Utility.GetChildBoolean(n, "CheckPenetrate", false);
        irsc.canNotPenetrate = Utility.GetChildBoolean(n, "CanNotPenetrate", false);

        // Defaults to true, unlike most flags read here.
        irsc.interactable = Utility.GetChildBoolean(n, "Interactable", true);
        
        XmlNodeList cfics = n.SelectNodes(".//InteractableDirection");
        if (cfics != null)
        {
            for (int i = 0; i < cfics.Count; i++)
            {
                // Unrecognised direction text adds nothing to the list.
                string cdType = Utility.GetAttributeText(cfics[i], "Direction").ToLower();

                if (cdType.Equals("up"))
                {
                    irsc.interactableDirection.Add(Vector2.up);
                }
                else if (cdType.Equals("down"))
                {
                    irsc.interactableDirection.Add(Vector2.down);
                }
                else if (cdType.Equals("left"))
                {
                    irsc.interactableDirection.Add(Vector2.left);
                }
                else if (cdType.Equals("right"))
                {
                    irsc.interactableDirection.Add(Vector2.right);
                }
            }
        }

        irsc.ignoreCheckDirection = n.SelectSingleNode("IgnoreCheckDirection") != null;
        irsc.ignoreWhenDiscoverd = n.SelectSingleNode("IgnoreWhenDiscoverd") != null;
        return irsc;
    }

    //  Properties...
    public bool isBonusMineral
    {
        // Covers the four IDs 6000 through 6003 inclusive.
        get { return id >= 6000 && id <= 6003; }
    }

    //  Methods...
    public bool IsEffectNow(float roomTime)
    {
        // With no delay or no shots, the tile counts as always active.
        if (shotDelay < float.Epsilon || shots.Count == 0) return true;

        // Example: shotDelay 0.1, 4 shots, roomTime 0.95 gives 9.5 % 4 = 1.5, so index 1, and the
        // cycle repeats every 0.4 seconds. roomTime is expected to be non-negative, since a
        // negative value gives a negative index.
        int shotIndex = (int)((roomTime / shotDelay) % shots.Count);
        AnimationShot shot = shots[shotIndex];

        return shot.effect ?? true;
    }

    public List<Vector2> GetEffectPosList(float roomTime)
    {
        if (shotDelay < float.Epsilon || shots.Count == 0) return null;

        // Uses the same index formula as IsEffectNow, so both methods refer to the same shot for a
        // given roomTime. A null result can mean no timing or a shot without EffectArea cells.
        int shotIndex = (int)((roomTime / shotDelay) % shots.Count);

        return shots[shotIndex].effectArea;
    }

    public bool UseCollider()
    {
        if (effects == null) return false;

        for (int i = 0; i < effects.Count; i++)
        {
            // Only the Switch types and Null fail this test.
            if (effects[i].type == EffectType.Attack ||
                effects[i].type == EffectType.Slow ||
                effects[i].type == EffectType.KnockBack ||
                effects[i].type == EffectType.Moving ||
                effects[i].type == EffectType.Retire ||
                effects[i].type == EffectType.Action ||
                effects[i].type == EffectType.Hide)
            {
                return true;
            }
        }

        return false;
    }

    //  Inner Classes
    public class Effect
    {
        public EffectType type;

        public int paramInt;
        public float paramFloat;
        public Vector2 paramVector2;
        public bool paramBool;

        public string effectSound;
        /// <summary>
        /// These stay -1 when EffectOnEnter or EffectOnExit is absent.
        /// </summary>
        public int effectOnEnterCount = -1;
        public int effectOnExitCount = -1;
    }

    public class Action
    {
        public ActionType type;
        public bool conditionPass;
        public string param;
    }

    public Sprite[] sprites
    {
        get
        {
            // Built once on first read, with one LoadResource call per shots entry, repeated paths
            // included. Later changes to shots are not reflected in the cached array.
            if (_sprites == null)
            {
                _sprites = new Sprite[shots.Count];
                for (int i = 0; i < shots.Count; ++i)
                {
                    _sprites[i] = Utility.LoadResource<Sprite>(shots[i].spriteName, true);
                }
            }
            return _sprites;
        }
    }
}

/*
 * Holds one unit definition read from an XML node. LoadFrom parses the ID attribute and many
 * optional child elements into public fields, each with its own default when the element is
 * absent. The unit's sprite sheet is created from spriteName on demand, by either the sprite
 * property or LoadJson, and the same ResourceSprite instance is kept afterwards. ReleaseSprite
 * passes through to that instance, so its texture and frame sprites can be freed and rebuilt
 * later. Static helpers classify unit ids by fixed numeric values.
 */
using System.Xml;
using UnityEngine;

public class ResourceUnit : ResourceBase
{
    // TUnit.type 의 값
    public static class Type
    {
        public const int Object = 5;
    }

    /// <summary>
    /// Names of movement patterns. movePattern holds the raw MovePattern text, left null when the
    /// element is absent, and LoadFrom does not check it against these values.
    /// </summary>
    public static class MovePattern
    {
        public static string    HOLD = "HOLD";
        public static string    RANDOM = "RANDOM";
        public static string    POINT = "POINT";
        public static string    PATROL = "PATROL";

        public static string    POINTS = "POINTS";
    }

    public int hp;
    public int mp;
    public int moveSpeed;

    public string spriteName;
    public string prefabName;
    public bool isPrefab;
    /// <summary>
    /// Filled the first time the sprite property or LoadJson runs, then reused.
    /// </summary>
    public ResourceSprite _sprite;

    public bool ignoreUpdate;
    public bool isItemUnit;

    public float colliderWidth;
    public float colliderHeight;
    public float colliderPosX;
    public float colliderPosY;

    /// <summary>
    /// Stays zero unless MoveOneWay names one of the four directions.
    /// </summary>
    public Vector2 autoMoveDir = Vector2.zero;

    public float scale;

    public int exp;

    public float wingOffsetStopY;
    public float wingOffsetMovingY;

    public bool isAutoMove;
    public float speedTerm;
    public int maxSpeed;

    public bool useTinyUnitPrefab;

    public bool isDF1Unit;

    public bool isDF2EP1NormUnit;
    public bool isDF2EP1HardUnit;

    public bool isDF2EP2NormUnit;
    public bool isDF2EP2HardUnit;

    public bool isDF2EP3NormUnit;
    public bool isDF2EP3HardUnit;

    public bool isDF2EX1NormUnit;
    public bool isDF2EX1HardUnit;

    public bool isDF2EX2NormUnit;
    public bool isDF2EX2HardUnit;

    public bool isDF2EX3NormUnit;
    public bool isDF2EX3HardUnit;

    public bool isDF2EX4NormUnit;
    public bool isDF2EX4HardUnit;

    public bool isBoss;
    public string bossPhoto;

    public bool disableShadow;

    public bool isNoAttack;
    public bool attackable;

    public float xOffset;
    public float yOffset;
    public float zOffset;

    public int clientAI;

    public bool useUnitEffect;
    public bool canBeStunned;

    public string soundAtDead;
    public string spawnAction;
    public string deadAction;
    public string deadSound;
    public string spawnSound;
    public bool colorChanged;

    public Color NPCNameColor = Color.yellow;
    public Color NPCNameOutlineColor = Color.black;
    public bool showNPCNameTag;

    public string movePattern;

    public bool ignoreWarning;

    public bool showHPBarAlways;

    /// <summary>
    /// Private, so instances come only from LoadFrom.
    /// </summary>
    private ResourceUnit(int id) : base(id) { }

    /// <summary>
    /// Creating the ResourceSprite parses its JSON at once. Its texture is loaded later, when an
    /// action is first requested.
    /// </summary>
    public ResourceSprite sprite
    {
        get
        {
            if (_sprite != null)
                return _sprite;
            
            return _sprite = new ResourceSprite(spriteName);
        }
    }

    /// <summary>
    /// True when any one of the fifteen episode flags read in LoadFrom is set.
    /// </summary>
    public bool isDFUnit
    {
        get
        {
            return isDF1Unit || isDF2EP1NormUnit || isDF2EP1HardUnit || isDF2EP2NormUnit || isDF2EP2HardUnit || isDF2EP3NormUnit || isDF2EP3HardUnit || isDF2EX1NormUnit || isDF2EX1HardUnit || isDF2EX2NormUnit || isDF2EX2HardUnit || isDF2EX3NormUnit || isDF2EX3HardUnit || isDF2EX4NormUnit || isDF2EX4HardUnit;
        }
    }

    /// <summary>
    /// Both ranges include their ends: 912–935 covers 24 ids and 5776–5798 covers 23, so 935
    /// returns true and 936 returns false.
    /// </summary>
    public static bool IsTinyFish(int id)
    {
        return (912 <= id && id <= 935) || (5776 <= id && id <= 5798);
    }

    /// <summary>
    /// Matches exactly the two ids 5723 and 5724.
    /// </summary>
    public static bool IsMannequin(int id)
    {
        return (5723 == id) || (5724 == id);
    }

    /// <summary>
    /// The ID attribute must be present and hold an integer, otherwise construction throws. Every
    /// other field falls back to the default passed to its Utility getter.
    /// </summary>
    public static ResourceUnit LoadFrom(XmlNode n)
    {
        ResourceUnit ru = new ResourceUnit(int.Parse(n.Attributes["ID"].InnerText));
        // name comes from the base class and holds the localized form of the Name element.
        ru.name = LocalizerUtility.Localized(Utility.GetChildText(n, "Name", string.Empty));
        ru.spriteName = Utility.GetChildText(n, "Sprite", string.Empty);
        ru.prefabName = Utility.GetChildText(n, "Prefab", null);
        // isPrefab is true only for a non-empty Prefab element; an absent element leaves
        // prefabName null.
        if (!Utility.IsNullOrEmpty(ru.prefabName))
        {
            ru.isPrefab = true;
        }
        // HP and MP default to -1 when the element is absent.
        ru.hp = Utility.GetChildInt(n, "HP", -1);
        ru.mp = Utility.GetChildInt(n, "MP", -1);
        // Units with no MoveSpeed element move at 190.
        ru.moveSpeed = Utility.GetChildInt(n, "MoveSpeed", 190);
        ru.ignoreUpdate = Utility.GetChildBoolean(n, "IgnoreUpdate", false);
        ru.isItemUnit = Utility.GetChildBoolean(n, "ItemUnit", false);
        // The collider defaults to 30 by 30 at offset zero.
        ru.colliderWidth = Utility.GetChildFloat(n, "ColliderWidth", 30f);
        ru.colliderHeight = Utility.GetChildFloat(n, "ColliderHeight", 30f);
        ru.colliderPosX = Utility.GetChildFloat(n, "ColliderPosX", 0f);
        ru.colliderPosY = Utility.GetChildFloat(n, "ColliderPosY", 0f);
        ru.scale = Utility.GetChildFloat(n, "Scale", 1f);
        ru.exp = Utility.GetChildInt(n, "EXP", 0);
        ru.wingOffsetStopY = Utility.GetChildFloat(n, "WingOffsetStopY", 0f);
        ru.wingOffsetMovingY = Utility.GetChildFloat(n, "WingOffsetMovingY", 0f);

		ru.useTinyUnitPrefab = Utility.GetChildBoolean(n, "UseTinyUnitPrefab", false);
		ru.isDF1Unit = Utility.GetChildBoolean(n, "DF1", false);
		ru.isDF2EP1NormUnit = Utility.GetChildBoolean(n, "DF2EP1NORM", false);
		ru.isDF2EP1HardUnit = Utility.GetChildBoolean(n, "DF2EP1HARD", false);
		ru.isDF2EP2NormUnit = Utility.GetChildBoolean(n, "DF2EP2NORM", false);
		ru.isDF2EP2HardUnit = Utility.GetChildBoolean(n, "DF2EP2HARD", false);
		ru.isDF2EP3NormUnit = Utility.GetChildBoolean(n, "DF2EP3NORM", false);
		ru.isDF2EP3HardUnit = Utility.GetChildBoolean(n, "DF2EP3HARD", false);
		ru.isDF2EX1NormUnit = Utility.GetChildBoolean(n, "DF2EX1NORM", false);
		ru.isDF2EX1HardUnit = Utility.GetChildBoolean(n, "DF2EX1HARD", false);
		ru.isDF2EX2NormUnit = Utility.GetChildBoolean(n, "DF2EX2NORM", false);
		ru.isDF2EX2HardUnit = Utility.GetChildBoolean(n, "DF2EX2HARD", false);
		ru.isDF2EX3NormUnit = Utility.GetChildBoolean(n, "DF2EX3NORM", false);
		ru.isDF2EX3HardUnit = Utility.GetChildBoolean(n, "DF2EX3HARD", false);
		ru.isDF2EX4NormUnit = Utility.GetChildBoolean(n, "DF2EX4NORM", false);
		ru.isDF2EX4HardUnit = Utility.GetChildBoolean(n, "DF2EX4HARD", false);
		ru.isBoss = Utility.GetChildBoolean(n, "IsBoss", false);
		ru.bossPhoto = Utility.GetChildText(n, "BossPhoto", string.Empty);

        ru.isAutoMove = Utility.GetChildBoolean(n, "AutoMove", false);

        // Only the exact, case-sensitive values NORTH, SOUTH, EAST and WEST set a direction. Any
        // other text leaves autoMoveDir at zero.
        var moveOneway = Utility.GetChildText(n, "MoveOneWay", string.Empty);

        if(!Utility.IsNullOrEmpty(moveOneway))
        {
            if (moveOneway == "NORTH")
                ru.autoMoveDir = Vector2.up;
            else if (moveOneway == "SOUTH")
                ru.autoMoveDir = Vector2.down;
            else if (moveOneway == "EAST")
                ru.autoMoveDir = Vector2.right;
            else if (moveOneway == "WEST")
                ru.autoMoveDir = Vector2.left;
        }

        ru.maxSpeed = Utility.GetChildInt(n, "MaxSpeed", 0);
        ru.speedTerm = Utility.GetChildFloat(n, "SpeedTerm", 0f);

        ru.disableShadow = Utility.GetChildBoolean(n, "DisableShadow", false);
        ru.isNoAttack = Utility.GetChildBoolean(n, "IsNoAttack", false);
        // Attackable defaults to true and is read separately from IsNoAttack; the two flags are
        // not reconciled here.
        ru.attackable = Utility.GetChildBoolean(n, "Attackable", true);

        ru.xOffset = Utility.GetChildFloat(n, "XOffset", 0f);
        ru.yOffset = Utility.GetChildFloat(n, "YOffset", 0f);
        ru.zOffset = Utility.GetChildFloat(n, "ZOffset", 0f);

        // -1 marks a unit with no ClientAI element.
        ru.clientAI = Utility.GetChildInt(n, "ClientAI", -1);

        // These two flags and ColorChanged default to true, unlike most booleans here.
        ru.useUnitEffect = Utility.GetChildBoolean(n, "UseUnitEffect", true);
        ru.canBeStunned = Utility.GetChildBoolean(n, "CanBeStunned", true);

        ru.soundAtDead = Utility.GetChildText(n, "SoundAtDead", null);

        ru.spawnAction = Utility.GetChildText(n, "SpawnAction", null);
        ru.spawnSound = Utility.GetChildText(n, "SpawnSound", null);

        ru.deadAction = Utility.GetChildText(n, "DeadAction", null);
        ru.deadSound = Utility.GetChildText(n, "DeadSound", null);
        ru.colorChanged = Utility.GetChildBoolean(n, "ColorChanged", true);

        // Only a six-character value is converted with HexToColor. A value of any other length
        // keeps the field's initial yellow, and an absent element sets yellow explicitly.
        string NPCColor = Utility.GetChildText(n, "NPCNameColor", null);
        if (NPCColor != null)
        {
            if (NPCColor.Length == 6)
            ru.NPCNameColor = Utility.HexToColor( NPCColor );
        }
        else
        {
            ru.NPCNameColor = Color.yellow;
        }

        // Same rule for the outline: six characters are converted, anything else keeps black.
        string NPCOutlineColor = Utility.GetChildText(n, "NPCNameOutlineColor", null);
        if (NPCOutlineColor != null)
        {
            if (NPCOutlineColor.Length == 6)
            ru.NPCNameOutlineColor = Utility.HexToColor( NPCOutlineColor );
        }
        else
        {
            ru.NPCNameOutlineColor = Color.black;
        }

        ru.showNPCNameTag = Utility.GetChildBoolean(n, "ShowNPCNameTag", false);

        ru.movePattern = Utility.GetChildText(n, "MovePattern", null);

        ru.ignoreWarning = Utility.GetChildBoolean(n, "IgnoreWarning", false);

        ru.showHPBarAlways = Utility.GetChildBoolean(n, "ShowHPBarAlways", false);

        return ru;
    }

    /// <summary>
    /// Creates the sprite sheet ahead of use, matching what the sprite property does lazily.
    /// </summary>
    public void LoadJson()
    {
        if (_sprite == null)
            _sprite = new ResourceSprite(spriteName);
    }

    /// <summary>
    /// Does nothing if the sheet was never created. _sprite is not cleared, so later requests reuse
    /// the same instance and rebuild its frames.
    /// </summary>
    public void ReleaseSprite()
    {
        if (_sprite != null)
            _sprite.ReleaseSprite();
    }
}

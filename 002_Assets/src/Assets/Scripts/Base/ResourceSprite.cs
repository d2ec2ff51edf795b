/*
 * Describes one sprite sheet as a set of named animation actions, each a list of frame rectangles
 * with timing, flip, offset and shadow settings read from JSON. The name-based constructors parse
 * a JSON text resource into actions whose frames hold rectangles only, falling back to a shared
 * default definition chosen by name prefix. The sheet texture is loaded and cut into Unity sprites
 * later, by InitAction, which TryGetAction and InitActionsAll reach. ReleaseSprite drops the
 * texture and the frame sprites but keeps the parsed rectangles, so a later InitAction rebuilds
 * them. The constructor that takes a ready texture builds every sprite at once. Names starting
 * with "human_" also get a RideSprite that loads three directional ride images by numeric id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

public class ResourceSprite
{
    private const string HUMAN_SPRITE_DOWN_PATH             = "Data/Sprites/Ride/Ride_Human/human_{0}_Ride_Down.png";
    private const string HUMAN_SPRITE_UP_PATH               = "Data/Sprites/Ride/Ride_Human/human_{0}_Ride_Up.png";
    private const string HUMAN_SPRITE_LEFT_PATH             = "Data/Sprites/Ride/Ride_Human/human_{0}_Ride_Left.png";

    private const string DEFAULT_PATH                       = "Data/Sprites/";
    private const string DEFAULT_TILE_PATH                  = "Data/Sprites/ItemTiles/";

    /// <summary>
    /// Shadow size and position for an action, read from the four shadow keys of the action's JSON
    /// or taken from the default set in Action.
    /// </summary>
    public class Shadow
    {
        public float scaleX;
        public float scaleY;
        public float offsetX;
        public float offsetY;

        public Shadow(float scaleX, float scaleY, float offsetX = 0f, float offsetY = 0f)
        {
            this.scaleX = scaleX;
            this.scaleY = scaleY;
            this.offsetX = offsetX;
            this.offsetY = offsetY;
        }
    }

    /// <summary>
    /// One animation frame. rect is the frame's area on the sheet with y measured from the top,
    /// sprite is the cut-out Unity sprite, and delayTime is in seconds.
    /// </summary>
    public class Shot
    {
        public Rect rect;
        public Sprite sprite;
        public float delayTime;
        public bool xFlip;
        public bool yFlip;
        public float xOffset;
        public float yOffset;

        public Shot(Rect rect, Sprite sprite, float delayTime, bool xFlip = false, bool yFlip = false, float xOffset = 0f, float yOffset = 0f)
        {
            this.rect = rect;
            this.sprite = sprite;
            this.delayTime = delayTime;
            this.xFlip = xFlip;
            this.yFlip = yFlip;
            this.xOffset = xOffset;
            this.yOffset = yOffset;
        }

        /// <summary>
        /// Two-argument form: zero delay, no flip and no offset.
        /// </summary>
        public Shot(Rect rect, Sprite sprite) : this(rect, sprite, 0f)
        {
        }
    }

    /// <summary>
    /// inited is true once every shot has a sprite; InitAction skips actions that are already
    /// inited, and ReleaseSprite sets the flag back to false.
    /// </summary>
    public class Action
    {
        public string           name;
        public float            delayTime;
        public List<Shot>       shots = new List<Shot>();
        /// <summary>
        /// Kept whenever the action's JSON has no shadowScaleX key.
        /// </summary>
        public Shadow           shadow = new Shadow(0.35f, 0.15f, 0f, -3f);
        public bool             inited;
    }

    public class RideSprite
    {
        private int _id;

        private Sprite _humanDownSprite;
        private Sprite _humanUpSprite;
        private Sprite _humanLeftSprite;

        /// <summary>
        /// Each ride getter loads its image on first access and caches it, e.g. id 200 gives
        /// human_200_Ride_Down.png. A null result is not cached, so the load is tried again on the
        /// next access.
        /// </summary>
        public Sprite humanDownSprite
        {
            get
            {
                if (_humanDownSprite != null)
                    return _humanDownSprite;

                _humanDownSprite = Utility.LoadResource<Sprite>(string.Format(HUMAN_SPRITE_DOWN_PATH, _id), true);
                return _humanDownSprite;
            }
        }

        public Sprite humanUpSprite
        {
            get
            {
                if (_humanUpSprite != null)
                    return _humanUpSprite;

                _humanUpSprite = Utility.LoadResource<Sprite>(string.Format(HUMAN_SPRITE_UP_PATH, _id), true);
                return _humanUpSprite;
            }
        }

        public Sprite humanLeftSprite
        {
            get
            {
                if (_humanLeftSprite != null)
                    return _humanLeftSprite;
                
                _humanLeftSprite = Utility.LoadResource<Sprite>(string.Format(HUMAN_SPRITE_LEFT_PATH, _id), true);
                return _humanLeftSprite;
            }
        }

        public RideSprite(int id)
        {
            _id = id;
        }
    }

    public string sourceName;

    /// <summary>
    /// Keyed by trimmed action name and filled once, by InitJson or by the texture constructor.
    /// </summary>
    public Dictionary<string, Action> actions = new Dictionary<string, Action>();
    private Texture2D texture;

    public RideSprite rideSprite;

    /// <summary>
    /// A type equal to the ITEM tile type reads JSON and texture from the ItemTiles folder; any
    /// other value uses Data/Sprites/.
    /// </summary>
    public ResourceSprite(string name, int type)
    {
        var path = DEFAULT_PATH;
        if (type == (int)WorldSpecificFormatter.TileType.ITEM)
            path = DEFAULT_TILE_PATH;

        Init(name, path);
    }

    public ResourceSprite(string name)
    {
        Init(name, DEFAULT_PATH);
    }
    
    /// <summary>
    /// Builds from JSON text and an already loaded texture, so every shot gets its sprite here and
    /// each action is marked inited. sourceName, _name and _path stay unset and _jsonInited stays
    /// false, so ReleaseSprite returns without clearing anything on such an instance.
    /// </summary>
    public ResourceSprite(string text, Texture2D texture)
    {
        this.texture = texture;
        var json = JSON.Parse(text);
        
        var jsonActions = json["actions"] as JSONArray;

        if (jsonActions == null)
        {
            Utility.LogWarning("Actions is null");
            return;
        }

        for (int i = 0; i < jsonActions.Count; i++)
        {
            var jsonAction = jsonActions[i];

            var action = new Action();
            // delayTime holds an integer number of milliseconds and is turned into seconds, e.g.
            // "150" becomes 0.15. int.Parse throws if the key is missing or not an integer.
            action.delayTime = int.Parse(jsonAction["delayTime"].Value) / 1000f;
            action.name = jsonAction["name"].Value.Trim();

            action.inited = true;

            // Once shadowScaleX is present, all four shadow keys are needed. Invariant culture
            // makes "0.35" parse the same under any system locale.
            if(jsonAction["shadowScaleX"] != null)
            {
                action.shadow = new Shadow(float.Parse(jsonAction["shadowScaleX"].Value, System.Globalization.CultureInfo.InvariantCulture), float.Parse(jsonAction["shadowScaleY"].Value, System.Globalization.CultureInfo.InvariantCulture), float.Parse(jsonAction["shadowOffsetX"].Value, System.Globalization.CultureInfo.InvariantCulture), float.Parse(jsonAction["shadowOffsetY"].Value, System.Globalization.CultureInfo.InvariantCulture));
            }

            var jsonShots = jsonAction["shots"] as JSONArray;


            for (int j = 0; j < jsonShots.Count; j++)
            {
                var jsonShot = jsonShots[j];

                var x = jsonShot["x"].AsFloat;
                var y = jsonShot["y"].AsFloat;
                var width = jsonShot["width"].AsFloat;
                var height = jsonShot["height"].AsFloat;
                var delay = action.delayTime;

                var xFlip = false;
                var yFlip = false;
                var xOffset = 0f;
                var yOffset = 0f;

                // Flip and offset values are read only when the shot has a "delay" key. Without
                // it, the shot keeps the action's delay and has no flip or offset.
                if(jsonShot["delay"] != null)
                {
                    delay = int.Parse(jsonAction["delayTime"].Value) / 1000f;
                    xFlip = jsonShot["flipX"].AsBool;
                    yFlip = jsonShot["flipY"].AsBool;
                    xOffset = jsonShot["offsetX"].AsFloat;
                    yOffset = jsonShot["offsetY"].AsFloat;
                }

                // JSON y counts from the sheet's top and Unity rects count from its bottom, so y
                // is flipped. With a texture 256 pixels high, y 0 and height 32 give a rect
                // starting at 224. The pivot is the frame centre, and the stored Shot keeps the
                // unflipped JSON rect.
                var sprite = Sprite.Create(texture, new Rect(x, texture.height - (y + height), width, height), new Vector2(0.5f, 0.5f));
                var shot = new Shot(new Rect(x, y, width, height), sprite, delay, xFlip, yFlip, xOffset, yOffset);
                action.shots.Add(shot);
            }

            // Dictionary.Add throws on a repeated action name, which stops the load.
            actions.Add(action.name, action);
        }
    }

    private string _path;
    private string _name;
    public string name { get { return _name; } }

    private bool _jsonInited;

    /// <summary>
    /// Name and path are stored before InitJson because InitJson builds its file path from them. A
    /// null name leaves the instance with no actions.
    /// </summary>
    private void Init(string name, string path = DEFAULT_PATH)
    {
        if (name == null)
            return;

        _path = path;
        _name = name;

        InitJson();

        if (name.StartsWith("human_"))
        {
            int id = -1;

            // The ride id is the number after the six-character "human_" prefix of the file name,
            // e.g. "human_200" gives 200.
            int.TryParse(Path.GetFileNameWithoutExtension(name).Substring(6), out id);

            if (id != -1)
            {
                rideSprite = new RideSprite(id);
            }
        }
    }

    /// <summary>
    /// Parses the action list once. Shots get rectangles but no sprites; InitAction creates the
    /// sprites later. _jsonInited becomes true only after every action is added, so any early
    /// return leaves it false.
    /// </summary>
    private void InitJson()
    {
        if (_jsonInited)
            return;

        // The file name is the sheet name without its extension, plus ".txt", under _path.
        string text = Utility.LoadResource<string>(string.Format(_path + "{0}.txt", Path.GetFileNameWithoutExtension(_name)), true);

        if (Utility.IsNullOrEmpty(text))
        {
            string fileName = null;

            // When the sheet's own text is missing, a shared default definition is chosen by name
            // prefix. Names with none of these prefixes end up with no actions.
            if (_name.StartsWith("aooni_") || _name.StartsWith("zombie_"))
            {
                fileName = "aooni_107";
            }
            else if (_name.StartsWith("hiroshi_") || _name.StartsWith("human_"))
            {
                fileName = "human_200";
            }
            else if (_name.StartsWith("arrow_"))
            {
                fileName = "Skill_Bow_Arrow";
            }
            else
            {
                return;
            }

            var textAsset = Resources.Load(string.Format("Data/DefaultSprites/{0}", fileName), typeof(TextAsset)) as TextAsset;

            if(textAsset == null || Utility.IsNullOrEmpty(textAsset.text))
            {
                Utility.LogWarning(string.Format("ResourceSprite(name={0}) failed to load textasset", _name));
                return;
            }

            text = textAsset.text;
        }

        var json = JSON.Parse(text);
        
        if (json == null)
        {
            Utility.LogWarning(_name + " file Json Parse Fail");
            return;
        }
        
        // sourceName names the image that InitTexture later loads for this sheet.
        sourceName = json["sourceName"].Value;
        
        var jsonActions = json["actions"] as JSONArray;

        if (jsonActions == null)
        {
            Utility.LogWarning("Actions is null");
            return;
        }

        for (int i = 0; i < jsonActions.Count; i++)
        {
            var jsonAction = jsonActions[i];

            var action = new Action();
            action.delayTime = int.Parse(jsonAction["delayTime"].Value) / 1000f;
            action.name = jsonAction["name"].Value.Trim();

            if (jsonAction["shadowScaleX"] != null)
            {
                action.shadow = new Shadow(float.Parse(jsonAction["shadowScaleX"].Value, System.Globalization.CultureInfo.InvariantCulture), float.Parse(jsonAction["shadowScaleY"].Value, System.Globalization.CultureInfo.InvariantCulture), float.Parse(jsonAction["shadowOffsetX"].Value, System.Globalization.CultureInfo.InvariantCulture), float.Parse(jsonAction["shadowOffsetY"].Value, System.Globalization.CultureInfo.InvariantCulture));
            }

            var jsonShots = jsonAction["shots"] as JSONArray;

            for (int j = 0; j < jsonShots.Count; j++)
            {
                var jsonShot = jsonShots[j];

                var x = jsonShot["x"].AsFloat;
                var y = jsonShot["y"].AsFloat;
                var width = jsonShot["width"].AsFloat;
                var height = jsonShot["height"].AsFloat;
                var delay = action.delayTime;

                var xFlip = false;
                var yFlip = false;
                var xOffset = 0f;
                var yOffset = 0f;

                if (jsonShot["delay"] != null)
                {
                    delay = int.Parse(jsonAction["delayTime"].Value) / 1000f;
                    xFlip = jsonShot["flipX"].AsBool;
                    yFlip = jsonShot["flipY"].AsBool;
                    xOffset = jsonShot["offsetX"].AsFloat;
                    yOffset = jsonShot["offsetY"].AsFloat;
                }

                // The sprite stays null here; InitAction cuts it from the texture on demand.
                var shot = new Shot(new Rect(x, y, width, height), null, delay, xFlip, yFlip, xOffset, yOffset);
                action.shots.Add(shot);
            }

            actions.Add(action.name, action);
        }

        _jsonInited = true;
    }

    /// <summary>
    /// Loads the PNG named by sourceName from the same folder as the JSON. Point filtering keeps
    /// pixel edges sharp when the sprite is scaled. On failure the texture stays null and
    /// InitAction builds nothing.
    /// </summary>
    private void InitTexture()
    {
        texture = Utility.LoadResource<Texture2D>(string.Format(_path + "{0}.png", Path.GetFileNameWithoutExtension(sourceName)), false);

        if (texture == null)
        {
            Utility.LogWarning(string.Format("ResourceSprite(name={0}) failed to load texture(name={1})", _name, sourceName));
            return;
        }

        texture.filterMode = FilterMode.Point;
    }

    /// <summary>
    /// Copies the values into a list first, then builds the sprites for every action.
    /// </summary>
    public void InitActionsAll()
    {
        var actionsList = new List<Action>(actions.Values);

        for (int i = 0; i < actionsList.Count; i++)
        {
            var action = actionsList[i];
            InitAction(action);
        }
    }

    /// <summary>
    /// Loads the texture on first need. If the texture still can't load, the action stays uninited
    /// with null sprites and a later call tries again. Actions that are already inited are left
    /// alone, so their frames are cut once per texture load.
    /// </summary>
    public void InitAction(Action action)
    {
        if (texture == null)
            InitTexture();

        if (texture == null)
            return;

        if (action.inited)
            return;

        var shots = action.shots;

        for (int i = 0; i < shots.Count; i++)
        {
            var shot = shots[i];

            var rect = shot.rect;

            var x = rect.x;
            var y = rect.y;
            var width = rect.width;
            var height = rect.height;

            var sprite = Sprite.Create(texture, new Rect(x, texture.height - (y + height), width, height), new Vector2(0.5f, 0.5f));
            shot.sprite = sprite;
        }

        action.inited = true;
    }

    public void ReleaseSprite()
    {
        if (!_jsonInited)
            return;

        // A loaded texture with no actions counts as nothing to release.
        var isNotInited = (texture != null && actions.Count == 0);

        if (isNotInited)
            return;
        
        // Sheets whose name is listed in GameSprite.refResourceSprites keep their texture and
        // sprites.
        if (GameSprite.refResourceSprites.Contains(this.name))
            return;

        // Clears the texture and the frame sprites but keeps rects and action names. Setting
        // inited to false makes the next InitAction cut the frames again from a newly loaded
        // texture.
        texture = null;

        var actionsList = new List<Action>(actions.Values);

        for (int i = 0; i < actionsList.Count; i++)
        {
            var action = actionsList[i];
            var shots = action.shots;

            for (int j = 0; j < shots.Count; j++)
            {
                var shot = shots[j];
                shot.sprite = null;
            }

            action.inited = false;
        }
    }

    /// <summary>
    /// A null or empty name returns false without touching the dictionary.
    /// </summary>
    public bool HasAction(string name)
    {
        if (Utility.IsNullOrEmpty(name))
            return false;

        return actions.ContainsKey(name);
    }

    /// <summary>
    /// The out value is null when the name is absent. Otherwise InitAction runs on the action
    /// before it is returned, though its sprites stay null if the texture cannot be loaded.
    /// </summary>
    public void TryGetAction(string actionName, out Action action)
    {
        action = null;

        if (!actions.ContainsKey(actionName))
            return;

        action = actions[actionName];
        InitAction(action);
    }
}

/*
 * Loads the game's data tables from XML text assets into in-memory lists and dictionaries, and
 * serves lookups over them through one shared instance reached by Get. InitAll runs a coroutine
 * that empties most collections and parses the files in a fixed order. It yields a frame between
 * groups of files, reports fractional progress, and then calls success. InitLate is a separate
 * pass that loads clan mark and emblem XML and cuts the clan mark, emblem and medal atlas entries
 * into Unity sprites. Each loader reads a file with Utility.LoadResource, turns off external
 * resolution on the XmlDocument, selects one element name, and hands each matching node to that
 * type's LoadFrom. Later coroutines walk the ordered unit list to load or release per-unit sprite
 * data, and then ask Unity to unload unused assets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Global;
using UnityEngine;

//싱글톤으로 구현
public class ResourceManager
{
    /// <summary>
    /// Set by StopLoadSpriteJson and read by LoadSpriteJsonInner, which resets it to false as it
    /// exits. A stop request therefore stays pending until a LoadSpriteJsonInner loop consumes it.
    /// </summary>
    private bool _stopLoadSpriteJson = false;

    /// <summary>
    /// Centre pivot in normalized sprite coordinates (0..1 on each axis). Used when the clan mark
    /// and medal atlas entries are turned into sprites.
    /// </summary>
    public static readonly Vector2 PIVOT_DEFAULT = new Vector2(0.5f, 0.5f);
    /// <summary>
    /// Bottom-centre pivot, used only for emblem sprites so that they are anchored at their lower
    /// edge.
    /// </summary>
    public static readonly Vector2 PIVOT_EMBLEM = new Vector2(0.5f, 0.0f);

    //기물정보는 순서대로 로딩
    private readonly List<ResourceUnit> _lstUnits = new List<ResourceUnit>();
 
    //나머지 정보는 id에 따라 커스텀마이징 가능하게 dictionary에 담아둠
    private readonly Dictionary<int, ResourceUnit> _units = new Dictionary<int, ResourceUnit>();
    /// <summary>
    /// Keyed by map id. InitMaps adds entries with Add and has no duplicate check, so a repeated id
    /// in Maps.xml throws out of InitMaps.
    /// </summary>
    private readonly Dictionary<int, ResourceMap> _maps = new Dictionary<int, ResourceMap>();
    /// <summary>
    /// Keyed by skill id. It is filled by InitSkills with plain Add, and it is emptied through
    /// ClearSkills at the start of InitAll.
    /// </summary>
    private readonly Dictionary<int, ResourceSkill> _skills = new Dictionary<int, ResourceSkill>();
    /// <summary>
    /// Lazy cache filled only by GetSprite, keyed by sprite name. InitAll empties it, so any
    /// instance handed out earlier is no longer cached after a reload.
    /// </summary>
    private readonly Dictionary<string, ResourceSprite> _sprites = new Dictionary<string, ResourceSprite>();
    /// <summary>
    /// Holds only items that are not excluded and that pass IsSupportableClientVersion, keyed by
    /// item id. Every item query and pack list below reads from this dictionary.
    /// </summary>
    public readonly Dictionary<int, ResourceItem> items = new Dictionary<int, ResourceItem>();
    /// <summary>
    /// Filled by InitLate with visible entries of the MARK type, in file order. GetClanMarkByID
    /// searches the list linearly and returns the first id match.
    /// </summary>
    public readonly List<ResourceClanMark> clanMarks = new List<ResourceClanMark>();
    /// <summary>
    /// Filled by InitLate with visible entries of the BACKGROUND type, in file order. It is
    /// searched linearly by GetClanMarkBackgroundByID.
    /// </summary>
    public readonly List<ResourceClanMark> clanMarkBackgrounds = new List<ResourceClanMark>();
    /// <summary>
    /// Keyed by tile id. When an id repeats, the first entry in the file is kept and later ones are
    /// logged and skipped.
    /// </summary>
    public readonly Dictionary<int, ResourceItemTile> itemTiles = new Dictionary<int, ResourceItemTile>();
    /// <summary>
    /// Emblems in file order, with no duplicate check. GetEmblemByID returns the first entry whose
    /// id matches.
    /// </summary>
    public readonly List<ResourceEmblem> emblems = new List<ResourceEmblem>();
    /// <summary>
    /// Keyed by each lab's id. GetLabByLevel passes its level argument as this key.
    /// </summary>
    public readonly Dictionary<int, ResourceLab> labs = new Dictionary<int, ResourceLab>();
    public readonly Dictionary<int, ResourceGameMode> gameModes = new Dictionary<int, ResourceGameMode>();
    public readonly Dictionary<int, ResourceCollection> collections = new Dictionary<int, ResourceCollection>();
    public readonly Dictionary<int, ResourcePattern> patterns = new Dictionary<int, ResourcePattern>();

    /// <summary>
    /// Sprite dictionaries keyed by atlas sprite name and built in InitLate from the DataManager
    /// atlases. A dictionary stays empty when its atlas is null.
    /// </summary>
    public readonly Dictionary<string, Sprite> clanMarkSprites = new Dictionary<string, Sprite>();
    public readonly Dictionary<string, Sprite> emblemSprites = new Dictionary<string, Sprite>();
    public readonly Dictionary<string, Sprite> medalSprites = new Dictionary<string, Sprite>();

    /// <summary>
    /// Keyed by each cut scene's mode rather than an id. InitAll does not clear it, and
    /// InitTutorials keeps the earlier entry when Add fails on a repeated mode.
    /// </summary>
    public readonly Dictionary<int, ResourceCutScene> cutScenes = new Dictionary<int, ResourceCutScene>();

    /// <summary>
    /// Attendance, dialog and animation records keyed by id. A duplicate id is caught in the loader
    /// and logged, and the first entry is kept.
    /// </summary>
    public readonly Dictionary<int, ResourceAttendance> attendances = new Dictionary<int, ResourceAttendance>();
    public readonly Dictionary<int, ResourceDialog> dialogs = new Dictionary<int, ResourceDialog>();
    public readonly Dictionary<int, ResourceAnimation> animations = new Dictionary<int, ResourceAnimation>();

    /// <summary>
    /// Keyed by the id of each Season element in LadderTier.xml.
    /// </summary>
    public readonly Dictionary<int, ResourceLadderTier> ladderTiers = new Dictionary<int, ResourceLadderTier>();

    public readonly List<ResourceItem> skinSets = new List<ResourceItem>();
    /// <summary>
    /// Nickname colour records keyed by id. Duplicates are caught and logged, and the first entry
    /// is kept.
    /// </summary>
    public readonly Dictionary<int, ResourceNickColor> nickColors = new Dictionary<int, ResourceNickColor>();

    /// <summary>
    /// Starts as an empty instance so that readers never see null before loading. InitUpgradeInfoes
    /// replaces the whole object rather than filling this one.
    /// </summary>
    public ResourceUpgradeInfo upgradeInfoes = new ResourceUpgradeInfo();
    /// <summary>
    /// Starts empty and is replaced whole by InitTutorials, but only when Tutorials.xml contains a
    /// LevelLimit element.
    /// </summary>
    public ResourceLevelLimit levelLimitInfo = new ResourceLevelLimit();

    /// <summary>
    /// Created in the static field initializer, so the instance exists before the first Get call.
    /// </summary>
    private static ResourceManager _singleton = new ResourceManager();

    /// <summary>
    /// Private so that Get is the only way to reach the shared instance.
    /// </summary>
    private ResourceManager()
    {
    }

    public static ResourceManager Get()
    {
        return _singleton;
    }

    //데이터를 로딩
    public void InitAll(Action<float> progress, Action success)
    {
        // The data is not complete when this call returns. Callers must wait for the success
        // callback before reading any collection.
        Utility.StartCoroutine(InitInner(progress, success));
    }

    private IEnumerator InitInner(Action<float> progress, Action success)
    {
        // Emptying first lets InitAll run again without Add throwing on ids from the previous
        // load. The clan mark, emblem and medal collections are reset separately in InitLate.
        _lstUnits.Clear();
        _units.Clear();
        _maps.Clear();
        _sprites.Clear();
        items.Clear();
        labs.Clear();
        gameModes.Clear();
        collections.Clear();
        dialogs.Clear();
        animations.Clear();
        ladderTiers.Clear();
        nickColors.Clear();
        attendances.Clear();
        ClearSkills();
        ClearItemTiles();
        ClearPatterns();

        // The eight progress calls report idx/count for idx 0 through 7, that is 0, 0.125, … up to
        // 0.875. Completion is signalled by success, not by a progress value of 1.
        float count = 8.0f;
        int idx = 0;


        // Yields once before any parsing, so that a frame can render after the first report of 0.
        yield return new WaitForEndOfFrame();
        progress(idx++ / count);

        // Each group ends with a frame yield and a progress step. A loader that throws here ends
        // the coroutine before success is called.
        InitAnimations();
        yield return new WaitForEndOfFrame();
        progress(idx++ / count);

        // Parses the GameData element and can clear ExceptionHandler, depending on the loaded
        // exceptionHandling flag.
        InitGameData();
        yield return new WaitForEndOfFrame();
        progress(idx++ / count);

        InitNickColors();
        yield return new WaitForEndOfFrame();
        progress(idx++ / count);

        InitGameModes();
        yield return new WaitForEndOfFrame();
        progress(idx++ / count);

        InitUnits();
        yield return new WaitForEndOfFrame();
        progress(idx++ / count);

        InitDialogs();
        yield return new WaitForEndOfFrame();
        progress(idx++ / count);

        // These loaders all run within a single frame with no yields between them, and together
        // they count as one progress step.
        InitItems();
        InitMaps();
        InitSkills();
        InitItemTiles();
        InitLabs();
        InitCollections();
        InitPatterns();
        // Besides cut scenes, this call replaces levelLimitInfo and passes the Dialog node to
        // TutorialManager.
        InitTutorials();
        InitUpgradeInfoes();
        InitAttendance();
        InitLadderTiers();
        yield return new WaitForEndOfFrame();
        progress(idx++ / count);

        // Reached only if every loader above returned without throwing.
        success();
    }

    public void InitLate()
    {
        // Emptied first so that InitLate can run again without duplicate sprite names making
        // Dictionary.Add throw.
        clanMarks.Clear();
        clanMarkBackgrounds.Clear();
        clanMarkSprites.Clear();
        emblems.Clear();
        emblemSprites.Clear();
        medalSprites.Clear();

        // Loads the XML lists before the atlas sprites. The dictionary counterpart for emblems
        // comes from InitEmblemList, after InitEmblems has filled the list.
        InitClanMarks();
        InitEmblems();
        InitEmblemList();
        InitMedal();
    }

    private void InitGameData()
    {
        // The path goes through GlobalUtility.GlobalAssetFullName, unlike the fixed Data/ paths
        // used by most other loaders.
        string text = Utility.LoadResource<string>(GlobalUtility.GlobalAssetFullName(@"GameData.xml"));
        XmlDocument xDoc = new XmlDocument();
        // Setting the resolver to null stops XmlDocument from resolving external DTDs or entities
        // while it parses.
        xDoc.XmlResolver = null;
        // No try block: a malformed GameData file throws out of this method and out of InitAll.
        xDoc.LoadXml(text);

        // Takes the first GameData element found anywhere in the document.
        XmlNode node = xDoc.SelectSingleNode(@"//GameData");
        if(node == null)
        {
            Utility.Log("No Game Data!!");
            return;
        }

        GameData.Get().Load(node);

        // When the loaded data turns exception handling off, any state already held by
        // ExceptionHandler is cleared.
        if(!GameData.Get().exceptionHandling)
        {
            ExceptionHandler.Get().Clear();
        }
    }

    private void InitUnits()
    {
        string text = Utility.LoadResource<string>(@"Data/Units.xml");
        XmlDocument xDoc = new XmlDocument();
        xDoc.XmlResolver = null;

        // A parse failure returns without adding anything, so the unit collections stay empty. The
        // popup appears only in development mode.
        try
        {
            xDoc.LoadXml(text);
        }
        catch(Exception)
        {
            if(Constants.DEVELOPMENT_MODE)
            {
                Popup_OneBtn.Show("Unit Xml에 문제 있음!!!!");
            }

            return;
        }

        XmlNodeList nodeList = xDoc.SelectNodes(@"//Unit");
        if(nodeList == null)
        {
            Utility.Log("Units are null!");
            return;
        }

        for(int i = 0; i < nodeList.Count; i++)
        {
            ResourceUnit resUnit = ResourceUnit.LoadFrom(nodeList[i]);

            // A repeated id is logged and skipped in both collections, so the list and the
            // dictionary always hold the same units, and the first one in the file wins.
            if(_units.ContainsKey(resUnit.id))
            {
                Utility.LogError("Duplicate Unit : " + resUnit.id);
                continue;
            }

            // The list keeps file order for GetUnits and for the sprite load and release loops.
            // The dictionary serves lookups by id.
            _lstUnits.Add(resUnit);
            _units.Add(resUnit.id, resUnit);
        }

        if(Constants.DEVELOPMENT_MODE)
        {
            Utility.Log(string.Format("Loaded {0} units", _lstUnits.Count));
        }
    }

    private void InitItems()
    {
        string text = Utility.LoadResource<string>(@"Data/Items.xml");
        XmlDocument xDoc = new XmlDocument();
        xDoc.XmlResolver = null;

        try
        {
            xDoc.LoadXml(text);
        }
        catch(Exception)
        {
            if(Constants.DEVELOPMENT_MODE)
            {
                Popup_OneBtn.Show("item Xml에 문제 있음!!!!");
            }

            return;
        }

        XmlNodeList nodeList = xDoc.SelectNodes(@"//Item");
        if(nodeList == null)
        {
            Utility.Log("Items are null!");
            return;
        }

        for(int i = 0; i < nodeList.Count; i++)
        {
            ResourceItem resItem = ResourceItem.LoadFrom(nodeList[i]);

            // The try block catches a duplicate id from Add, and also any exception from
            // IsSupportableClientVersion. Either way only the id is logged and loading continues.
            try
            {
                // Excluded items and items the client version does not support are dropped here,
                // so no lookup method can return them.
                if(!resItem.isExcluded && resItem.IsSupportableClientVersion())
                {
                    items.Add(resItem.id, resItem);
                }
            }
            catch(Exception)
            {
                Utility.Log(resItem.id.ToString());
            }
        }

        if(Constants.DEVELOPMENT_MODE)
        {
            Utility.Log(string.Format("Loaded {0} items", items.Count));
        }
    }

    public void InitMaps()
    {
        string text = Utility.LoadResource<string>(@"Data/Maps.xml");
        XmlDocument xDoc = new XmlDocument();
        xDoc.XmlResolver = null;

        try
        {
            xDoc.LoadXml(text);
        }
        catch(Exception)
        {
            if(Constants.DEVELOPMENT_MODE)
            {
                Popup_OneBtn.Show("map Xml에 문제 있음!!!!");
            }

            return;
        }

        XmlNodeList nodeList = xDoc.SelectNodes(@"//Map");
        if(nodeList == null)
        {
            Utility.Log("Maps are null!");
            return;
        }

        for(int i = 0; i < nodeList.Count; i++)
        {
            ResourceMap resMap = ResourceMap.LoadFrom(nodeList[i]);
            // Plain Add: a repeated map id throws out of this loop, after earlier maps have
            // already been stored.
            _maps.Add(resMap.id, resMap);
        }

        if(Constants.DEVELOPMENT_MODE)
        {
            Utility.Log(string.Format("Loaded {0} maps", _maps.Count));
        }
    }

    public void ClearMaps()
    {
        _maps.Clear();
    }

    public void InitSkills()
    {
        string text = Utility.LoadResource<string>(@"Data/Skills.xml");
        XmlDocument xDoc = new XmlDocument();
        xDoc.XmlResolver = null;

        try
        {
            xDoc.LoadXml(text);
        }
        catch(Exception)
        {
            if(Constants.DEVELOPMENT_MODE)
            {
                Popup_OneBtn.Show("skill Xml에 문제 있음!!!!");
            }

            return;
        }

        XmlNodeList nodeList = xDoc.SelectNodes(@"//Skill");

        if(nodeList == null)
        {
            Utility.Log("Skills are null!");
            return;
        }

        for(int i = 0; i < nodeList.Count; i++)
        {
            ResourceSkill resSkill = ResourceSkill.LoadFrom(nodeList[i]);
            // Plain Add, the same as for maps: a repeated skill id throws out of this method.
            _skills.Add(resSkill.id, resSkill);
        }

        if(Constants.DEVELOPMENT_MODE)
        {
            Utility.Log(string.Format("Loaded {0} skills", _skills.Count));
        }
    }

    public void ClearSkills()
    {
        _skills.Clear();
    }

    private void InitClanMarks()
    {
        InitClanMarkXmlDataToSprite();
        // Runs after the XML pass. The count logged at its end covers the XML lists, not the
        // number of sprites created.
        InitClanMarkAltasToSprite();
    }

    private void InitClanMarkXmlDataToSprite()
    {
        string text = Utility.LoadResource<string>(@"Data/ClanMarks.xml");
        XmlDocument xDoc = new XmlDocument();
        xDoc.XmlResolver = null;
        // No try block here, unlike most loaders: a malformed ClanMarks.xml throws out of
        // InitLate.
        xDoc.LoadXml(text);

        XmlNodeList nodeList = xDoc.SelectNodes(@"//ClanMark");
        if(nodeList == null)
        {
            Utility.Log("ClanMarks are null!");
            return;
        }

        for(int i = 0; i < nodeList.Count; i++)
        {
            // This first instance only decides visibility and type. The object that is stored
            // comes from a second LoadFrom on the same node, and types other than MARK and
            // BACKGROUND are dropped.
            ResourceClanMark emark = ResourceClanMark.LoadFrom(nodeList[i]);
            if (!emark.visible)
                continue;

            if (emark.type == ClanMarkType.MARK)
            {
                clanMarks.Add(ResourceClanMark.LoadFrom(nodeList[i]));
            }
            else if(emark.type == ClanMarkType.BACKGROUND)
            {
                clanMarkBackgrounds.Add(ResourceClanMark.LoadFrom(nodeList[i]));
            }
        }
    }

    private void InitClanMarkAltasToSprite()
    {
        // With no atlas the method returns quietly, leaving clanMarkSprites empty and skipping the
        // count log.
        UIAtlas atlas = DataManager.get().clanMarkAtlas;
        if(atlas == null)
            return;

        List<UISpriteData> spriteData = atlas.spriteList;
        // Sprite.Create needs a Texture2D. The "as" cast gives null if the atlas texture is some
        // other Texture type.
        Texture2D texture = atlas.texture as Texture2D;
        for(int i = 0; i < spriteData.Count; i++)
        {
            UISpriteData data = spriteData[i];
            // The Rect's y value is height − y − spriteHeight, which turns a top-left-origin y
            // into Unity's bottom-left origin. For example, height 1024 with y 100 and
            // spriteHeight 64 gives 860. Add throws if two atlas sprites share a name.
            clanMarkSprites.Add(data.name, Sprite.Create(
                texture,
                new Rect(data.x, texture.height - data.y - data.height, data.width, data.height),
                PIVOT_DEFAULT));
        }

        if(Constants.DEVELOPMENT_MODE)
        {
            Utility.Log(string.Format("Loaded {0} clanMarks & clanMarkBackgrounds", clanMarks.Count + clanMarkBackgrounds.Count));
        }
    }

    public void InitItemTiles()
    {
        string text = Utility.LoadResource<string>(@"Data/ItemTiles.xml");
        XmlDocument xDoc = new XmlDocument();
        xDoc.XmlResolver = null;

        try
        {
            xDoc.LoadXml(text);
        }
        catch(Exception)
        {
            if(Constants.DEVELOPMENT_MODE)
            {
                Popup_OneBtn.Show("itemtile Xml에 문제 있음!!!!");
            }

            return;
        }

        XmlNodeList nodeList = xDoc.SelectNodes(@"//ItemTile");
        if(nodeList == null)
        {
            Utility.Log("ItemTiles are null!");
            return;
        }

        for(int i = 0; i < nodeList.Count; i++)
        {
            ResourceItemTile resItem = ResourceItemTile.LoadFrom(nodeList[i]);

            // A duplicate tile id logs only the id and keeps the first tile loaded.
            if(itemTiles.ContainsKey(resItem.id))
            {
                Utility.Log(resItem.id);
                continue;
            }

            itemTiles.Add(resItem.id, resItem);
        }

        if(Constants.DEVELOPMENT_MODE)
        {
            Utility.Log(string.Format("Loaded {0} item tiles", itemTiles.Count));
        }
    }

    public void ClearItemTiles()
    {
        itemTiles.Clear();
    }

    private void InitEmblems()
    {
        string text = Utility.LoadResource<string>(@"Data/Emblems.xml");
        XmlDocument xDoc = new XmlDocument();
        xDoc.XmlResolver = null;

        try
        {
            xDoc.LoadXml(text);
        }
        catch(Exception)
        {
            if(Constants.DEVELOPMENT_MODE)
            {
                Popup_OneBtn.Show("emblem Xml에 문제 있음!!!!");
            }

            return;
        }

        XmlNodeList nodeList = xDoc.SelectNodes(@"//Emblem");
        if(nodeList == null)
        {
            Utility.Log("Emblems are null!");
            return;
        }

        for(int i = 0; i < nodeList.Count; i++)
        {
            ResourceEmblem emblem = ResourceEmblem.LoadFrom(nodeList[i]);
            // No duplicate check: repeated ids are all stored, and GetEmblemByID finds the
            // earliest one.
            emblems.Add(emblem);
        }

        if(Constants.DEVELOPMENT_MODE)
        {
            Utility.Log(string.Format("Loaded {0} emblems", emblems.Count));
        }
    }

    private void InitEmblemList()
    {
        // The same top-to-bottom Rect conversion as for clan marks, but with PIVOT_EMBLEM, so
        // these sprites sit on their bottom edge.
        UIAtlas atlas = DataManager.get().newEmblemAtlas;
        if(atlas == null)
            return;

        List<UISpriteData> spriteData = atlas.spriteList;
        Texture2D texture = atlas.texture as Texture2D;
        for(int i = 0; i < spriteData.Count; i++)
        {
            UISpriteData data = spriteData[i];
            emblemSprites.Add(data.name, Sprite.Create(
                texture,
                new Rect(data.x, texture.height - data.y - data.height, data.width, data.height),
                PIVOT_EMBLEM));
        }
    }

    private void InitMedal()
    {
        // The medal atlas is cut the same way with the centre pivot. It is skipped entirely when
        // DataManager has no medal atlas.
        UIAtlas atlas = DataManager.get().medalAtlas;
        if(atlas == null)
            return;

        List<UISpriteData> spriteData = atlas.spriteList;
        Texture2D texture = atlas.texture as Texture2D;
        for(int i = 0; i < spriteData.Count; i++)
        {
            UISpriteData data = spriteData[i];
            medalSprites.Add(data.name, Sprite.Create(
                texture,
                new Rect(data.x, texture.height - data.y - data.height, data.width, data.height),
                PIVOT_DEFAULT));
        }
    }
    public void InitLabs()
    {
        string text = Utility.LoadResource<string>(@"Data/Labs.xml");
        XmlDocument xDoc = new XmlDocument();
        xDoc.XmlResolver = null;
        // Not wrapped in a try block: bad XML in Labs.xml throws out of InitAll before success.
        xDoc.LoadXml(text);
        
        XmlNodeList nodeList = xDoc.SelectNodes(@"//Lab");
        if(nodeList == null)
        {
            Utility.Log("Labs are null!");
            return;
        }

        for(int i = 0; i < nodeList.Count; i++)
        {
            ResourceLab resLab = ResourceLab.LoadFrom(nodeList[i]);

            // A duplicate lab id is caught, logged through UnityEngine.Debug, and skipped.
            try
            {
                labs.Add(resLab.id, resLab);
            }
            catch(Exception)
            {
                UnityEngine.Debug.Log(resLab.id);
            }
        }

        if(Constants.DEVELOPMENT_MODE)
        {
            Utility.Log(string.Format("Loaded {0} labs", labs.Count));
        }
    }

    public void ClearLabs()
    {
        labs.Clear();
    }

    public void InitGameModes()
    {
        string text = Utility.LoadResource<string>(@"Data/GameModes.xml");
        XmlDocument xDoc = new XmlDocument();
        xDoc.XmlResolver = null;
        // A parse failure here is not caught, unlike the unit and item loaders.
        xDoc.LoadXml(text);

        XmlNodeList nodeList = xDoc.SelectNodes(@"//GameMode");

        if(nodeList == null)
        {
            Utility.Log("GameModes are null!");
            return;
        }

        for(int i = 0; i < nodeList.Count; i++)
        {
            ResourceGameMode resGameMode = ResourceGameMode.LoadFrom(nodeList[i]);

            // A duplicate game mode id is caught and logged, and the first entry is kept.
            try
            {
                gameModes.Add(resGameMode.id, resGameMode);
            }
            catch(Exception)
            {
                Utility.Log(resGameMode.id);
            }
        }

        if(Constants.DEVELOPMENT_MODE)
        {
            Utility.Log(string.Format("Loaded {0} gameModes", gameModes.Count));
        }
    }

    public void ClearGameModes()
    {
        gameModes.Clear();
    }

    public void InitCollections()
    {
        string text = Utility.LoadResource<string>(@"Data/Collections.xml");
        XmlDocument xDoc = new XmlDocument();
        xDoc.XmlResolver = null;
        xDoc.LoadXml(text);

        XmlNodeList nodeList = xDoc.SelectNodes(@"//Collection");

        if(nodeList == null)
        {
            Utility.Log("Collections are null!");
            return;
        }

        for(int i = 0; i < nodeList.Count; i++)
        {
            ResourceCollection resCollection = ResourceCollection.LoadFrom(nodeList[i]);

            try
            {
                // Excluded collections are not stored, so GetCollectionById returns null for them.
                if(!resCollection.isExcluded)
                {
                    collections.Add(resCollection.id, resCollection);
                }
            }
            catch(Exception)
            {
                Utility.Log(resCollection.id);
            }
        }

        if(Constants.DEVELOPMENT_MODE)
        {
            Utility.Log(string.Format("Loaded {0} collections", collections.Count));
        }
    }

    public void ClearCollections()
    {
        collections.Clear();
    }

    public void InitPatterns()
    {
        string text = Utility.LoadResource<string>(@"Data/Patterns.xml");
        XmlDocument xDoc = new XmlDocument();
        xDoc.XmlResolver = null;
        xDoc.LoadXml(text);

        XmlNodeList nodeList = xDoc.SelectNodes(@"//Pattern");

        if(nodeList == null)
        {
            Utility.Log("Patterns are null!");
            return;
        }

        for(int i = 0; i < nodeList.Count; i++)
        {
            ResourcePattern resPattern = ResourcePattern.LoadFrom(nodeList[i]);

            try
            {
                // A duplicate pattern id is caught and logged, and the first pattern is kept.
                patterns.Add(resPattern.id, resPattern);
            }
            catch(Exception)
            {
                Utility.Log(resPattern.id);
            }
        }

        if(Constants.DEVELOPMENT_MODE)
        {
            Utility.Log(string.Format("Loaded {0} patterns", patterns.Count));
        }
    }

    public void ClearPatterns()
    {
        patterns.Clear();
    }

    public void InitTutorials()
    {
        string text = Utility.LoadResource<string>(@"Data/Tutorials.xml");
        XmlDocument xDoc = new XmlDocument();
        xDoc.XmlResolver = null;
        xDoc.LoadXml(text);

        // Cut scenes are stored by mode, so a second cut scene for the same mode is logged and
        // dropped.
        XmlNodeList nodeList = xDoc.SelectNodes(@"//CutScene");

        if(nodeList == null)
        {
            Utility.Log("CutScenes are null!");
            return;
        }

        for(int i = 0; i < nodeList.Count; i++)
        {
            ResourceCutScene resCutScene = ResourceCutScene.LoadFrom(nodeList[i]);

            try
            {
                cutScenes.Add(resCutScene.mode, resCutScene);
            }
            catch(Exception)
            {
                Utility.Log(resCutScene.mode);
            }
        }

        // Without a LevelLimit element the method returns here, so levelLimitInfo keeps its old
        // value and TutorialManager never receives the Dialog node.
        XmlNode limitNode = xDoc.SelectSingleNode(@"//LevelLimit");
        if(limitNode == null)
        {
            Utility.Log("LevelLimitInfo is null!");
            return;
        }
        var levelLimit = ResourceLevelLimit.LoadFrom(limitNode);
        levelLimitInfo = levelLimit;
        // Takes the first Dialog element anywhere in Tutorials.xml. If there is none, null is
        // passed on as it is.
        XmlNode dialogNode = xDoc.SelectSingleNode(@"//Dialog");
        TutorialManager.Get().InitTutorialDialog(dialogNode);
    }

    public void InitUpgradeInfoes()
    {
        string text = Utility.LoadResource<string>(@"Data/UpgradeInfo.xml");
        XmlDocument xDoc = new XmlDocument();
        xDoc.XmlResolver = null;
        xDoc.LoadXml(text);

        // This relative path is evaluated from the document node, so it matches only a root
        // element named UpgradeInfo, not a nested one.
        XmlNode node = xDoc.SelectSingleNode(@"UpgradeInfo");
        if(node == null)
        {
            Utility.Log("UpgradeInfo is null!");
            return;
        }

        var upgradeInfo = ResourceUpgradeInfo.LoadFrom(node);
        upgradeInfoes = upgradeInfo;
    }

    public void InitAttendance()
    {
        // Resolved through GlobalAssetFullName like GameData.xml. A parse failure returns without
        // filling the table and shows a popup only in development mode.
        string text = Utility.LoadResource<string>(GlobalUtility.GlobalAssetFullName("Attendance.xml"));
        XmlDocument xDoc = new XmlDocument();
        xDoc.XmlResolver = null;
        try
        {
            xDoc.LoadXml(text);
        }
        catch(Exception)
        {
            if(Constants.DEVELOPMENT_MODE)
            {
                Popup_OneBtn.Show("Attendance Xml에 문제 있음!!!!");
            }

            return;
        }

        XmlNodeList nodeList = xDoc.SelectNodes(@"//Attendance");

        if(nodeList == null)
        {
            Utility.Log("AttendanceInfo is null!");
            return;
        }
        for(int i = 0; i < nodeList.Count; i++)
        {
            ResourceAttendance resAttendance = ResourceAttendance.LoadFrom(nodeList[i]);

            // A duplicate attendance id is caught and logged, and the first entry is kept. This
            // loader writes no count log.
            try
            {
                attendances.Add(resAttendance.id, resAttendance);
            }
            catch(Exception)
            {
                Utility.Log(resAttendance.id);
            }
        }
    }

    public void InitDialogs()
    {
        string text = Utility.LoadResource<string>(@"Data/Dialogs.xml");
        XmlDocument xDoc = new XmlDocument();
        xDoc.XmlResolver = null;
        xDoc.LoadXml(text);

        // The path matches Dialog elements at any depth in Dialogs.xml.
        XmlNodeList nodeList = xDoc.SelectNodes(@"//Dialog");
        if(nodeList == null)
        {
            Utility.Log("Dialogs are null!");
            return;
        }

        for(int i = 0; i < nodeList.Count; i++)
        {
            ResourceDialog dialog = ResourceDialog.LoadFrom(nodeList[i]);

            try
            {
                // A duplicate dialog id is caught and logged, and the earlier dialog is kept.
                dialogs.Add(dialog.id, dialog);
            }
            catch(Exception)
            {
                Utility.Log(dialog.id);
            }
        }

        if(Constants.DEVELOPMENT_MODE)
        {
            Utility.Log(string.Format("Loaded {0} Dialogs", dialogs.Count));
        }
    }

    public void InitAnimations()
    {
        string text = Utility.LoadResource<string>(@"Data/Animations.xml");
        XmlDocument xDoc = new XmlDocument();
        xDoc.XmlResolver = null;
        xDoc.LoadXml(text);

        XmlNodeList nodeList = xDoc.SelectNodes(@"//Animation");

        if(nodeList == null)
        {
            Utility.Log("Animations are null!");
            return;
        }

        for(int i = 0; i < nodeList.Count; i++)
        {
            var resAnimation = ResourceAnimation.LoadFrom(nodeList[i]);

            try
            {
                // A duplicate animation id is caught and logged, and the first animation is kept.
                animations.Add(resAnimation.id, resAnimation);
            }
            catch(Exception)
            {
                Utility.Log(resAnimation.id);
            }
        }

        if(Constants.DEVELOPMENT_MODE)
        {
            Utility.Log(string.Format("Loaded {0}Aanimations", animations.Count));
        }
    }

    public void InitLadderTiers()
    {
        string text = Utility.LoadResource<string>(GlobalUtility.GlobalAssetFullName("LadderTier.xml"));
        XmlDocument xDoc = new XmlDocument();
        xDoc.XmlResolver = null;

        // Unlike most loaders, a parse failure only writes a log line, even in development mode,
        // and leaves ladderTiers empty.
        try
        {
            xDoc.LoadXml(text);
        }
        catch(Exception)
        {
            Utility.Log("There is no XML File in LadderTier");
            return;
        }

        XmlNodeList nodeList = xDoc.SelectNodes(@"//Season");

        if(nodeList == null)
        {
            Utility.Log("Seasons are null!");
            return;
        }

        for(int i = 0; i < nodeList.Count; i++)
        {
            // The try block wraps LoadFrom as well as Add, so a season that fails to parse is
            // skipped just like a duplicate id.
            try
            {
                ResourceLadderTier resLadderTier = ResourceLadderTier.LoadFrom(nodeList[i]);
                ladderTiers.Add(resLadderTier.id, resLadderTier);
            }
            catch(Exception)
            {
                Utility.Log("Error in LadderTiers");
            }
        }

        if(Constants.DEVELOPMENT_MODE)
        {
            Utility.Log(string.Format("Loaded {0} LadderTier", ladderTiers.Count));
        }
    }

    public void InitNickColors()
    {
        string text = Utility.LoadResource<string>(@"Data/NickColor.xml");
        XmlDocument xDoc = new XmlDocument();
        xDoc.XmlResolver = null;

        try
        {
            // A parse failure logs a message and returns, leaving nickColors empty for this load.
            xDoc.LoadXml(text);
        }
        catch(Exception)
        {
             Utility.Log("There is no XML File in Attendance");
             return;
        }
        XmlNodeList nodeList = xDoc.SelectNodes(@"//NickColor");

        if(nodeList == null)
        {
            Utility.Log("NickColors is null!");
            return;
        }

        for(int i = 0; i < nodeList.Count; i++)
        {
            ResourceNickColor resNickColors = ResourceNickColor.LoadFrom(nodeList[i]);

            try
            {
                // A duplicate colour id is caught and logged, and the first entry is kept.
                nickColors.Add(resNickColors.id, resNickColors);
            }
            catch(Exception)
            {
                Utility.Log(resNickColors.id);
            }
        }

        if(Constants.DEVELOPMENT_MODE)
        {
            Utility.Log(string.Format("Loaded {0} NickColor", nickColors.Count));
        }
    }

    public void ClearNickColors()
    {
        nickColors.Clear();
    }

    public void ClearAttendance()
    {
        attendances.Clear();
    }

    public ResourceUnit getUnitByID(int id)
    {
        // Returns null for an unknown id, and also when InitUnits found no usable Units.xml.
        if(_units.ContainsKey(id))
        {
            return _units[id];
        }

        return null;
    }

    public ResourceMap getMapByID(int id)
    {
        if(_maps.ContainsKey(id))
        {
            return _maps[id];
        }

        return null;
    }

    public ResourceSkill getSkillByID(int id)
    {
        if(_skills.ContainsKey(id))
        {
            return _skills[id];
        }

        return null;
    }

    public ResourceItem getItemByID(int id)
    {
        ResourceItem result;

        // Returns null for unknown ids and for items the loader dropped as excluded or
        // unsupported.
        if(items.TryGetValue(id, out result))
        {
            return result;
        }

        return null;
    }

    public ResourceItem GetItemByProductID(string productId)
    {
        // A linear scan over all items. Constants.ONESTORE picks which store product id field is
        // compared, using case-sensitive ordinal string equality.
        foreach(var iter in items)
        {
            if(Constants.ONESTORE)
            {
                if(iter.Value.onestoreItemID != null && iter.Value.onestoreItemID.Equals(productId))
                {
                    // Returns the first match in dictionary enumeration order, or null when no
                    // item has the product id.
                    return iter.Value;
                }
            }
            else
            {
                if(iter.Value.googleItemID != null && iter.Value.googleItemID.Equals(productId))
                {
                    return iter.Value;
                }
            }
        }

        return null;
    }

    public List<string> GetGoogleItemIds()
    {
        List<string> strIDList = new List<string>();

        foreach(var iter in items)
        {
            // Keeps only items that have a non-empty Google id and whose item id is listed in
            // Constants.ItemID.GAS_ITEMS.
            if(!Utility.IsNullOrEmpty(iter.Value.googleItemID) && Constants.ItemID.GAS_ITEMS.Contains(iter.Value.id))
            {
                strIDList.Add(iter.Value.googleItemID);
            }
        }

        return strIDList;
    }

    public List<string> GetAppleItemIds()
    {
        List<string> strIDList = new List<string>();

        foreach(var iter in items)
        {
            // The same filter as the Google list, applied to the Apple product id.
            if(!Utility.IsNullOrEmpty(iter.Value.appleItemID) && Constants.ItemID.GAS_ITEMS.Contains(iter.Value.id))
            {
                strIDList.Add(iter.Value.appleItemID);
            }
        }

        return strIDList;
    }

    public ResourceSprite GetSprite(string name)
    {
        ResourceSprite data;

        // Never returns null. On a miss it creates a ResourceSprite for the name, caches it, and
        // returns the same instance on later calls.
        if(_sprites.TryGetValue(name, out data))
        {
            return data;
        }
        else
        {
            data = new ResourceSprite(name);
            _sprites.Add(name, data);
            return data;
        }
    }

    public ResourceClanMark GetClanMarkByID(int id)
    {
        // A linear search in file order. It returns null when the id is missing or InitLate has
        // not run yet.
        for(int i = 0; i < clanMarks.Count; i++)
        {
            ResourceClanMark clanMark = clanMarks[i];
            if(clanMark.id == id)
                return clanMark;
        }

        return null;
    }
    public ResourceClanMark GetClanMarkBackgroundByID(int id)
    {
        for(int i = 0; i < clanMarkBackgrounds.Count; i++)
        {
            ResourceClanMark clanMark = clanMarkBackgrounds[i];
            if(clanMark.id == id)
                return clanMark;
        }

        return null;
    }

    public ResourceItemTile GetItemTileByID(int id)
    {
        ResourceItemTile result;

        // Returns null when the tile id is missing.
        if(itemTiles.TryGetValue(id, out result))
        {
            return result;
        }

        return null;
    }
    
    public ResourceEmblem GetEmblemByID(int id)
    {
        // A linear scan: the first emblem with a matching id wins, and null is returned when there
        // is none.
        for(int i = 0; i < emblems.Count; i++)
        {
            ResourceEmblem emblem = emblems[i];
            if(emblem.id == id)
                return emblem;
        }

        return null;
    }

    public ResourceLab GetLabByLevel(int level)
    {
        ResourceLab result;

        // The level argument is used directly as the key into labs, which InitLabs filled by lab
        // id.
        if(labs.TryGetValue(level, out result))
        {
            return result;
        }

        return null;
    }

    public ResourceGameMode GetGameModeById(int id)
    {
        ResourceGameMode result;

        if(gameModes.TryGetValue(id, out result))
        {
            return result;
        }

        return null;
    }

    public ResourceCollection GetCollectionById(int id)
    {
        ResourceCollection result;

        if(collections.TryGetValue(id, out result))
        {
            return result;
        }

        return null;
    }

    public ResourcePattern GetPatternById(int id)
    {
        ResourcePattern result;

        if(patterns.TryGetValue(id, out result))
        {
            return result;
        }

        return null;
    }

    public ResourceCutScene GetCutSceneByMode(int mode)
    {
        ResourceCutScene result;

        // Looks the cut scene up by mode, matching the key InitTutorials stored.
        if(cutScenes.TryGetValue(mode, out result))
        {
            return result;
        }

        return null;
    }

    public ResourceDialog GetDialogById(int id)
    {
        ResourceDialog result;

        if(dialogs.TryGetValue(id, out result))
        {
            return result;
        }

        return null;
    }

    public ResourceAnimation GetAnimationById(int id)
    {
        ResourceAnimation result;

        if(animations.TryGetValue(id, out result))
        {
            return result;
        }

        return null;
    }

    //UnitPanel에서 Scroll게임오브젝트위치를 refresh해주기위해서 필요
    public void UnitClear()
    {
        // Both unit collections must be emptied first. Otherwise InitUnits would treat every id as
        // a duplicate and leave the old entries in place.
        _lstUnits.Clear();
        _units.Clear();
        InitUnits();
    }

    public List<ResourceUnit> GetUnits()
    {
        // Returns the internal list itself, not a copy, so callers see reloads and any change they
        // make affects the manager.
        return _lstUnits;
    }

    //패키지팩 리스트
    public List<ResourceItem> GetAwesomePackList()
    {
        // Copies the item values, then keeps those with the awesomePack flag. The order follows
        // the dictionary's enumeration.
        List<ResourceItem> packList = new List<ResourceItem>();

        List<ResourceItem> list = new List<ResourceItem>(items.Values);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].awesomePack)
            {
                packList.Add(list[i]);
            }
        }

        return packList;
    }

    //무한 유닛 패키지 리스트
    public List<ResourceItem> GetInfiniteSkinPackList()
    {
        List<ResourceItem> packList = new List<ResourceItem>();

        // The same copy-and-filter as above, keyed on infiniteSkinPack.
        List<ResourceItem> list = new List<ResourceItem>(items.Values);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].infiniteSkinPack)
            {
                packList.Add(list[i]);
            }
        }

        return packList;
    }

    //이벤트 패키지 리스트
    public List<ResourceItem> GetEventAwesomePackList()
    {
        List<ResourceItem> packList = new List<ResourceItem>();

        // The same copy-and-filter, keyed on eventAwesomePack.
        List<ResourceItem> list = new List<ResourceItem>(items.Values);
        for(int i = 0; i < list.Count; i++)
        {
            if(list[i].eventAwesomePack)
            {
                packList.Add(list[i]);
            }
        }

        return packList;
    }


    //이름표 가차 리스트
    public List<ResourceItem> GetNameTagGachaList()
    {
        List<ResourceItem> gachaList = new List<ResourceItem>();

        // The same copy-and-filter, keyed on nameTagGacha.
        List<ResourceItem> list = new List<ResourceItem>(items.Values);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].nameTagGacha)
            {
                gachaList.Add(list[i]);
            }
        }

        return gachaList;
    }

    public List<ResourceItem> GetSaveDataItemsWithType(int mode, ResourceItem.SaveItemType type)
    {
        List<ResourceItem> saveDatList = new List<ResourceItem>();

        List<ResourceItem> list = new List<ResourceItem>(items.Values);
        for (int i = 0; i < list.Count; i++)
        {
            // Keeps an item only when its saveDataItemInfo has an entry for this mode and that
            // entry equals the requested type.
            if (list[i].saveDataItemInfo.ContainsKey(mode) && list[i].saveDataItemInfo[mode] == type)
            {
                saveDatList.Add(list[i]);
            }
        }

        return saveDatList;
    }

    public List<ResourceItem> GetSaveDataItems(int mode)
    {
        List<ResourceItem> saveDatList = new List<ResourceItem>();

        List<ResourceItem> list = new List<ResourceItem>(items.Values);
        for (int i = 0; i < list.Count; i++)
        {
            // Keeps every item that has any saveDataItemInfo entry for the mode, whatever its
            // type.
            if (list[i].saveDataItemInfo.ContainsKey(mode))
            {
                saveDatList.Add(list[i]);
            }
        }

        return saveDatList;
    }

    public string GetRidePrefabName(PlayerUnit masterUnit, ResourceItem resItem)
    {
        // Defaults to the item's own prefab. Only an exception of type 1 can override it. Other
        // positive types, and type 0, keep the default.
        string result = resItem.prefabName;

        if(resItem.rideException.type > 0)
        {
            if(resItem.rideException.type == 1)
            {
                //내 스킨인지
                if(masterUnit != null &&masterUnit.resourceUnit == resItem.rideException.skinID)
                {
                    result = resItem.rideException.prefab;
                }
            }
        }

        return result;
    }

    public string GetRidePrefabName(ResourceItem resItem)
    {
        string result = resItem.prefabName;

        if(resItem.rideException.type > 0)
        {
            if(resItem.rideException.type == 1)
            {
                // The same rule as the overload above, but the skin checked is the local player's
                // humanAvatarID. It falls back to the default when there is no local player.
                MyPlayer mp = GameManager.Get().myPlayer;
                if(mp != null && mp.tplayer.@public.humanAvatarID == resItem.rideException.skinID)
                {
                    result = resItem.rideException.prefab;
                }
            }
        }

        return result;
    }

    //////////////////////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////////////////////

    public void LoadSpriteJsonAll()
    {
        CoroutineManager.Perform(LoadSpriteJsonAllInner(), true);
    }

    private IEnumerator LoadSpriteJsonAllInner()
    {
        int index = 0;
        // The count is re-read on each step, so changes to the unit list during the run change
        // where it ends.
        while(index < _lstUnits.Count)
        {
            // Checked before each unit: the walk stops as soon as the current scene is Scene_Game,
            // and units not yet reached stay unloaded.
            if(GameManager.Get().currentScene is Scene_Game)
            {
                yield break;
            }

            var rUnit = _lstUnits[index];

            if (rUnit != null)
            {
                rUnit.LoadJson();
            }

            // Waiting zero seconds still suspends until a later frame, so at most one unit's data
            // is loaded per frame.
            yield return new WaitForSeconds(0.0f);
            index++;
        }
    }

    public void LoadSpriteJson(List<int> ids)
    {
        CoroutineManager.Perform(LoadSpriteJsonInner(ids), true);
    }

    public void StopLoadSpriteJson()
    {
        _stopLoadSpriteJson = true;
    }

    private IEnumerator LoadSpriteJsonInner(List<int> ids)
    {
        int index = 0;
        while(index < ids.Count)
        {
            // The stop request is honoured before the next id is loaded. The flag is reset here so
            // that a later run is not stopped by the same request.
            if(_stopLoadSpriteJson)
            {
                _stopLoadSpriteJson = false;
                yield break;
            }

            int id = ids[index];
            // Ids with no loaded unit are skipped, and the loop moves on.
            ResourceUnit rUnit = getUnitByID(id);

            if (rUnit != null)
            {
                rUnit.LoadJson();
            }

            yield return new WaitForSeconds(0.0f);
            index++;
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////////////////////

    public void ReleaseUnitSprites()
    {
        CoroutineManager.Perform(ReleaseUnitSpritesInner(), true);
    }

    private IEnumerator ReleaseUnitSpritesInner()
    {
        int index = 0;
        // Releases one unit's sprite per frame, in list order, before the final asset unload.
        while(index < _lstUnits.Count)
        {
            var rUnit = _lstUnits[index];
            if (rUnit != null)
            {
                rUnit.ReleaseSprite();
            }

            yield return new WaitForSeconds(0.0f);
            index++;
        }

        // Yielding the inner enumerator runs it as a nested coroutine, so the unload starts only
        // after every unit has been released.
        yield return ReleaseUnusedAssetsInner();
    }

    public void ReleaseUnusedAssets()
    {
        CoroutineManager.Perform(ReleaseUnusedAssetsInner());
    }

    private IEnumerator ReleaseUnusedAssetsInner()
    {
        // Unity frees assets that nothing references any more. Sprites released above become
        // eligible only once no other object still holds them.
        AsyncOperation ao = Resources.UnloadUnusedAssets();
        ao.priority = 1;

        // The coroutine ends only when the unload operation has completed.
        yield return ao;
    }
}

/*
 * Holds one catalog entry (skin, accessory, pet, ride, banner, bundle and so on) and builds it
 * from an XML element through LoadFrom, the only place an instance is created. LoadFrom turns
 * child elements and attributes into fields, applies the From/To sale window through
 * CheckItemDate, and adds any entry that lists SkinSetID children to ResourceManager's skinSets
 * list. GettableInShop later reads that list. Sprites and the money texture are built on first
 * access and cached. Other queries combine the stored data with live state from GameManager, such
 * as the current event and the player's pets and rides.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Fields such as id and name are not declared here and come from ResourceBase. Numeric fields held
/// as ObscuredInt or ObscuredFloat from the anti-cheat library convert to and from plain int and
/// float wherever they are assigned or compared.
/// </summary>
public class ResourceItem : ResourceBase
{
	#region Item Type Key
	/// <summary>
	/// LoadFrom lower-cases the XML Type text and compares it with these lower-case keys, so the
	/// Type element's letter case does not matter.
	/// </summary>
	private const string KEY_ONI_SKIN = "oniskin";
	private const string KEY_HUMAN_SKIN = "humanskin";
	private const string KEY_UPGRADE = "upgrade";
	private const string KEY_ARROW_SKIN = "arrowskin";
	private const string KEY_ITEM = "item";
	private const string KEY_CASH = "cash";
	private const string KEY_ACCESSORY = "avatar";
	private const string KEY_ETC = "etc";
	private const string KEY_PET = "pet";
	private const string KEY_PET_ETC = "petetc";
	private const string KEY_EMBLEM = "emblem";
	private const string KEY_ACTION = "action";
	private const string KEY_MOVABLE_BANNER = "movablebanner";
	private const string KEY_PURCHASABLE_BANNER = "purchasablebanner";
	private const string KEY_DESC_BANNER = "descbanner";
	private const string KEY_NPC_BANNER = "npcbanner";
	private const string KEY_FASHION_SHOW = "fashionshow";
    private const string KEY_RIDE = "ride";
    private const string KEY_TILE = "tile";
    #endregion

    /// <summary>
    /// GetCubeTier compares the second Option price against these two values to decide the cube
    /// tier.
    /// </summary>
    private const int NORMAL_PRICE = 139;
    private const int RARE_PRICE = 179;

    /// <summary>
    /// PetType text is lower-cased before it is compared with these keys.
    /// </summary>
    private const string KEY_PET_DOG = "dog";
    private const string KEY_PET_CAT = "cat";

    /// <summary>
    /// Appended to prefabName to build the prefab name of a SOLO ride exception, for example
    /// "horse" becomes "horse_solo".
    /// </summary>
    private const string RIDE_POSTFIX_SOLO = "_solo";

    public string uiSpriteName;
	public string spriteName;
	public string textureName;
	public string prefabName;
	public string upgradeTextureName;
	public string moneySpriteName;
	public string desc;
	public string subDesc;
	public ObscuredInt price;
	public ObscuredInt cashPrice;
	public string actionName;
	public string shopAction;
	public bool isPlayOnce = false;
	public ObscuredFloat realPrice;
	public string icon;
	public ObscuredInt type;
	public bool visible;
	public bool buyable;
	public bool isOnlyEventItem = false;
	public bool isGacha11 = false;
	public bool isNewItem = false;
    public bool isRotationItem = false;
    public int rotationOrder = 100;
	public float salePercentage = 0.0f;
    public int setItemDay;
    public List<SetElement> setElems = null;
    public int boostPercentInUI = 0;
	public string onestoreItemID;
	public string googleItemID;
	public string appleItemID;
	public bool awesomePack = false;
	public bool infiniteSkinPack = false;
	public bool eventAwesomePack = false;
	public bool nameTagGacha = false;
	public bool isEventBanner = false;
	/// <summary>
	/// Set only from the AvatarIndex element. When that element is missing or unrecognized, this
	/// keeps the enum default, which is WING because WING is the first member.
	/// </summary>
	public AccType accType;
	/// <summary>
	/// A DateTime left at its default has Year 1. CheckItemDate treats that as "no window given"
	/// and skips the date check.
	/// </summary>
	public DateTime from = new DateTime();
	public DateTime to = new DateTime ();
	public int order = 0;
	public bool countable = false;
	public string labItemTier;
	public int labPrice = 0;
	/// <summary>
	/// 100 means the item cannot be obtained in the lab (see GettableInLab). LoadFrom replaces it
	/// only for oni and human skins that have a Laboratory element.
	/// </summary>
	public int labLevel = 100;
	public bool isExcluded = false;
	/// <summary>
	/// Filled in step with dayList, one entry per Option element. priceTypeList receives an entry
	/// only for MINERAL or GAS price types.
	/// </summary>
	public List<ObscuredInt> priceList = new List<ObscuredInt>();
	public List<PriceType> priceTypeList = new List<PriceType>();
	public PetType petType = PetType.Dog;
	public string realName = null;
	public string subName = null;
	/// <summary>
	/// -1 means no UI type. LoadFrom sets it only to the purchasable or movable banner value.
	/// </summary>
	public ObscuredInt uiType = -1;
    /// <summary>
    /// Keyed by the Event element's key attribute. GetEventInfo looks it up with the game's current
    /// event id.
    /// </summary>
    private Dictionary<int, EventInfo> eventInfoDic = new Dictionary<int, EventInfo>();
    public int unitID = -1;
	public bool isRecommend = false;
	public bool isNewRecommend = false;
    public bool isNewRecommendWithOption = false;
    public List<RecommendOption> recommendOptionList = new List<RecommendOption>();
    public bool isUsableETC = false;
	public bool onlyGM = false;
    public List<int> skinSetIds = new List<int>();
	public List<ShopPosition> bannerPosition;
    public ShopPosition positionToMove;
    public RideException rideException = new RideException();
    public string uiName;
	public string iconName;
	public ObscuredInt param1 = 0;
	public ObscuredInt param2 = 0;
    public int levelLimit = 1;
    public int rideLimit = 1;
	public bool frontWing = false;
	public string sceneToMove = string.Empty;
    public int emblemNo = -1;
    #region CubeReward
    public List<ObscuredInt> freeToBuyList = new List<ObscuredInt>();
    #endregion

    /// <summary>
    /// Defaults from LoadFrom are 0 and Single.MaxValue, so an item with neither element passes
    /// IsSupportableClientVersion on any version.
    /// </summary>
    private float minimumClientVersion;
	private float maximumClientVersion;

	#region Lazy loading variables
	/// <summary>
	/// Null until the matching property is first read. After that, the property returns the cached
	/// object.
	/// </summary>
	private ResourceSprite _sprite;
	private ResourceSprite _uiSprite;
	private Texture2D moneyTexture;
	#endregion

	/// <summary>
	/// Row is the integer value of a Global.Language, and column 0 is Android while column 1 is any
	/// other platform. Each cell holds the raw IAPPrice text.
	/// </summary>
	public string[,] IAPPrice = new string[11, 2];
    /// <summary>
    /// Bonus item id mapped to its amount. When an ID repeats, the first one read wins.
    /// </summary>
    public Dictionary<int, int> bonusItems = new Dictionary<int, int>();
    /// <summary>
    /// Game mode number mapped to the save-data use. When a mode repeats, the first one read wins.
    /// </summary>
    public Dictionary<int, SaveItemType> saveDataItemInfo = new Dictionary<int, SaveItemType>();
    public List<int> dayList = new List<int>();
    /// <summary>
    /// LoadFrom always puts the fixed default action id first, so this list is never empty after
    /// loading.
    /// </summary>
    public List<int> actionIDList = new List<int>();
    /// <summary>
    /// Private, so instances are created only inside this class, through LoadFrom.
    /// </summary>
    ResourceItem(int id): base(id) { }

    /// <summary>
    /// Returns the EventInfo stored under GameManager's current event id, or null when this item
    /// defines nothing for that event.
    /// </summary>
    public EventInfo GetEventInfo()
    {
        int currentEventID = GameManager.Get().CurrentEvent;
        if (eventInfoDic.ContainsKey(currentEventID))
        {
            return eventInfoDic[currentEventID];
        }
        return null;
    }

    /// <summary>
    /// True for every value except the 100 sentinel. A Laboratory element without a Level child
    /// yields -1, which still counts as obtainable in the lab.
    /// </summary>
    public bool GettableInLab()
    {
        return labLevel != 100;
    }

    /// <summary>
    /// With both names empty, returns the base name. With only realName set, returns realName. With
    /// subName set, joins the two with a space, subName first; for example subName "Golden" and
    /// realName "Fox" give "Golden Fox".
    /// </summary>
    public string fullName
    {
        get
        {
            if (Utility.IsNullOrEmpty(realName) && Utility.IsNullOrEmpty(subName))
            {
                return name;
            }
            if (Utility.IsNullOrEmpty(subName))
            {
                return realName;
            }
            else
            {  
                StringBuilder sb = new StringBuilder();
                sb.Append(subName);
                sb.Append(" ");
                sb.Append(realName);
                return sb.ToString();
            }
        }
    }

    /// <summary>
    /// Builds the localization key by prefixing the tier text, so tier "2" looks up "ItemTier2".
    /// Returns an empty string when no tier was loaded.
    /// </summary>
    public string labTierName
    {
        get
        {
            if (!Utility.IsNullOrEmpty(labItemTier))
            {
                return LocalizerUtility.Localized("ItemTier" + labItemTier);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Built once from spriteName and the item's type, then cached. A null spriteName yields null,
    /// and the getter checks again on the next read.
    /// </summary>
    public ResourceSprite sprite
    {
        get
        {
            return _sprite ?? (_sprite = spriteName == null ? null : new ResourceSprite(spriteName, (int)this.type));
        }
    }

    /// <summary>
    /// Same caching as sprite, but the sprite is built from uiSpriteName alone, without the type.
    /// </summary>
    public ResourceSprite uiSprite
    {
        get
        {
            return _uiSprite ?? (_uiSprite = uiSpriteName == null ? null : new ResourceSprite(uiSpriteName));
        }
    }
    /// <summary>
    /// Uses only the file name of moneySpriteName inside Data/Sprites, so "ui/gem.png" loads
    /// "Data/Sprites/gem.png". The texture is cached only when loading returns a non-null texture,
    /// so a failed load is retried on the next read.
    /// </summary>
    public Texture2D MoneyTexture
    {
        get
        {
            return moneyTexture != null ? moneyTexture :
                moneySpriteName == null ? null :
                (moneyTexture = Utility.LoadResource<Texture2D>(string.Format("Data/Sprites/{0}.png", (Path.GetFileNameWithoutExtension(moneySpriteName))), true));
        }
    }

    /// <summary>
    /// Builds a complete item from one item element. Each int.Parse, bool.Parse or ParseExact
    /// outside the Event loop throws out of this method on malformed text. Several steps depend on
    /// earlier ones: the type before Laboratory, FashionShow and the pet and ride queries; Visible
    /// and Buyable before CheckItemDate; and Prefab before RideException.
    /// </summary>
    public static ResourceItem LoadFrom(XmlNode n)
    {
        // A missing ID attribute or non-integer text throws here, before any other field is read.
        ResourceItem item = new ResourceItem(int.Parse(n.Attributes["ID"].InnerText));

        // Display texts pass through the localizer. IconName, sprite names and store ids are
        // stored as raw text.
        item.name = LocalizerUtility.Localized(Utility.GetChildText(n, "Name"));
        item.realName = LocalizerUtility.Localized(Utility.GetChildText(n, "RealName"));
        item.subName = LocalizerUtility.Localized(Utility.GetChildText(n, "SubName"));

        item.uiName = LocalizerUtility.Localized(Utility.GetChildText(n, "UIName"));
        item.iconName = Utility.GetChildText(n, "IconName");

        item.desc = LocalizerUtility.Localized(Utility.GetChildText(n, "Desc"));
        item.subDesc = LocalizerUtility.Localized(Utility.GetChildText(n, "SubDesc"));

        // An empty or unrecognized Type leaves item.type unset by this chain.
        string type = Utility.GetChildText(n, "Type");
        if (!Utility.IsNullOrEmpty(type))
        {
            type = type.ToLower();
            if (type.Equals(KEY_ONI_SKIN))
            {
                item.type = Type.ONI_SKIN;
            }
            else if (type.Equals(KEY_HUMAN_SKIN))
            {
                item.type = Type.HUMAN_SKIN;
            }
            else if (type.Equals(KEY_UPGRADE))
            {
                item.type = Type.UPGRADE;
            }
            else if (type.Equals(KEY_ARROW_SKIN))
            {
                item.type = Type.ARROW_SKIN;
            }
            else if (type.Equals(KEY_ITEM))
            {
                item.type = Type.ITEM;
            }
            else if (type.Equals(KEY_CASH))
            {
                item.type = Type.CASH;
            }
            else if (type.Equals(KEY_ACCESSORY))
            {
                item.type = Type.ACCESSORY;
            }
            else if (type.Equals(KEY_ETC))
            {
                item.type = Type.ETC;
            }
            else if (type.Equals(KEY_PET))
            {
                item.type = Type.PET;
            }
            else if (type.Equals(KEY_PET_ETC))
            {
                item.type = Type.PET_ETC;
            }
            else if (type.Equals(KEY_EMBLEM))
            {
                item.type = Type.EMBLEM;
            }
            else if (type.Equals(KEY_ACTION))
            {
                item.type = Type.ACTION;
            }
            else if(type.Equals(KEY_MOVABLE_BANNER))
            {
                item.type = Type.MOVABLE_BANNER;
            }
            else if (type.Equals(KEY_PURCHASABLE_BANNER))
            {
                item.type = Type.PURCHASABLE_BANNER;
            }
            else if (type.Equals(KEY_DESC_BANNER))
            {
                item.type = Type.DESC_BANNER;
            }
            else if (type.Equals(KEY_NPC_BANNER))
            {
                item.type = Type.NPC_BANNER;
            }
            else if (type.Equals(KEY_FASHION_SHOW))
            {
                item.type = Type.FASHION_SHOW;
            }
            else if (type.Equals(KEY_RIDE))
            {
                item.type = Type.RIDE;
            }
            else if (type.Equals(KEY_TILE))
            {
                item.type = Type.TILE;
            }
        }
        // Applied after the Type text is parsed, so these two ids always end up as purchasable
        // banners, whatever their XML says.
        if(item.id == 1407 || item.id == 1436)
        {
            item.type = Type.PURCHASABLE_BANNER;
        }
        // Only the two banner kinds are recognized. Any other UIType leaves uiType at -1.
        string uiType = Utility.GetChildText(n, "UIType");
        if(!Utility.IsNullOrEmpty(uiType))
        {
            uiType = uiType.ToLower();
            if (uiType.Equals(KEY_PURCHASABLE_BANNER))
            {
                item.uiType = Type.PURCHASABLE_BANNER;
            }
            else if(uiType.Equals(KEY_MOVABLE_BANNER))
            {
                item.uiType = Type.MOVABLE_BANNER;
            }
        }
        // Unrecognized or missing text keeps the Dog default.
        string petType = Utility.GetChildText(n, "PetType");
        if (!Utility.IsNullOrEmpty(petType))
        {
            petType = petType.ToLower();
            if (petType.Equals(KEY_PET_DOG))
            {
                item.petType = PetType.Dog;
            }
            else if (petType.Equals(KEY_PET_CAT))
            {
                item.petType = PetType.Cat;
            }
        }
        // ".//" matches Option elements at any depth under the item. Each one adds a price
        // (default 0) and a day count (default 0), and adds a price type when one is recognized.
        XmlNodeList priceNodeList = n.SelectNodes(".//Option");
        if (priceNodeList != null)
        {
            for (int i = 0; i < priceNodeList.Count; ++i)
            {
                int key = int.Parse(priceNodeList[i].Attributes["key"].InnerText);
                item.priceList.Add(int.Parse(Utility.GetChildText(priceNodeList[i], "Price", "0")));
                string priceTypeString = Utility.GetChildText(priceNodeList[i], "PriceType");
                if (Utility.GetChildText(priceNodeList[i], "PriceType") == "MINERAL")
                {
                    item.priceTypeList.Add(PriceType.Mineral);
                }
                else if (priceTypeString == "GAS")
                {
                    item.priceTypeList.Add(PriceType.Gas);
                }
                item.dayList.Add((int.Parse(Utility.GetChildText(priceNodeList[i], "Days", "0"))));
            }
        }

        // Each Event element is parsed inside its own try block. A bad number, a missing key
        // attribute or a repeated key (Dictionary.Add throws on duplicates) is logged, only that
        // entry is dropped, and the first entry with a given key is kept.
        XmlNodeList eventNodeList = n.SelectNodes(".//Event");
        if (eventNodeList != null)
        {
            for(int i = 0; i < eventNodeList.Count; ++i)
            {
                try
                {
                    int key = int.Parse(eventNodeList[i].Attributes["key"].InnerText);
                    EventInfo eventInfo = new EventInfo();

                    eventInfo.eventName = Utility.GetChildText(eventNodeList[i], "EventName", string.Empty);
                    // A missing Days element gives -1, the same value the EventInfo constructor
                    // uses.
                    eventInfo.days = int.Parse(Utility.GetChildText(eventNodeList[i], "Days", "-1"));
                    string priceTypeString = Utility.GetChildText(eventNodeList[i], "PriceType", string.Empty);

                    if (priceTypeString == "MINERAL")
                    {
                        eventInfo.priceType = PriceType.Mineral;
                    }
                    else if (priceTypeString == "GAS")
                    {
                        eventInfo.priceType = PriceType.Gas;
                    }
                    else if (priceTypeString == "EVENT")
                    {
                        eventInfo.priceType = PriceType.Event;
                    }
                    // ItemType defaults to "ITEM". Matching here is exact and case-sensitive, and
                    // unmatched text keeps the constructor's Item value.
                    string itemTypeString = Utility.GetChildText(eventNodeList[i], "ItemType", "ITEM");
                    if (itemTypeString == "ITEM")
                    {
                        eventInfo.eventItemType = EventItemType.Item;
                    }
                    else if (itemTypeString == "MINERAL")
                    {
                        eventInfo.eventItemType = EventItemType.Mineral;
                    }
                    else if (itemTypeString == "GAS")
                    {
                        eventInfo.eventItemType = EventItemType.Gas;
                    }

                    eventInfo.moneyItemID = int.Parse(Utility.GetChildText(eventNodeList[i], "MoneyItemID", "-1"));
                    eventInfo.price = int.Parse(Utility.GetChildText(eventNodeList[i], "Price", "0"));
                    eventInfo.amount = int.Parse(Utility.GetChildText(eventNodeList[i], "Amount", "0"));
                    eventInfo.order = int.Parse(Utility.GetChildText(eventNodeList[i], "Order", "0"));
                    eventInfo.checkEventStatus = bool.Parse(Utility.GetChildText(eventNodeList[i], "CheckEventStatus", "false"));
                    item.eventInfoDic.Add(key, eventInfo);
                }
                catch(Exception e)
                {
                    Utility.Log(e);
                }
            }
        }

        // Each FreeToBuy element's text must be an integer, or the parse throws out of LoadFrom.
        XmlNodeList freeBuyList = n.SelectNodes(".//FreeToBuy");
        if (freeBuyList != null)
        {
            for (int i = 0; i < freeBuyList.Count; ++i)
            {
                item.freeToBuyList.Add(int.Parse(freeBuyList[i].InnerText));
            }
        }

        item.price = int.Parse(Utility.GetChildText(n, "Price", "0"));
        item.cashPrice = int.Parse(Utility.GetChildText(n, "CashPrice", "0"));
        // Parsed with the invariant culture, so "1.5" reads as one and a half on any device
        // locale.
        item.realPrice = float.Parse(Utility.GetChildText(n, "RealPrice", "0"), System.Globalization.CultureInfo.InvariantCulture);

        XmlNodeList IAPNodeList = n.SelectNodes(".//IAPPrice");
        XmlNodeList excludedNodeList = n.SelectNodes(".//Excluded");
        // The current language is read once and compared with each Excluded element below.
        Global.Language language = Global.GlobalManager.Get().language;

        // Checks every Excluded element under the item at any depth. The item is flagged as
        // excluded as soon as one of them maps to the current language.
        if (excludedNodeList != null &&
            excludedNodeList.Count != 0)
        {
            for (int i = 0; i < excludedNodeList.Count; i++)
            {
                if(language == Global.GlobalUtility.ShortNameToLanguage(excludedNodeList[i].InnerText))
                {
                    item.isExcluded = true;
                    break;
                }
            }
        }

        if (IAPNodeList != null &&
            IAPNodeList.Count != 0)
        {
            for (int i = 0; i < IAPNodeList.Count; ++i)
            {

                string locale = IAPNodeList[i].Attributes["Locale"].InnerText;
                Global.Language eachLanguage = Global.GlobalUtility.ShortNameToLanguage(locale);

                bool isAndroid = IAPNodeList[i].Attributes["Platform"].InnerText.Equals("Android");

                // For example, a Locale mapping to language value 3 with Platform "Android" fills
                // IAPPrice[3,0]. Any other Platform text fills column 1, and a later node with the
                // same pair overwrites an earlier one.
                item.IAPPrice[(int)eachLanguage, isAndroid ? 0 : 1] = IAPNodeList[i].InnerText;
            }
        }

        // Only the first UnitID element is used. This id, not the item id, is what GetTPet matches
        // against owned pets.
        XmlNode unitIDInfo = n.SelectSingleNode(".//UnitID");
        if(unitIDInfo != null)
        {
            item.unitID = int.Parse(unitIDInfo.InnerText);
        }

        XmlNodeList skinSetIDList = n.SelectNodes(".//SkinSetID");
        for (int i = 0; i < skinSetIDList.Count; ++i)
        {
            item.skinSetIds.Add(int.Parse(skinSetIDList[i].InnerText));
        }

        // LoadFrom adds each item with at least one skin set id to ResourceManager's shared
        // skinSets list. Loading the same element twice adds the item twice.
        if(item.skinSetIds.Count != 0)
        {
            ResourceManager.Get().skinSets.Add(item);
        }

        item.levelLimit = int.Parse(Utility.GetChildText(n, "LevelLimit", "1"));

		// The null check keeps spriteName null when the element is missing, which the sprite
		// getter relies on to return null.
		if ( Utility.GetChildText(n, "Sprite") != null ) {
			item.spriteName = Utility.GetChildText(n, "Sprite");
		}

		if ( Utility.GetChildText(n, "UISprite") != null ) {
			item.uiSpriteName = Utility.GetChildText(n, "UISprite");
		}

		item.textureName = Utility.GetChildText(n, "Texture");
		item.upgradeTextureName = Utility.GetChildText(n, "UpgradeTexture");
		item.prefabName = Utility.GetChildText(n, "Prefab");
		// Visible and Buyable default to true. CheckItemDate may later turn both off.
		item.visible = Utility.GetChildBoolean(n, "Visible", true);
		item.buyable = Utility.GetChildBoolean(n, "Buyable", true);
		item.isOnlyEventItem = Utility.GetChildBoolean(n, "isOnlyEventItem", false);
		item.isGacha11 = Utility.GetChildBoolean(n, "IsGacha11", false);

        // From and To must exactly match the pattern "yyyy-MM-dd HH:mm:ss", or ParseExact throws.
        // A missing element leaves the Year 1 default.
        string fromString = Utility.GetChildText(n, "From");
        if (fromString != null)
        {
            item.from = DateTime.ParseExact(fromString, "yyyy-MM-dd HH:mm:ss", null);
        }

        string toString = Utility.GetChildText(n, "To");
        if (toString != null)
        {
            item.to = DateTime.ParseExact(toString, "yyyy-MM-dd HH:mm:ss", null);
        }

        // This must run after Visible and Buyable are read. Called earlier, both flags would still
        // be false, CheckItemDate would return at once, and the sale window would have no effect.
        item.CheckItemDate();

        // The paths in these four pack blocks have no ".//", so only direct children are found.
        // Each flag is set when its element exists and cleared if any Excluded child equals the
        // current nation short name.
        XmlNode awesomeNode = n.SelectSingleNode("AwesomePackInfo");
		if (awesomeNode != null) {
			item.awesomePack = true;
			XmlNodeList excluded = awesomeNode.SelectNodes("Excluded");
			for (int i = 0; i < excluded.Count; ++i) {
				if (Global.GlobalManager.Get().NationShortName() == excluded[i].InnerText) {
					item.awesomePack = false;
				}
			}
		}

		XmlNode infiniteNode = n.SelectSingleNode("InfiniteSkinPack");
		if (infiniteNode != null) {
			item.infiniteSkinPack = true;
			XmlNodeList excluded = infiniteNode.SelectNodes("Excluded");
			for (int i = 0; i < excluded.Count; ++i) {
				if (Global.GlobalManager.Get().NationShortName() == excluded[i].InnerText) {
					item.infiniteSkinPack = false;
				}
			}
		}

		XmlNode eventPackNode = n.SelectSingleNode("EventAwesomePackInfo");
		if (eventPackNode != null) {
			item.eventAwesomePack = true;
			XmlNodeList excluded = eventPackNode.SelectNodes("Excluded");
			for (int i = 0; i < excluded.Count; ++i) {
				if (Global.GlobalManager.Get().NationShortName() == excluded[i].InnerText) {
					item.eventAwesomePack = false;
				}
			}
		}

		XmlNode nameTagGachaNode = n.SelectSingleNode("NameTagGacha");
		if (nameTagGachaNode != null) {
			item.nameTagGacha = true;
			XmlNodeList excluded = nameTagGachaNode.SelectNodes("Excluded");
			for (int i = 0; i < excluded.Count; ++i) {
				if (Global.GlobalManager.Get().NationShortName() == excluded[i].InnerText) {
					item.nameTagGacha = false;
				}
			}
		}

		// True whenever a direct EventBanner child exists, whatever it contains.
		item.isEventBanner = n.SelectSingleNode("EventBanner") != null;

		item.param1 = int.Parse(Utility.GetChildText(n, "Param1", "0"));
		item.param2 = int.Parse(Utility.GetChildText(n, "Param2", "0"));

		item.googleItemID = Utility.GetChildText(n, "GoogleItemID");
		item.appleItemID = Utility.GetChildText(n, "AppleItemID");
        item.onestoreItemID = Utility.GetChildText(n, "OneStoreItemID");

		// Compared case-sensitively, unlike Type and PetType.
		string accString = Utility.GetChildText(n, "AvatarIndex");
		if (accString != null) {
			if (accString.Equals("Wing")) {
				item.accType = AccType.WING;
			} else if (accString.Equals("ChatBalloon")) {
				item.accType = AccType.CHAT_BALLOON;
			} else if (accString.Equals("Aura")) {
				item.accType = AccType.AURA;
			} else if (accString.Equals("NameTag")) {
				item.accType = AccType.NAME_TAG;
            }
            else if (accString.Equals("Ring"))
            {
                item.accType = AccType.RING;
            }
        }

        item.order = int.Parse(Utility.GetChildText(n, "Order", "0"));
		item.countable = Utility.GetChildBoolean(n, "Countable", false);
		// Lab data is read only for oni and human skins. Every other type keeps labLevel at 100,
		// and GettableInLab reports false for them.
		if(item.type == Type.ONI_SKIN || item.type == Type.HUMAN_SKIN)
		{
			XmlNodeList labNode = n.SelectNodes(".//Laboratory");
			if (labNode.Count != 0)
			{
				// Only the first Laboratory element is used. Missing Level or Price children give
				// -1.
				item.labLevel = Utility.GetChildInt(labNode[0], "Level", -1);
				item.labItemTier = Utility.GetChildText(labNode[0], "Tier");
				item.labPrice = Utility.GetChildInt(labNode[0], "Price", -1);
			}
			else
			{
				item.labLevel = 100;
			}
		}
		// SetItemDay defaults to 30 when the element is missing.
		item.salePercentage = Utility.GetChildFloat(n, "SalePercentage", 0.0f);
        item.setItemDay = Utility.GetChildInt(n, "SetItemDay", 30);
        // setElems is created only for fashion-show items and stays null for every other type.
        // Missing ID, Price or CashPrice children become -1.
        if(item.type == Type.FASHION_SHOW)
        {
            item.setElems = new List<SetElement>();
            XmlNodeList setElemNodeList = n.SelectNodes(".//SetElement");
            for(int i = 0; i < setElemNodeList.Count; ++i)
            {
                SetElement setElem = new SetElement();
                setElem.id = Utility.GetChildInt(setElemNodeList[i], "ID", -1);
                setElem.price = Utility.GetChildInt(setElemNodeList[i], "Price", -1);
                setElem.cashPrice = Utility.GetChildInt(setElemNodeList[i], "CashPrice", -1);
                item.setElems.Add(setElem);
            }
        }
		item.boostPercentInUI = Utility.GetChildInt(n, "BoostPercentInUI", 0);
        item.rideLimit = Utility.GetChildInt(n, "RideLimit", 1);
        item.isRecommend = Utility.GetChildBoolean(n, "IsRecommend", false);
        item.isNewRecommend = Utility.GetChildBoolean(n, "IsNewRecommend", false);
        // The presence of any IsNewRecommendWithOption element turns on isNewRecommendWithOption.
        // Each element becomes one RecommendOption.
        XmlNodeList recommendOptionList = n.SelectNodes(".//IsNewRecommendWithOption");
        if(recommendOptionList != null && recommendOptionList.Count > 0)
        {
            item.isNewRecommendWithOption = true;
            for(int i = 0; i < recommendOptionList.Count; ++i)
            {
                XmlNode recommendNode = recommendOptionList[i];
                RecommendOption recOption = new RecommendOption();
                // Defaults to an empty string so the Equals calls below cannot receive null. Text
                // other than SkinSet, PetSet or AccSet maps to NONE.
                string typeString = Utility.GetChildText(recommendNode, "Type", string.Empty);

                if (typeString.Equals("SkinSet"))
                {
                    recOption.optionType = RecommendOption.OptionType.SKIN;
                }
                else if (typeString.Equals("PetSet"))
                {
                    recOption.optionType = RecommendOption.OptionType.PET;
                }
                else if (typeString.Equals("AccSet"))
                {
                    recOption.optionType = RecommendOption.OptionType.ACC;
                }
                else
                {
                    recOption.optionType = RecommendOption.OptionType.NONE;
                }

                recOption.setID = Utility.GetChildInt(recommendNode, "SetID", -1);
                recOption.amount = Utility.GetChildInt(recommendNode, "Amount", 0);
                item.recommendOptionList.Add(recOption);
            }
        }
        item.isUsableETC = Utility.GetChildBoolean(n, "UsableETC", false);
		item.moneySpriteName = Utility.GetChildText(n, "MoneyTexture");
        item.emblemNo = int.Parse(Utility.GetChildText(n, "EmblemNo", "-1"));

        XmlNodeList actionNodeList = n.SelectNodes(".//Action");
        // The fixed default action id is added before the ids from the XML Action elements, so
        // every item reports at least that action.
        item.actionIDList.Add(7000); //default;
        if(actionNodeList != null && actionNodeList.Count > 0)
        {
            for(int i = 0; i < actionNodeList.Count; ++i)
            {
                item.actionIDList.Add(int.Parse(actionNodeList[i].InnerText));
            }
        }
        // Default animation names are used when ActionName or ShopAction is missing.
        item.actionName = Utility.GetChildText(n, "ActionName", "down_idle");
		item.shopAction = Utility.GetChildText(n, "ShopAction", "down");
		item.isPlayOnce = Utility.GetChildBoolean(n, "IsPlayOnce", false);
		item.frontWing = Utility.GetChildBoolean(n, "FrontWing", false);

		// Read as plain floats, so a version is compared as a decimal number: "1.10" equals "1.1"
		// and is lower than "1.9".
		item.minimumClientVersion = Utility.GetChildFloat(n, "MinimumClientVersion", 0f);
		item.maximumClientVersion = Utility.GetChildFloat(n, "MaximumClientVersion", Single.MaxValue);

        // bannerPosition stays null unless a Positions element exists. Missing MenuIdx or TabIdx
        // attributes give -1.
        XmlNode positionNode = n.SelectSingleNode(".//Positions");
        if(positionNode != null)
        {
            XmlNodeList positionList = positionNode.SelectNodes(".//Position");
            item.bannerPosition = new List<ShopPosition>();
            for(int i = 0; i < positionList.Count; ++i)
            {
                XmlNode pos = positionList[i];
                ShopPosition tpos = new ShopPosition();
                tpos.menuIdx = Utility.GetAttributeInt(pos, "MenuIdx", -1);
                tpos.tabIdx = Utility.GetAttributeInt(pos, "TabIdx", -1);
                item.bannerPosition.Add(tpos);
            }
        }

        item.sceneToMove = Utility.GetChildText(n, "SceneToMove");
		// positionToMove stays null when there is no PositionToMove element.
		XmlNode posToMove = n.SelectSingleNode(".//PositionToMove");
		if (posToMove != null) {
            item.positionToMove = new ResourceItem.ShopPosition();
            item.positionToMove.menuIdx = Utility.GetAttributeInt(posToMove, "MenuIdx", -1);
            item.positionToMove.tabIdx = Utility.GetAttributeInt(posToMove, "TabIdx", -1);
        }

        item.onlyGM = Utility.GetChildBoolean(n, "OnlyGM", false);

        // The Mode attribute defaults to -1. Only Revive and Mission are recognized, and any other
        // Type is stored as NONE.
        XmlNodeList saveDataNodeList = n.SelectNodes(".//SaveDataItem");
        if (saveDataNodeList != null)
        {
            for(int i = 0; i < saveDataNodeList.Count; ++i)
            {
                XmlNode saveDataNode = saveDataNodeList[i];
                int mode = Utility.GetAttributeInt(saveDataNode, "Mode", -1);
                string typeString = Utility.GetAttributeText(saveDataNode, "Type");
                SaveItemType sType = SaveItemType.NONE;
                if (typeString.Equals("Revive"))
                {
                    sType = SaveItemType.Revive;
                }
                else if (typeString.Equals("Mission"))
                {
                    sType = SaveItemType.Mission;
                }
                if (!item.saveDataItemInfo.ContainsKey(mode))
                {
                    item.saveDataItemInfo.Add(mode, sType);
                }
            }
        }

        XmlNode rideExceptionNode = n.SelectSingleNode(".//RideException");
        if(rideExceptionNode != null)
        {
            string typeString = Utility.GetChildText(rideExceptionNode, "Type", string.Empty);
            if (typeString.Equals("SOLO"))
            {
                item.rideException.type = RideException.Type.SOLO;
                // Uses prefabName, which must already hold the Prefab element's text.
                item.rideException.prefab = item.prefabName + RIDE_POSTFIX_SOLO;
            }
            // The ID is read whenever a RideException element exists, even when its Type is not
            // SOLO.
            item.rideException.skinID = Utility.GetChildInt(rideExceptionNode, "ID", -1);
        }
        // Each BonusItems element gives an item id from its ID attribute and an amount from its
        // text. A missing attribute or non-integer text throws out of LoadFrom.
        XmlNodeList bonusItems = n.SelectNodes(".//BonusItems");
        if(bonusItems != null && bonusItems.Count != 0)
        {
            for(int i = 0; i < bonusItems.Count; ++i)
            {
                int id = int.Parse(bonusItems[i].Attributes["ID"].InnerText);
                if (!item.bonusItems.ContainsKey(id))
                {
                    item.bonusItems.Add(id, int.Parse(bonusItems[i].InnerText));
                }
            }
            
        }
		return item;
	}

	public string realPriceText
	{
		get
		{
			// Multiplies realPrice by 1000 and drops the fraction before adding the localized
			// currency word. A realPrice of 1.5 gives "1500" followed by that word.
			int price = (int)((float)realPrice * 1000f);
			return price + LocalizerUtility.Localized("Won");
		}
	}

	/// <summary>
	/// Inclusive range check of the running bundle version against the item's minimum and maximum
	/// client versions.
	/// </summary>
	public bool IsSupportableClientVersion()
	{
		// Throws if the bundle version string is not a plain decimal number.
		float currentBundleVersion = float.Parse(CurrentBundleVersion.version, System.Globalization.CultureInfo.InvariantCulture);

		return currentBundleVersion >= minimumClientVersion && currentBundleVersion <= maximumClientVersion;
	}

	/// <summary>
	/// Only Dog and Cat have localized names. Any other value gives an empty string.
	/// </summary>
	public static string PetTypeToString(PetType pet)
	{
		switch(pet)
		{
			case PetType.Dog:
				return LocalizerUtility.Localized("PetDog");
			case PetType.Cat:
				return LocalizerUtility.Localized("PetCat");
		}
		return string.Empty;
	}

    /// <summary>
    /// Default action items always count as owned. For any other id, the method does a linear
    /// search of the ids collected by LoadFrom.
    /// </summary>
    public bool HasAction(int actionItemID)
    {
        if (Constants.ItemID.IsDefaultItem(actionItemID))
        {
            return true;
        }
        for (int i = 0; i < actionIDList.Count; ++i)
        {
            if (actionIDList[i] == actionItemID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True for wing, aura and ring accessories and for every ride. Other accessory kinds, such as
    /// name tags and chat balloons, return false, as do other types.
    /// </summary>
    public bool IsUnequipable()
	{
		if(type == Type.ACCESSORY)
		{
			if (accType == AccType.WING || accType == AccType.AURA || accType == AccType.RING)
			{
				return true;
			}
		}
		if(type == Type.RIDE)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Searches the local player's pet list for an entry whose unitID equals this item's UnitID.
	/// Returns null for non-pet items or pets the player does not own.
	/// </summary>
	public sylefen.TPet GetTPet()
	{
		if(type != Type.PET)
		{
			return null;
		}
		List<sylefen.TPet> pets = GameManager.Get().myPlayer.tplayer.@private.pets;
		for(int i = 0; i < pets.Count; ++i)
		{
            sylefen.TPet tPet = pets[i];
			if(tPet.unitID == unitID)
			{
				return tPet;
			}
		}
		return null;
	}

	/// <summary>
	/// Summoned means the player owns the pet and its state is SUMMONED.
	/// </summary>
	public bool IsSummonedPet()
	{
		if(type != Type.PET)
		{
			return false;
		}
		sylefen.TPet tPet = GetTPet();
		if(tPet != null && tPet.state == sylefen.TPet.TState.SUMMONED)
		{
			return true;
		}
		return false;
	}

    /// <summary>
    /// Unlike GetTPet, rides are matched by the item id rather than by unitID.
    /// </summary>
    public sylefen.TRide GetTRide()
    {
        if (type != Type.RIDE)
        {
            return null;
        }
        List<sylefen.TRide> rides = GameManager.Get().myPlayer.tplayer.@private.rides;
        for (int i = 0; i < rides.Count; ++i)
        {
            sylefen.TRide tRide = rides[i];
            if (tRide.unitID == id)
            {
                return tRide;
            }
        }
        return null;
    }

    /// <summary>
    /// True only when the player owns the ride and its state is SUMMONED.
    /// </summary>
    public bool IsSummonedRide()
    {
        if (type != Type.RIDE)
        {
            return false;
        }
        sylefen.TRide tRide = GetTRide();
        if (tRide != null && tRide.state == sylefen.TRide.TState.SUMMONED)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only items with exactly two Option prices are tiered by their second price. For example,
    /// prices [x, 139] give Normal and [x, 179] give Rare. Any other count or second price gives
    /// OnlyCube.
    /// </summary>
    public CubeTier GetCubeTier()
    {
        if(priceList.Count == 2)
        {
            ObscuredInt price = priceList[1];
            if(price == NORMAL_PRICE)
            {
                return CubeTier.Normal;
            }
            else if(price == RARE_PRICE)
            {
                return CubeTier.Rare;
            }
            else
            {
                return CubeTier.OnlyCube;
            }
        }
        return CubeTier.OnlyCube;
    }

	/// <summary>
	/// An item counts as obtainable in the shop through any one of three routes. It is itself
	/// visible and buyable, or it is flagged as an awesome or infinite skin pack, or some visible
	/// and buyable skin set lists its id.
	/// </summary>
	public bool GettableInShop()
	{
        if (this.buyable && this.visible)
        {
            return true;
        }
        if(awesomePack || infiniteSkinPack)
        {
            return true;
        }
        // skinSets is filled as items load, so the answer covers only skin sets that were loaded
        // before this call.
        List<ResourceItem> skinSets = ResourceManager.Get().skinSets;
        for(int i = 0; i < skinSets.Count; ++i)
        {
            ResourceItem skinSet = skinSets[i];
            if (skinSet.buyable && skinSet.visible)
            {
                if (skinSet.skinSetIds.Contains(this.id))
                {
                    return true;
                }
            }
        }

        return false;
	}

    /// <summary>
    /// Can only turn visible and buyable off, never on. Outside the From–To window, compared with
    /// the device's local time, both flags become false.
    /// </summary>
    public void CheckItemDate()
    {
        // If either bound is missing, the item has no window and is left unchanged.
        if(from.Year == 1 || to.Year == 1)
        {
            return;
        }

        // An item already hidden and unbuyable needs no date check.
        if(!visible && !buyable)
        {
            return;
        }

        DateTime current = DateTime.Now;

        if (from > current || to < current)
        {
            visible = false;
            buyable = false;
        }
    }

    #region Lightning
    /// <summary>
    /// 앞에 나타나는 Aura인지 확인한다.
    /// </summary>
    /// <param name="auraPrefab"></param>
    /// <returns>앞에 나타나는 Aura 라면 true</returns>
    public static bool IsFrontAura( Transform auraPrefab )
    {
        if( auraPrefab == null ) return false;

        // Only the first child's local z position is checked. A negative z counts as front.
        Transform chidCubeAura = auraPrefab.childCount > 0 ? auraPrefab.GetChild( 0 ) : null;
        return chidCubeAura != null && chidCubeAura.transform.localPosition.z < 0f;
    }
    #endregion

    /// <summary>
    /// Wraps an int so an item's ObscuredInt type can be cast explicitly and read back as a plain
    /// int. The constants below are the values stored in item.type.
    /// </summary>
    public class Type
    {
        // (ResourceItem.Type)item.type 로 바꾼 값은 아래 상수와 그대로 비교한다.
        private int _value;

        /// <summary>
        /// Copies the numeric value out of the ObscuredInt into a new wrapper. No check is made
        /// that it matches a known constant.
        /// </summary>
        public static explicit operator Type(ObscuredInt value)
        {
            Type type = new Type();
            type._value = value;
            return type;
        }

        public static implicit operator int(Type type)
        {
            return type._value;
        }

        public const int ONI_SKIN = 100;
        public const int HUMAN_SKIN = 101;
        public const int UPGRADE = 102;
        public const int ARROW_SKIN = 103;
        public const int ITEM = 104;
        public const int CASH = 105;
        public const int ACCESSORY = 106;
        public const int ETC = 107;
        public const int PET = 108;
        public const int PET_ETC = 109;
        public const int EMBLEM = 110;
        public const int ACTION = 111;
        public const int MOVABLE_BANNER = 112;
        public const int PURCHASABLE_BANNER = 113;
        public const int DESC_BANNER = 114;
        public const int NPC_BANNER = 115;
        public const int FASHION_SHOW = 116;
        public const int RIDE = 117;
        public const int TILE = 118;

        public const int NONE = 0;
        /// <summary>
        /// These aliases share values with the primary constants above, so, for example,
        /// ZOMBIE_SKIN and ONI_SKIN compare equal.
        /// </summary>
        public const int ZOMBIE_SKIN = ONI_SKIN;
        public const int CHARACTER = HUMAN_SKIN;
        public const int ARROW = ARROW_SKIN;
        public const int ACC = ACCESSORY;
        public const int CHAR_ACTION = ACTION;
        public const int BANNER = MOVABLE_BANNER;           // BannerShopCell: a banner that moves (MovableBehaviour)
        public const int BANNER_2 = PURCHASABLE_BANNER;
        public const int DESC = DESC_BANNER;
        public const int NPC = NPC_BANNER;
        public const int CLOTH = 119;
        public const int Costume = 120;
        public const int EFFECT = 121;
        public const int GOODS = 122;
        public const int OBJECT = 123;
        public const int PACKAGE = 124;
        public const int PET_FOOD = PET_ETC;                // "petetc": the pet's food (Scene_Shop.BuyPetFood)
        public const int RecommendItem = 126;
        public const int RecommendLink = 127;
        public const int SKIN_3D = 128;
        public const int SPIRIT = 129;
        public const int SYSTEM_UNLOCK = PURCHASABLE_BANNER;  // BannerShopCell: a banner that buys (PurchasableBehaviour)
        public const int TRAP = 131;
        public const int WEAPON = 132;

        /// <summary>
        /// True only for oni and human skins.
        /// </summary>
        public static bool IsSkin(int type)
        {
            return type == ONI_SKIN || type == HUMAN_SKIN;
        }

        /// <summary>
        /// True for the four banner kinds parsed from XML.
        /// </summary>
        public static bool IsBanner(int type)
        {
            return type == MOVABLE_BANNER || type == PURCHASABLE_BANNER || type == DESC_BANNER || type == NPC_BANNER;
        }
    }

	/// <summary>
	/// Holds one Event element's settings for an item, returned by GetEventInfo for the current
	/// event.
	/// </summary>
	public class EventInfo
	{
		public string eventName;
		public int order;
		public int days;
		public PriceType priceType;
		public EventItemType eventItemType;
		public int moneyItemID;
		public int price;
		public int amount;
		public bool checkEventStatus;

		/// <summary>
		/// These defaults match the fallbacks LoadFrom passes for missing children, so an Event
		/// element without a child element ends with the same value either way. An unrecognized
		/// PriceType keeps Mineral.
		/// </summary>
		public EventInfo()
		{
			eventName = string.Empty;
			order = 0;
			days = -1;
			priceType = PriceType.Mineral;
			eventItemType = EventItemType.Item;
			moneyItemID = -1;
			price = 0;
			amount = 0;
			checkEventStatus = false;
		}
	}
    /// <summary>
    /// One entry per IsNewRecommendWithOption element. The constructor's values match the fallbacks
    /// used when SetID or Amount are missing.
    /// </summary>
    public class RecommendOption
    {
        public enum OptionType
        {
            NONE = 0,
            SKIN,
            PET,
            ACC
        }

        public OptionType optionType;
        public int setID;
        public int amount;

        public RecommendOption()
        {
            optionType = OptionType.NONE;
            setID = -1;
            amount = 0;
        }
    }

    /// <summary>
    /// One part of a fashion-show set. LoadFrom uses -1 for any missing id or price.
    /// </summary>
    public class SetElement
    {
        public int id;
        public int price;
        public int cashPrice;
        public SetElement() { }
    }

    /// <summary>
    /// Menu and tab indices read from attributes, with -1 when an attribute is missing.
    /// </summary>
    public class ShopPosition
    {
        public int menuIdx;
        public int tabIdx;
        public ShopPosition() { }
    }
    /// <summary>
    /// type holds one of the nested Type constants. prefab and skinID are filled only when the item
    /// has a RideException element.
    /// </summary>
    public class RideException
    {
        public class Type
        {
            public const int NONE = 0;
            public const int SOLO = 1;
        }

        public int type = 0;
        public string prefab = string.Empty;
        public int skinID = -1;

        public RideException() { }
    }

	/// <summary>
	/// Declaration order matters: WING is the default value for accType.
	/// </summary>
	public enum AccType
	{
		WING,
		CHAT_BALLOON,
		AURA,
        NAME_TAG,
        RING
	}

    /// <summary>
    /// Result of GetCubeTier.
    /// </summary>
    public enum CubeTier
    {
        Normal = 0,
        Rare,
        OnlyCube
    }

    public enum EventItemType
    {
        Item,
        Mineral,
        Gas,
        PRODUCT
    }

    public enum LabTier
    {
        Normal = 1,
        High,
        Default,
        Rare,
        Special,
        LabOnly
    }

	/// <summary>
	/// Dog is the first member and also the default given to petType.
	/// </summary>
	public enum PetType
	{
        Dog,
        Cat
    }

	/// <summary>
	/// None is -1, so Mineral is 0, Gas is 1 and Event is 2. Gold is another name for Mineral's
	/// value.
	/// </summary>
	public enum PriceType
	{
        None = -1,
		Mineral,
		Gas,
        Event,
        Gold = Mineral
    }

    /// <summary>
    /// NONE is -1 and marks SaveDataItem types that LoadFrom does not recognize.
    /// </summary>
    public enum SaveItemType
    {
        NONE = -1,
        Revive,
        Mission
    }
}

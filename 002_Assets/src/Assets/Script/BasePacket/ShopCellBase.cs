/*
 * Base for a shop entry cell. Initialize, by item ID or by ResourceItem, stores the item and the
 * optional shop scene, looks up the linked unit when the item names one, then calls the virtual
 * Refresh. Subclasses override Refresh to fill their own widgets, and the base version only sets
 * the title. GetPNGSprite builds a per-nation resource path from the item's sprite name so
 * subclasses can load their images. Initialize must run before Refresh or GetPNGSprite, since both
 * read _resItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCellBase : CachedRectTransform
{
    public Image background;

    //이름
    public Text title;

    //서브 이름
    public Text subTitle;

    public Sprite mineral;
    public Sprite gas;

    public GameSprite sprite;

    //구매(장착) 버튼 less때 사용
    public Button btn;
    public Image btnBg;
    public Text btnText;
    public Outline btnTextOutline;

    public Text price;
    public Image priceType;

    public Text originalPrice;

    //설명 text
    public Text desc;

    //tag
    public Sprite hot;
    public Sprite @new;
    public Sprite sale;

    //tag bg
    public Sprite redBg;
    public Sprite greenBg;

    //btn bg
    public Sprite redBtnBg;
    public Sprite yellowBtnBg;
    public Sprite blackBtnBg;

    //사용기간 text
    public Text subDesc;

    //자원미끼 아이콘
    public GameObject flowerBun;

    //자원미끼 몇개?
    public Text flowerBunCount;

    //sprite load
    protected const string SPRITE_PATH = "Global/{0}/ShopItem_New/{1}";

    protected ResourceItem _resItem;
    public ResourceItem resItem { get { return _resItem; } }

    /// <summary>
    /// Assigned only when the item's unitID is nonzero; otherwise it keeps whatever value it had,
    /// which is null on a fresh cell.
    /// </summary>
    protected ResourceUnit _resUnit;

    public ResourceUnit resUnit { get { return _resUnit; } }

    protected Scene_Shop _scene;

    public Scene_Shop scene { get { return _scene; } }

    /// <summary>
    /// Read through GameManager on every access rather than cached in the cell.
    /// </summary>
    public MyPlayer myPlayer { get { return GameManager.Get().myPlayer; } }

    //외부에서 호출되는 함수
    public void Initialize(int resItemID, Scene_Shop scene)
    {
        // The overload below dereferences the looked-up item at once, so the ID must resolve to an
        // item.
        ResourceItem resItem = ResourceManager.Get().getItemByID(resItemID);

        Initialize(resItem, scene);
    }

    //상점 화면 밖에서 (상점 씬 없이)
    public void Initialize(ResourceItem resItem)
    {
        // With a null scene the scene property also returns null, so subclass code reached from
        // here cannot rely on a shop scene.
        Initialize(resItem, null);
    }

    //개별 상속 클레스에서 override해서 사용하자
    public virtual void Initialize(ResourceItem resItem, Scene_Shop scene)
    {
        _resItem = resItem;
        _scene = scene;

        // A unitID of 0 marks an item with no linked unit.
        if (_resItem.unitID != 0)
        {
            _resUnit = ResourceManager.Get().getUnitByID(_resItem.unitID);
        }

        Refresh();
    }

    //개별 상속 클래스에서 override해서 사용하자
    protected virtual void Refresh()
    {
        RefreshTitle();
    }

    protected virtual void RefreshTitle()
    {
        if (title != null)
        {            
            // Title priority is uiName, then realName, then name; for example, an empty uiName
            // with realName "X" shows "X".
            if (!Utility.IsNullOrEmpty(_resItem.uiName))
            {
                title.text = _resItem.uiName.ToUguiFormat();
            }
            else
            {
                var itemName = _resItem.name;
                if (!Utility.IsNullOrEmpty(_resItem.realName))
                {
                    itemName = _resItem.realName; 
                }

                title.text = itemName.ToUguiFormat();
            }
        }
    }
    
    protected Sprite GetPNGSprite(bool cache = true)
    {
        var imageName = (string)null;
        // Only null is tested here, so an empty uiSpriteName still takes precedence over
        // spriteName.
        if (_resItem.uiSpriteName != null)
        {
            imageName = _resItem.uiSpriteName;
        }
        else
        {
            imageName = _resItem.spriteName;
        }

        if (imageName != null)
        {
            // With nation short name N and image I, the path is "Global/N/ShopItem_New/I".
            var path = string.Format(SPRITE_PATH, Global.GlobalManager.Get().NationShortName(), imageName);
            Sprite sprite = Utility.LoadResource<Sprite>(path, cache);
            return sprite;
        }
        return null;
    }
}

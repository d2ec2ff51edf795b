/*
 * Popup that shows one collection and its skins. Init builds one clickable child under _sprites
 * per skin. Unowned skins are covered by a blinder sprite, and owned skins are counted for the
 * progress bar. Clicking a skin area calls ShowSkinInfo through CollectionInfoButtonScript. This
 * swaps the collection description for the skin's animated sprite and text, and shows a shop or
 * lab button if the skin is not owned. Closing destroys the added children and returns control to
 * Scene_Collection.
 */
using UnityEngine;
using System.Collections.Generic;

public class Panel_CollectionInfo : PopupPanel {
    [SerializeField]
    UI2DSprite _collectionImage;
    [SerializeField]
    GameObject _sprites;
    [SerializeField]
    UIProgressBar _progressBar;
    [SerializeField]
    UILabel _effectLabel;

    // 컬렉션에 대한 설명
    [SerializeField]
    GameObject _descForCollection;
    [SerializeField]
    UILabel _collectionTitle; 
    [SerializeField]
    UILabel _collectionDesc;

    // 스킨에 대한 설명
    [SerializeField]
    GameObject _descForSkin;
    [SerializeField]
    GameSprite _skinSprite;
    [SerializeField]
    UILabel _skinDesc;
    
    [SerializeField]
    UILabel _haveOrNot;

    [SerializeField]
    UIImageButton _goShopButton;
    [SerializeField]
    UIImageButton _goLabButton;

    ResourceCollection _collection;
    Scene_Collection _scene;

    /// <summary>
    /// Set by ShowSkinInfo. GoShop reads it, so a skin must have been shown before GoShop is used.
    /// </summary>
    ResourceItem _curShowingItem;

    /// <summary>
    /// Must be paired with OnClickClose, because each call adds new skin children under _sprites
    /// without removing old ones.
    /// </summary>
    public void Init(Scene_Collection scene, ResourceCollection collection) {
        _scene = scene;
        _collection = collection;

        List<ResourceCollection.Skin> skins = collection.skins;
        int skinCount = skins.Count;
        int playerSkinCount = 0;

        _collectionImage.sprite2D = scene.GetSprite(collection.spriteName);
        _effectLabel.text = collection.rewardDesc;

        // Each open starts on the collection description; the skin description appears only after
        // a skin is clicked.
        _descForCollection.SetActive(true);
        _collectionTitle.text = collection.name;
        _collectionDesc.text = collection.desc;
        _descForSkin.SetActive(false);

        for (int i = 0; i < skins.Count; i++) {
            GameObject skinObject = NGUITools.AddChild(_sprites);
            skinObject.name = "skinObject" + i;

            if (!GameManager.Get().myPlayer.hasInfiniteItem(skins[i].itemID)) {
                // 블라인더
                string spriteName = skins[i].blinderSpriteName;
                
                UISprite sprite = skinObject.AddComponent<UISprite>();
                // Blinder atlases are stored as one prefab per collection, named by collection ID.
                GameObject atlasObject = Utility.LoadResource<GameObject>("Data/Sprites/Collections/Collection_Blinder_" + collection.id + ".prefab", true);
                sprite.atlas = atlasObject.GetComponent<UIAtlas>();
                sprite.spriteName = skins[i].blinderSpriteName;
                sprite.depth = 2;

                sprite.SetDimensions(1024, 600);
            } else {
                playerSkinCount++;
            }

            // Every skin, owned or not, gets a collider and trigger that call OnClickSkin with its
            // item ID. Collider size and position come from the skin data, not from the sprite.
            UIWidget widget = skinObject.AddComponent<UIWidget>();
            BoxCollider boxCollider = skinObject.AddComponent<BoxCollider>();
            CollectionInfoButtonScript script = skinObject.AddComponent<CollectionInfoButtonScript>();
            UIEventTrigger eventTrigger = skinObject.AddComponent<UIEventTrigger>();
            widget.depth = 2;

            boxCollider.isTrigger = true;
            boxCollider.size = skins[i].blinderColliderSize;
            boxCollider.center = skins[i].blinderColliderPos;
            script.skinID = skins[i].itemID;
            script.panel = this;

            EventDelegate del = new EventDelegate(script, "OnClickSkin");
            eventTrigger.onClick.Add(del);
        }
        
        // The bar is hidden when every skin is owned, including a collection with zero skins,
        // which also avoids dividing by zero. Otherwise, for example, 2 of 5 owned gives 0.4.
        if (playerSkinCount == skinCount) {
            Utility.SetActive(_progressBar, false);
        } else {
            Utility.SetActive(_progressBar, true);            
            _progressBar.value = (float)playerSkinCount / (float)skinCount;
        }        
    }

    /// <summary>
    /// The skin ID is used both as an item ID and as a unit ID. The unit supplies the animated
    /// sprite, played with the "down" action.
    /// </summary>
    public void ShowSkinInfo(int skinID) {        
        _descForCollection.SetActive(false);
        _descForSkin.SetActive(true);

        ResourceItem item = ResourceManager.Get().getItemByID(skinID);
        bool gettableShop = item.GettableInShop();
        bool gettableLab = item.GettableInLab();

        _curShowingItem = item;

        // 애니메이션 스킨 출력
        ResourceUnit unit = ResourceManager.Get().getUnitByID(skinID);
        _skinSprite.resourceSprite = unit.sprite;
        _skinSprite.actionName = "down";
        _skinSprite.Play();
        // ONI_SKIN sprites are drawn at double scale; every other type uses scale 1.
        if (item.type == ResourceItem.Type.ONI_SKIN) {
            _skinSprite.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
        } else {
            _skinSprite.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        
        _skinDesc.text = SkinDescBuilder(item, gettableShop, gettableLab);

        // An owned skin shows neither button. Otherwise the shop button is preferred, the lab
        // button is used only when the skin cannot be bought in the shop, and shop is also the
        // fallback when neither source applies.
        if (GameManager.Get().myPlayer.hasInfiniteItem(skinID)) {
            _haveOrNot.text = LocalizerUtility.Localized("Status_Have");
            Utility.SetActive(_goShopButton, false);
            Utility.SetActive(_goLabButton, false);
        } else {
            _haveOrNot.text = LocalizerUtility.Localized("Status_NotHave");
            if (gettableShop) {
                Utility.SetActive(_goShopButton, true);
                Utility.SetActive(_goLabButton, false);
            } else if (gettableLab) {
                Utility.SetActive(_goShopButton, false);
                Utility.SetActive(_goLabButton, true);
            } else {
                Utility.SetActive(_goShopButton, true);
                Utility.SetActive(_goLabButton, false);
            }            
        }
    }

    /// <summary>
    /// Builds three lines: category, name and how to get it. Any type other than HUMAN_SKIN is
    /// labelled as a zombie skin. Default items say so before shop or lab is checked. A skin
    /// gettable in neither place is still listed as "Shop".
    /// </summary>
    string SkinDescBuilder(ResourceItem skin, bool gettableShop, bool gettableLab) {
        string result = LocalizerUtility.Localized("Category") + " : " + ((skin.type == ResourceItem.Type.HUMAN_SKIN) ? LocalizerUtility.Localized("HumanSkin") : LocalizerUtility.Localized("ZombieSkin")) + "\n";
        result += LocalizerUtility.Localized("SkinName") + " : " + skin.fullName + "\n";

        string howToGet = null;
        if (Constants.ItemID.IsDefaultItem(skin.id)) { howToGet = LocalizerUtility.Localized("DefaultSkin"); }
        else if (gettableShop && gettableLab) {
            howToGet = LocalizerUtility.Localized("Shop") + "/" + LocalizerUtility.Localized("Lab");
        } else if (gettableShop) {
            howToGet = LocalizerUtility.Localized("Shop");
        } else if (gettableLab) {
            howToGet = LocalizerUtility.Localized("Lab");        
        } else {
            howToGet = LocalizerUtility.Localized("Shop");
        }

        result += LocalizerUtility.Localized("HowToGet") + " : " + howToGet;
        return result;
    }

    /// <summary>
    /// The loop runs childCount - 1 times, each time destroying the child at index 1, so the first
    /// child of _sprites stays in place. Afterwards the panel hides and the scene picks a new main
    /// description.
    /// </summary>
    public void OnClickClose() {
        Transform skinObjects = _sprites.transform;
        int childCount = skinObjects.childCount;
        for (int i = 0; i < childCount - 1; i++) {
            NGUITools.Destroy(skinObjects.GetChild(1).gameObject);
        }

        Utility.SetActive(this, false);
        _scene.ChangeMainDesc();
    }

    public void GoShop() {
        // The second argument is 0 for an ONI_SKIN item and 1 otherwise, based on the skin last
        // shown.
        AwesomeSceneManager.Get().LoadShop(1, _curShowingItem.type == ResourceItem.Type.ONI_SKIN ? 0 : 1);
    }

    public void GoLab() {
        AwesomeSceneManager.Get().Load("Scene_Lab");
    }

    /// <summary>
    /// Returns false when the panel is closed, so back handling can pass on to something else.
    /// </summary>
    public override bool OnBack() {
        if (!isOpen) return false;

        OnClickClose();
        return true;
    }
}

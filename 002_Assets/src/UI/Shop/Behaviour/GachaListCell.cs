/*
 * List cell for gacha and pack items. Initialize runs the base setup against the shop scene and
 * attaches a plain ShopBehaviour, then adjusts sprite placement and text by item type and list
 * type. Cube packs show a coloured tier label, and name tag frames get a raised, enlarged sprite
 * in a taller cell. RefreshPossession runs last and marks items the player holds indefinitely with
 * a green background and a yellow label. RefreshTitle moves the title higher when a sub-title is
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaListCell : ShopCellBase
{
    protected static readonly Vector3 BOTTOM_PIVOT_POSITION = new Vector3(83, -175, 0);
    protected static readonly Vector3 MIDDLE_PIVOT_POSITION = new Vector3(83, -110, 0);

    private const string NORMAL_SKIN_STRING = "ShopListViewNormal";
    private const string RARE_SKIN_STRING = "ShopListViewRare";
    private const string ONLY_CUBE_SKIN_STRING = "ShopListViewOnlyCube";
    private const string HAVE_ITEM = "Have";

    private ShopBehaviour _behaviour;

    private ItemListView.Type _type;

    public void Initialize(ResourceItem item, ItemListView.Type type)
    {
        if(item == null)
        {
            return;
        }

        base.Initialize(item, Scene_Shop.Get());

        _behaviour = new ShopBehaviour();
        _behaviour.Initialize(this);
        _behaviour.Refresh();

        // Item types 101 and 100 get different sprite origins; the NameTag case below overrides
        // this again.
        if(item.type == 101)
        {
            sprite.SetOriginPosition(BOTTOM_PIVOT_POSITION);
        }
        else if(item.type == 100)
        {
            sprite.SetOriginPosition(MIDDLE_PIVOT_POSITION);
        }

        _type = type;

        switch (_type)
        {
            case ItemListView.Type.AwesomePack:
                break;

            case ItemListView.Type.InfiniteSkinPack: // 큐브 
                ShowCubeTier();
                break;

            case ItemListView.Type.NameTag: // 닉네임 프레임
                
                // RefreshTitle reads _type, which is only set just above, so it runs again here to
                // apply the name tag layout.
                sprite.SetOriginPosition(MIDDLE_PIVOT_POSITION + (Vector3.up * 10));
                sprite.SetFixedScale(true, new Vector2(1.2f, 1.2f));
                rectTransform.sizeDelta = new Vector2(166f, 190f);
                RefreshTitle();
                break;
        }

        // Runs last so that, for an item the player already holds, the possession label overwrites
        // the cube tier text.
        RefreshPossession();
    }

    protected override void RefreshTitle()
    {
        base.RefreshTitle();

        // 닉네임 프레임
        if(_type == ItemListView.Type.NameTag)
        {
            title.rectTransform.anchoredPosition = new Vector2(0, 66);
            Utility.SetActive(subTitle, false);
        }
        // Sub 이름을 사용하는 놈들
        else if(subTitle != null)
        {
            // The title sits at y 66 above a visible sub-title, or at y 75 on its own.
            if(!Utility.IsNullOrEmpty(_resItem.subName))
            {
                subTitle.text = _resItem.subName;
                title.rectTransform.anchoredPosition = new Vector2(0, 66);
                Utility.SetActive(subTitle, true);
            }
            else
            {
                title.rectTransform.anchoredPosition = new Vector2(0, 75);
                Utility.SetActive(subTitle, false);
            }
        }
    }

    private void ShowCubeTier()
    {
        ResourceItem.CubeTier tier = resItem.GetCubeTier();

        if (tier == ResourceItem.CubeTier.Normal) // 기본
        {
            desc.text = LocalizerUtility.Localized(NORMAL_SKIN_STRING);
            desc.color = new Color(0.85f, 0.85f, 0.85f);
        }
        else if (tier == ResourceItem.CubeTier.Rare) // 레어
        {
            desc.text = LocalizerUtility.Localized(RARE_SKIN_STRING);
            desc.color = Color.red;
        }
        else if (tier == ResourceItem.CubeTier.OnlyCube) // 온큐
        {
            desc.text = LocalizerUtility.Localized(ONLY_CUBE_SKIN_STRING);
            desc.color = new Color(0.9f, 0f, 1);
        }
    }
    
    /// <summary>
    /// Only the held case changes desc; when the item is not held, the text from earlier steps
    /// stays as it is.
    /// </summary>
    public void RefreshPossession()
    {
        bool hasItem = myPlayer.hasInfiniteItem(resItem.id);

        background.sprite = hasItem ? greenBg : redBg;

        if(hasItem)
        {
            desc.enabled = true;
            desc.text = LocalizerUtility.Localized(HAVE_ITEM);
            desc.color = Color.yellow;

            // 닉네임 프레임
            if(_type == ItemListView.Type.NameTag)
            {
                desc.rectTransform.offsetMin = new Vector2(5, 0);
                desc.rectTransform.offsetMax = new Vector2(-6 , -140);
            }
        }
    }
}

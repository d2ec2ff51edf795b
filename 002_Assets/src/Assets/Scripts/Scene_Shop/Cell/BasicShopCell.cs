/*
 * Renders the standard shop cell for skins, arrows, accessories, pets, miscellaneous items and
 * rides. Refresh dispatches on the item type to a helper that compares the item with what the
 * player owns and has equipped or summoned. That helper picks one ShopBehaviour: in use, usable,
 * purchasable, or a pet, ride or description variant. The behaviour is then initialized with this
 * cell and drawn, and the inspector's button events reach it through OnClickButton. OnClickAdd
 * buys directly at the item's original price, and SelectBehaviour lets other code install a
 * behaviour from outside.
 */
using UnityEngine;
using sylefen;
using UnityEngine.UI;

public class BasicShopCell : ShopCellBase
{
    public GameObject boarder;
    public Text levelLimit;
    public GameObject addBtn;
    public Image nameBg;
    public Image tag;

	/// <summary>
	/// Set by the Refresh helpers or by SelectBehaviour and kept between refreshes; it stays null
	/// until one of them assigns it.
	/// </summary>
	private ShopBehaviour _behaviour;

    protected const string ACTION_DOWN = "down";
    
    protected override void Refresh()
    {
        base.Refresh();

        if (resItem == null)
            return;

        switch (resItem.type)
        {
            case ResourceItem.Type.HUMAN_SKIN:
                RefreshSkin(true);
                break;
            case ResourceItem.Type.ZOMBIE_SKIN:
                RefreshSkin(false);
                break;
            case ResourceItem.Type.ARROW:
                RefreshArrow();
                break;
            case ResourceItem.Type.ACC:
                RefreshAcc();
                break;
            case ResourceItem.Type.PET:
                RefreshPet();
                break;
            case ResourceItem.Type.ETC:
                RefreshETC();
                break;
            case ResourceItem.Type.RIDE:
                RefreshRide();
                break;
            default:
                Utility.LogError("This item is not type of this cell.");
                break;
        }

		// _behaviour is not cleared before the switch. A branch that assigns nothing keeps the
		// previous behaviour, or skips this block if there is none; this covers the default case,
		// a missing unit in RefreshSkin, and a default accessory of another kind.
		if(_behaviour != null)
		{
			_behaviour.Initialize(this);
			_behaviour.Refresh();
		}
    }

    protected override void RefreshTitle()
    {
        base.RefreshTitle();

        // Nothing moves when the cell has no subtitle. Otherwise the title sits at y 80 above a
        // visible subtitle, or at y 90 when the subtitle is hidden.
        if (subTitle != null)
        {
            if (!Utility.IsNullOrEmpty(_resItem.subName))
            {
                subTitle.text = _resItem.subName;
                title.rectTransform.anchoredPosition = new Vector2(0f, 80f);
                Utility.SetActive(subTitle, true);
            }
            else
            {
                title.rectTransform.anchoredPosition = new Vector2(0f, 90f);
                Utility.SetActive(subTitle, false);
            }
        }
    }

    private void RefreshSkin(bool isHuman)
    {
        var item = ResourceManager.Get().getUnitByID(resItem.unitID);
        if (item == null)
        {
            Utility.LogError("There is no item in Unit.Xml. Blame the DESIGNER!!!");
            return;
        }

        var myInfo = myPlayer.tplayer.@public;
        var humanID = myInfo.humanAvatarID;
        var oniID = myInfo.oniAvatarID;
        var using_ = false;
        var buyable = myPlayer.hasValidItem(resItem.id);

        // The equipped check compares the player's avatar ID with the unit's id rather than the
        // item id. It runs before the ownership check, so the equipped skin shows as in use even
        // when hasValidItem is false.
        if (isHuman)
        {
            using_ = humanID == item.id;
        }
        else
        {
            using_ = oniID == item.id;
        }

        if (using_)
        {
            _behaviour = new UsingBehaviour();
        }
        else if (buyable)
        {
            _behaviour = new UsableBehaviour();
        }
        else
        {
            _behaviour = new PurchasableBehaviour();
        }
    }

    private void RefreshArrow()
    {
        var buyable = myPlayer.hasValidItem(resItem.id);
        var using_ = resItem.id == myPlayer.tplayer.@public.arrowAvatarID;

        // Unlike skins, arrows check ownership first, so an equipped arrow without a valid owned
        // item shows as purchasable.
        if (buyable)
        {
            if (using_)
            {
                _behaviour = new UsingBehaviour();
            }
            else
            {
                _behaviour = new UsableBehaviour();
            }
        }
        else
        {
            _behaviour = new PurchasableBehaviour();
        }
    }

    private void RefreshAcc()
    {
        var buyable = myPlayer.hasValidItem(resItem.id);
        bool using_ = false;
        bool isDefaultItem = Constants.ItemID.IsDefaultItem(resItem.id);

        // Default accessories are never offered for purchase. A chat balloon counts as in use when
        // avatar slot 1 holds zero or less, and a name tag when slot 3 does. Other default
        // accessory kinds get no behaviour here.
        if(isDefaultItem)
        {
            if(resItem.accType == ResourceItem.AccType.CHAT_BALLOON)
            {
                if(myPlayer.tplayer.@private.avatarIDs[1] <= 0)
                {
                    _behaviour = new UsingBehaviour();
                }
                else
                {
                    _behaviour = new UsableBehaviour();
                }
            }
            else if(resItem.accType == ResourceItem.AccType.NAME_TAG)
            {
                if (myPlayer.tplayer.@private.avatarIDs[3] <= 0)
                {
                    _behaviour = new UsingBehaviour();
                }
                else
                {
                    _behaviour = new UsableBehaviour();
                }
            }
        }
        else
        {
            var equipped = myPlayer.tplayer.@private.avatarIDs;
            // Every equipped slot is scanned, so the item counts as in use if its id appears in
            // any of them.
            for (int i = 0; i < equipped.Count; i++)
            {
                if (resItem.id == equipped[i])
                {
                    using_ = true;
                }
            }

            if (buyable)
            {
                if (using_)
                {
                    _behaviour = new UsingBehaviour();
                }
                else
                {
                    _behaviour = new UsableBehaviour();
                }
            }
            else
            {
                _behaviour = new PurchasableBehaviour();
            }
        }
    }

    private void RefreshPet()
    {
        var pet = resItem.GetTPet();
        var petHaving = pet != null;
        var using_ = resItem.IsSummonedPet();

        // Here, ownership means GetTPet found a pet record for the item.
        if (petHaving)
        {
            if (using_)
            {
                _behaviour = new SummonedBehaviour();
            }
            else
            {
                _behaviour = new SummonableBehaviour();
            }
        }
        else
        {
            _behaviour = new PurchasableBehaviour();
        }
    }

    private void RefreshETC()
    {
        // Miscellaneous items set their own sprite and the down action before a behaviour is
        // chosen.
        sprite.resourceSprite = resItem.sprite;
        sprite.actionName = ACTION_DOWN;

        if (_resItem.isUsableETC)
        {
            _behaviour = new UsableBehaviour();
        }
        else
        {
            _behaviour = new DescBehaviour();
        }
    }

    private void RefreshRide()
    {
        var buyable = myPlayer.hasValidItem(resItem.id);
        var using_ = resItem.IsSummonedRide();

        // An owned ride that is summoned gets LoadedRideBehaviour, with the OFFRIDE label. An
        // owned ride that is not summoned gets OnRideBehaviour, with the ONRIDE label. Unowned
        // rides are purchasable.
        if (buyable)
        {
            if (using_)
            {
                _behaviour = new LoadedRideBehaviour();
            }
            else
            {
                _behaviour = new OnRideBehaviour();
            }
        }
        else
        {
            _behaviour = new PurchasableBehaviour();
        }
    }

    /// <summary>
    /// For inspector event.
    /// </summary>
    public void OnClickButton()
    {
        if(_behaviour != null)
        {
            _behaviour.OnClickButton();
        }
    }

    /// <summary>
    /// Each matching type branch in Refresh reassigns _behaviour, so a behaviour installed here can
    /// be replaced by the next Refresh.
    /// </summary>
    public void SelectBehaviour(ShopBehaviour behaviour)
    {
        _behaviour = behaviour;
        _behaviour.Initialize(this);
        _behaviour.Refresh();
    }

    /// <summary>
    /// For inspector event.
    /// </summary>
    public void OnClickAdd()
    {
        int originalPrice = 0;
        int discounedPrice = 0;
        ResourceItem.PriceType originalPriceType = ResourceItem.PriceType.None;
        ResourceItem.PriceType discountedPriceType = ResourceItem.PriceType.None;
        // Only the original price and type are passed to Buy; the discounted outputs of
        // GetPriceInfo are not used here.
        PurchasableBehaviour.GetPriceInfo(resItem, out originalPrice, out discounedPrice, out originalPriceType, out discountedPriceType);

        scene.Buy(resItem, originalPrice, originalPriceType);
    }
}

/*
 * Drives one shop cell's visuals and button from the item that cell holds: Initialize stores the
 * cell, Refresh redraws it and OnClickButton handles the press. Subclasses override Refresh, call
 * the base first, then layer price, button, description, level-limit and tag state through the
 * protected setters. The setters first test for the widget or the concrete cell type, so one
 * behaviour can work across different ShopCellBase subclasses. RefreshSprite chooses pivot,
 * origin, scale and animation per item type.
 */
using UnityEngine;
using sylefen;

public class ShopBehaviour : IBehaviour
{
    /// <summary>
    /// Corner badge kinds; passing NONE with set true to SetTag shows the image but leaves its
    /// sprite unchanged.
    /// </summary>
    public enum TAG
    {
        NONE,
        HOT,
        SALE,
        NEW
    }

    /// <summary>
    /// Sprite origin offsets for RefreshSprite: the bottom one pairs with a bottom pivot, the
    /// middle one with a centred pivot.
    /// </summary>
    protected static readonly Vector3 BOTTOM_PIVOT_POSITION = new Vector3(83, -155, 0);
    protected static readonly Vector3 MIDDLE_PIVOT_POSITION = new Vector3(83, -100, 0);
    /// <summary>
    /// Fixed display scales for SetFixedScale: 2 for most item art, 1.5 for name tags, goods and
    /// character actions.
    /// </summary>
    protected static readonly Vector3 SCALE_TWO = new Vector3(2.0f, 2.0f, 2.0f);
    protected static readonly Vector3 SCALE_ONE_POINT_FIVE = new Vector3(1.5f, 1.5f, 1.5f);

    /// <summary>
    /// Localization keys for LocalizerUtility.Localized, except the two action names at the end,
    /// which are GameSprite animation names.
    /// </summary>
    protected const string INFINITE = "Infinite";
    protected const string COUNT = "Count";
    protected const string EVENT_ITEM = "Event";
    protected const string SUMMON = "PetSummon";
    protected const string UNSUMMON = "PetUnSummon";
    protected const string DESC = "Explanation";
    protected const string UNKNOWN_ERROR = "UnknownError";
    protected const string ACTION_DOWN = "down";
    protected const string ACTION_DOWN_IDLE = "down_idle";

    /// <summary>
    /// Level text joins three parts, e.g. with "Lv" and "+" as the localized words, a limit of 10
    /// gives "Lv 10+".
    /// </summary>
    protected const string COUNTABLE_FORAMT = "{0}{1}";
    protected const string LEVEL_LIMIT_FORMAT = "{0} {1}{2}";

    protected const string LEVEL = "Level";
    protected const string NUMBER_ABOVE = "NumberAbove";

    #region Protect Field

    /// <summary>
    /// Null until Initialize; many setters dereference it directly, so Initialize must run before
    /// Refresh.
    /// </summary>
    protected ShopCellBase _shopCell;

    #endregion

    #region Constructor

    public ShopBehaviour()
    {
    }

    #endregion

    #region Public Acceccor

    /// <summary>
    /// Returns null rather than throwing when no cell is set, but callers such as isCountable and
    /// Refresh read its fields directly.
    /// </summary>
    public ResourceItem resItem
    {
        get
        {
            if (_shopCell == null)
            {
                return null;
            }

            return _shopCell.resItem;
        }
    }

    /// <summary>
    /// Arrows and objects are tracked by count; other types are tracked by expiry time in
    /// RefreshUntilAtCount and UseBehaviour.IsAddable.
    /// </summary>
    protected bool isCountable
    {
        get { return resItem.type == ResourceItem.Type.ARROW || resItem.type == ResourceItem.Type.OBJECT; }
    }

    protected MyPlayer myPlayer
    {
        get { return GameManager.Get().myPlayer; }
    }

    #endregion

    #region Public Method

    /// <summary>
    /// Shared first pass: it clears the border, re-enables the button and redraws the sprite, and
    /// spirit items also get the name background. Subclasses call this before their own setters, so
    /// anything they set afterwards wins.
    /// </summary>
    public virtual void Refresh()
    {
        SetBoarder(false);
        SetBtnInteractable(true);

        RefreshSprite();

        if (resItem.type == ResourceItem.Type.SPIRIT)
        {
            SetNameBg(true);
        }
    }

    /// <summary>
    /// Only stores the cell; nothing is drawn until Refresh.
    /// </summary>
    public virtual void Initialize(ShopCellBase shopCell)
    {
        _shopCell = shopCell;
    }

    /// <summary>
    /// Does nothing by default; subclasses that send requests override it.
    /// </summary>
    public virtual void OnClickButton()
    {
    }

    #endregion

    #region Protected Method

    /// <summary>
    /// A limit of 0 or 1 never blocks. Example: limit 10 and player level 7 gives true, level 10
    /// gives false.
    /// </summary>
    protected bool IsLevelLimited()
    {
        return resItem.levelLimit > 1 && myPlayer.tplayer.@public.level < resItem.levelLimit;
    }

    /// <summary>
    /// Default items read as infinite. An item the player holds shows its count plus the count
    /// label if countable, otherwise its formatted remaining time. If the item is not held, sub
    /// stays null and the description is still shown, with null text.
    /// </summary>
    protected void RefreshUntilAtCount()
    {
        var isDefault = Constants.ItemID.IsDefaultItem(resItem.id);

        string sub = null;

        if (isDefault)
        {
            sub = LocalizerUtility.Localized(INFINITE);
        }
        else
        {
            TItem item = myPlayer.getItem(resItem.id);
            if (item != null)
            {
                if (isCountable)
                {
                    sub = string.Format(COUNTABLE_FORAMT, item.count, LocalizerUtility.Localized(COUNT));
                }
                else
                {
                    // e.g. untilAt 5000 and now 2000 passes 3000 to ItemBeautyTime.
                    var diff = (long) (item.untilAt - Utility.getTime());
                    sub = Utility.ItemBeautyTime(diff);
                }
            }
        }

        SetDesc(true, sub);
    }

    protected void RefreshLevelLimit()
    {
        if (IsLevelLimited())
            RefreshLevelLimitted();
        else
            RefreshLevelNotLimitted();
    }

    /// <summary>
    /// Hides the button and price and shows the required level; hiding the price also hides the
    /// original price.
    /// </summary>
    protected virtual void RefreshLevelLimitted()
    {
        SetBtn(false);
        SetPrice(false, 0, ResourceItem.PriceType.None);
        SetLevelLimit(true,
            string.Format(LEVEL_LIMIT_FORMAT, LocalizerUtility.Localized(LEVEL), resItem.levelLimit,
                LocalizerUtility.Localized(NUMBER_ABOVE)));
    }

    /// <summary>
    /// Restores the button and hides the level text; the price stays as the subclass set it.
    /// </summary>
    protected virtual void RefreshLevelNotLimitted()
    {
        SetBtn(true);
        SetLevelLimit(false);
    }

    /// <summary>
    /// Clears the badge first so a previous tag cannot linger. It then picks by priority: NEW
    /// before HOT, and SALE only for discounted items the player does not already hold.
    /// </summary>
    protected void RefreshTag()
    {
        SetTag(false);

        if (resItem.isNewItem)
        {
            SetTag(true, TAG.NEW);
        }
        else if (resItem.isRotationItem)
        {
            SetTag(true, TAG.HOT);
        }
        else if (Scene_Shop.IsItemDiscounted(resItem) && !myPlayer.hasValidItem(resItem.id))
        {
            SetTag(true, TAG.SALE);
        }
    }

    /// <summary>
    /// Only basic cells have a tag image; for any other cell type this does nothing.
    /// </summary>
    private void SetTag(bool set, TAG tag = TAG.NONE)
    {
        BasicShopCell basicCell = _shopCell as BasicShopCell;

        if (basicCell != null)
        {
            UnityEngine.UI.Image image = basicCell.tag;

            if (set)
            {
                Utility.SetActive(image, true);

                if (tag == TAG.HOT)
                {
                    image.sprite = basicCell.hot;
                }
                else if (tag == TAG.SALE)
                {
                    image.sprite = basicCell.sale;
                }
                else if (tag == TAG.NEW)
                {
                    image.sprite = basicCell.@new;
                }
            }
            else
            {
                Utility.SetActive(image, false);
            }
        }
    }

    /// <summary>
    /// Button helpers skip quietly when the cell lacks the widget, so cells without a button still
    /// work with them.
    /// </summary>
    protected void SetBtn(bool show)
    {
        if (_shopCell.btn != null)
        {
            Utility.SetActive(_shopCell.btn, show);
        }
    }

    /// <summary>
    /// Colour falls back to white when none is given, so each call overwrites any earlier colour.
    /// </summary>
    protected void SetBtnText(string text, Color? color = null)
    {
        if (_shopCell.btnText != null)
        {
            _shopCell.btnText.text = text;
            _shopCell.btnText.color = color ?? Color.white;
        }
    }

    /// <summary>
    /// Applies only on basic cells that have both a background image and the red sprite assigned.
    /// </summary>
    protected void SetRedBg()
    {
        if (_shopCell is BasicShopCell && _shopCell.background != null && _shopCell.redBg != null)
        {
            _shopCell.background.sprite = _shopCell.redBg;
        }
    }

    protected void SetGreenBg()
    {
        if (_shopCell is BasicShopCell && _shopCell.background != null && _shopCell.greenBg != null)
        {
            _shopCell.background.sprite = _shopCell.greenBg;
        }
    }

    /// <summary>
    /// Gas maps to the gas icon and Gold to the mineral icon. Event loads the icon of the event's
    /// money item from ResourceManager and resizes it to native size. None leaves the icon sprite
    /// as it was. Hiding the price also hides the original price, so callers need not do both.
    /// </summary>
    protected void SetPrice(bool show, int price = 0, ResourceItem.PriceType priceType = ResourceItem.PriceType.None)
    {
        if (_shopCell.price != null)
        {
            Utility.SetActive(_shopCell.price, show);
            _shopCell.price.text = price.ToString();
        }

        if (_shopCell.priceType != null)
        {
            Utility.SetActive(_shopCell.priceType, show);

            if (priceType == ResourceItem.PriceType.Gas)
            {
                _shopCell.priceType.sprite = _shopCell.gas;
            }
            else if (priceType == ResourceItem.PriceType.Gold)
            {
                _shopCell.priceType.sprite = _shopCell.mineral;
            }
            else if (priceType == ResourceItem.PriceType.Event)
            {
                var eventInfo = resItem.GetEventInfo();

                _shopCell.priceType.sprite = ResourceManager.Get().getItemByID(eventInfo.moneyItemID).MoneyTexture.ToSprite();
                _shopCell.priceType.SetNativeSize();
            }
        }

        if (!show)
        {
            SetOriginalPrice(false, 0);
        }
    }

    protected void SetName(string name)
    {
        if (_shopCell.title != null)
        {
            // Unlike SetTitle, the name is passed through ToUguiFormat before display.
            _shopCell.title.text = name.ToUguiFormat();
        }
    }

    /// <summary>
    /// The text is written even when hidden, so the default 0 ends up in the label.
    /// </summary>
    protected void SetOriginalPrice(bool show, int price = 0)
    {
        if (_shopCell.originalPrice != null)
        {
            Utility.SetActive(_shopCell.originalPrice, show);
            _shopCell.originalPrice.text = price.ToString();
        }
    }

    /// <summary>
    /// Level-limit text exists only on basic cells; hiding with no text sets it to null.
    /// </summary>
    protected void SetLevelLimit(bool show, string text = null)
    {
        if (_shopCell is BasicShopCell)
        {
            var cell = _shopCell as BasicShopCell;

            if (cell != null)
            {
                Utility.SetActive(cell.levelLimit, show);
                cell.levelLimit.text = text;
            }
        }
    }

    /// <summary>
    /// Needs both the target image and the chosen sprite; the sprite test uses UnityEngine.Object's
    /// implicit bool conversion.
    /// </summary>
    protected void SetYellowBtnBg()
    {
        if (_shopCell.btnBg != null && _shopCell.yellowBtnBg)
        {
            _shopCell.btnBg.sprite = _shopCell.yellowBtnBg;
        }
    }

    protected void SetRedBtnBg()
    {
        if (_shopCell.btnBg != null && _shopCell.redBtnBg)
        {
            _shopCell.btnBg.sprite = _shopCell.redBtnBg;
        }
    }

    protected void SetBlackBtnBg()
    {
        if (_shopCell.btnBg != null && _shopCell.blackBtnBg)
        {
            _shopCell.btnBg.sprite = _shopCell.blackBtnBg;
        }
    }

    /// <summary>
    /// UsingBehaviour turns the outline on and UsableBehaviour turns it off.
    /// </summary>
    protected void SetBtnTextOutline(bool set)
    {
        if (_shopCell.btnTextOutline != null)
        {
            _shopCell.btnTextOutline.enabled = set;
        }
    }

    /// <summary>
    /// Refresh clears the border, and UsingBehaviour and SummonedBehaviour set it again.
    /// </summary>
    protected void SetBoarder(bool set)
    {
        if (_shopCell is BasicShopCell)
        {
            var cell = _shopCell as BasicShopCell;

            if (cell != null)
            {
                cell.boarder.SetActive(set);
            }
        }
    }

    /// <summary>
    /// Refresh re-enables the button on each pass, so it stays off only if a subclass disables it
    /// afterwards.
    /// </summary>
    protected void SetBtnInteractable(bool set)
    {
        if (_shopCell.btn != null)
        {
            _shopCell.btn.interactable = set;
        }
    }

    /// <summary>
    /// Visibility and text change together; the default empty text clears the label.
    /// </summary>
    protected void SetDesc(bool show, string text = "")
    {
        if (_shopCell.desc != null)
        {
            Utility.SetActive(_shopCell.desc, show);
            _shopCell.desc.text = text;
        }
    }

    /// <summary>
    /// Position and width are separate setters so UseBehaviour can shift and narrow the description
    /// when the add button sits beside it.
    /// </summary>
    protected void SetDescPosition(Vector2 position)
    {
        if (_shopCell.desc != null)
        {
            _shopCell.desc.rectTransform.anchoredPosition = position;
        }
    }

    protected void SetDescWidth(float width)
    {
        if (_shopCell.desc != null)
        {
            _shopCell.desc.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        }
    }

    /// <summary>
    /// Toggles the add button on basic cells only; UseBehaviour turns it on for items that can be
    /// added to.
    /// </summary>
    protected void SetAddable(bool set)
    {
        if (_shopCell is BasicShopCell)
        {
            var cell = _shopCell as BasicShopCell;

            if (cell.addBtn != null)
            {
                cell.addBtn.SetActive(set);
            }
        }
    }

    // 쓰고 있지 않은 아이템의 모습 (가만히 선 동작)
    public static void SetSpriteAction(GameSprite sprite)
    {
        SetSpriteAction(sprite, false);
    }

    /// <summary>
    /// When in use, the down action plays. Otherwise down_idle plays if the sprite has it; if not,
    /// down is selected but stopped so the sprite holds still.
    /// </summary>
    public static void SetSpriteAction(GameSprite sprite, bool @using)
    {
        if (@using)
        {
            sprite.actionName = ACTION_DOWN;
            sprite.Play();
        }
        else
        {
            if (sprite.HasAction(ACTION_DOWN_IDLE))
            {
                sprite.actionName = ACTION_DOWN_IDLE;
                sprite.Play();
            }
            else
            {
                sprite.actionName = ACTION_DOWN;
                sprite.Stop();
            }
        }
    }

    /// <summary>
    /// Instance form that does nothing for cells without a sprite.
    /// </summary>
    protected void SetSpriteAction(bool @using)
    {
        GameSprite sprite = _shopCell.sprite;
        if (sprite == null)
        {
            return;
        }

        SetSpriteAction(sprite, @using);
    }
    protected void SetSubDesc(string text)
    {
        if (_shopCell.subDesc != null)
        {
            _shopCell.subDesc.text = text;
        }
    }

    /// <summary>
    /// Only banner cells get a positioned sub-description.
    /// </summary>
    protected void SetSubDescPosition(Vector2 position)
    {
        if (_shopCell is BannerShopCell)
        {
            var cell = _shopCell as BannerShopCell;
            if (cell != null) cell.subDesc.rectTransform.anchoredPosition = position;
        }
    }

    /// <summary>
    /// Runs only for basic, event and gacha-list cells that have a sprite. The art comes from the
    /// item's unit when that unit has a sprite, otherwise from the item itself. Each item type then
    /// sets pivot, origin, scale and animation, and types with no branch keep the sprite's existing
    /// layout.
    /// </summary>
    protected void RefreshSprite()
    {
        if (_shopCell is BasicShopCell || _shopCell is EventShopCell || _shopCell is GachaListCell)
        {
            GameSprite sprite = _shopCell.sprite;
            if (sprite == null)
            {
                return;
            }

            ResourceUnit resUnit = ResourceManager.Get().getUnitByID(resItem.unitID);

            if (resUnit != null && resUnit.sprite != null)
            {
                sprite.resourceSprite = resUnit.sprite;
            }
            else if (resItem != null && resItem.sprite != null)
            {
                sprite.resourceSprite = resItem.sprite;
            }

            if (resItem == null)
            {
                return;
            }

            var rectTrans = sprite.GetComponent<RectTransform>();

            if (rectTrans == null)
            {
                Utility.LogError("There is no Rect Transform.. What the fuck..");
                return;
            }

            if (resItem.type == ResourceItem.Type.CHARACTER)
            {
                int humanID = myPlayer.tplayer.@public.humanAvatarID;

                // The down action plays only when this character is the player's current human
                // avatar; otherwise the idle pose is used.
                SetSpriteAction(humanID == resItem.id);

                rectTrans.pivot = UGUIConstants.BOTTOM;

                sprite.SetOriginPosition(BOTTOM_PIVOT_POSITION);
                sprite.SetFixedScale(true, SCALE_TWO);
            }
            else if (resItem.type == ResourceItem.Type.ONI_SKIN)
            {
                int oniID = myPlayer.tplayer.@public.oniAvatarID;

                SetSpriteAction(oniID == resItem.id);

                // Oni skins use the transform's own scale, reset to one, instead of a fixed scale.
                rectTrans.pivot = UGUIConstants.MIDDLE;

                sprite.SetOriginPosition(MIDDLE_PIVOT_POSITION);
                sprite.SetFixedScale(false);
                rectTrans.localScale = Vector3.one;
            }
            else if (resItem.type == ResourceItem.Type.ARROW)
            {
                SetSpriteAction(false);

                sprite.SetFixedScale(true, SCALE_TWO);
                sprite.SetOriginPosition(MIDDLE_PIVOT_POSITION);
            }
            else if (resItem.type == ResourceItem.Type.EFFECT)
            {
                sprite.actionName = resItem.shopAction;
                sprite.Play();

                rectTrans.pivot = UGUIConstants.MIDDLE;
                sprite.SetOriginPosition(MIDDLE_PIVOT_POSITION);

                // Name tags render at 1.5, chat balloons at 1 and other effects at 2.
                if (resItem.accType == ResourceItem.AccType.NAME_TAG)
                    sprite.SetFixedScale(true, SCALE_ONE_POINT_FIVE);
                else if (resItem.accType == ResourceItem.AccType.CHAT_BALLOON)
                    sprite.SetFixedScale(true, Vector3.one);
                else
                {
                    sprite.SetFixedScale(true, SCALE_TWO);
                }
            }
            else if (resItem.type == ResourceItem.Type.SPIRIT)
            {
                bool summoned = false;
                TPet tpet = resItem.GetTPet();

                sprite.SetFixedScale(true, SCALE_TWO);
                sprite.SetOriginPosition(MIDDLE_PIVOT_POSITION);
                // summoned is false here, so spirits always play down_idle.
                sprite.actionName = summoned ? ACTION_DOWN : ACTION_DOWN_IDLE;
                sprite.Play();
            }
            else if (resItem.type == ResourceItem.Type.OBJECT || resItem.type == ResourceItem.Type.TRAP)
            {
                rectTrans.pivot = UGUIConstants.MIDDLE;
                sprite.SetOriginPosition(MIDDLE_PIVOT_POSITION);
            }
            else if (resItem.type == ResourceItem.Type.GOODS)
            {
                rectTrans.pivot = UGUIConstants.MIDDLE;
                sprite.SetOriginPosition(MIDDLE_PIVOT_POSITION);

                sprite.SetFixedScale(true, SCALE_ONE_POINT_FIVE);
            }
            else if (resItem.type == ResourceItem.Type.CHAR_ACTION)
            {
                rectTrans.pivot = UGUIConstants.BOTTOM;
                sprite.SetOriginPosition(BOTTOM_PIVOT_POSITION);

                sprite.SetFixedScale(true, SCALE_ONE_POINT_FIVE);
                sprite.Play();
            }
        }
    }

    /// <summary>
    /// Only basic cells have a name background; Refresh shows it for spirit items.
    /// </summary>
    protected void SetNameBg(bool show)
    {
        if (_shopCell is BasicShopCell)
        {
            var cell = _shopCell as BasicShopCell;

            Utility.SetActive(cell.nameBg, show);
        }
    }

    protected void SetTitle(string text)
    {
        if (_shopCell.title != null)
        {
            _shopCell.title.text = text;
        }
    }

    /// <summary>
    /// Shows a "+count" badge when the item's bonus items include key 6012 and the cell has the
    /// badge, e.g. a value of 3 shows "+3".
    /// </summary>
    protected void SetFlowerBun()
    {
        if (resItem.bonusItems.ContainsKey(6012) && _shopCell.flowerBun != null)
        {
            _shopCell.flowerBun.SetActive(true);
            _shopCell.flowerBunCount.text = "+" + resItem.bonusItems[6012];
        }
    }
    #endregion
}

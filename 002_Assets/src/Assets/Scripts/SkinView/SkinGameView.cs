/*
 * Builds a player's in-game look on top of the base skin view and stacks labels above it: name
 * tag, couple line, clan plane and a highlight for the local player. Init(TPlayer) turns the
 * unit's equipment into four view entries (avatar, wing, aura, name tag) and passes them to
 * Init(list, unit). That overload hides the labels, runs the base Init, fills each label and then
 * places them with UpdatePosition. _player must be set before the list overload runs, because
 * SetNameTag, SetCouple, SetClan and SetHighLight all read it.
 */
using UnityEngine;
using sylefen;
using UnityEngine.UI;
using System.Collections.Generic;

public class SkinGameView : SkinViewBase
{
    public const string STR_NAMETAG_PATH = "NameTag";
    public const string STR_MARK = "Mark_";
    public const string STR_BACKGROUND = "Background_";

    [SerializeField]
    private GameSprite _chatBalloonSprite;
    [SerializeField]
    private Image _highLight;
    [SerializeField]
    private Text _nameText;
    [SerializeField]
    private Text _loverText;
    [SerializeField]
    private GameObject _clanPlane;
    [SerializeField]
    private Text _clanText;
    [SerializeField]
    private Image _clanMark;
    [SerializeField]
    private Image _clanBackground;

    private TPlayer _player;
    private TUnit _unit;

    private bool _isCoupleRingEquiped;
    /// <summary>
    /// Time.time when SetActionByItem last started an action; it starts at zero.
    /// </summary>
    private float _actionAt;

    public void Init(TPlayer player)
    {
        _player = player;

        TUnit unit = _player.gameResult.unit;
        List<SkinViewBase.ViewInfo> showInfo = new List<SkinViewBase.ViewInfo>();
        showInfo.Add(new SkinViewBase.ViewInfo(player.@public.humanAvatarID, false));
        // A unit without a base gets item ID 0 for wing and aura.
        showInfo.Add(new SkinViewBase.ViewInfo(unit.@base != null ? unit.@base.wing : 0, false));
        showInfo.Add(new SkinViewBase.ViewInfo(unit.@base != null ? unit.@base.aura : 0, false));
        // Name tag IDs below 1300 fall back to 1300: a base nameTag of 1200, or a null base, gives
        // 1300, while 1305 is kept.
        int nameTag = 1300;
        if (unit.@base != null)
        {
            int targetNameTag = unit.@base.nameTag;
            if (targetNameTag >= 1300)
            {
                nameTag = targetNameTag;
            }
        }
        showInfo.Add(new SkinViewBase.ViewInfo(nameTag, false));
        Init(showInfo, unit);
    }

    public void Init(List<SkinViewBase.ViewInfo> showInfo, TUnit unit)
    {
        // Labels stay hidden while the base Init and the setters run, and UpdatePosition shows
        // them again afterwards.
        Utility.SetActive(_nameText, false);
        Utility.SetActive(_nameTag, false);
        Utility.SetActive(_loverText, false);
        _clanPlane.SetActive(false);

        _unit = unit;

        Init(showInfo, 1.7f, false);

        SetCouple();
        SetClan(); 
        SetHighLight();

        UpdatePosition();

        // In single mode the name tag and name text end up hidden, even though UpdatePosition has
        // just switched them on.
        Utility.SetActive(_nameTag, !Constants.SINGLEMODE);
        Utility.SetActive(_nameText, !Constants.SINGLEMODE);
    }

    protected override void SetNameTag(ViewInfo showInfo)
    {
        _nameText.text = Utility.NickColorUGUI(_unit.name, _player.@public.nameColor);
        ResourceItem nametagItem = ResourceManager.Get().getItemByID(showInfo.itemID);
        if (nametagItem != null)
        {
            Sprite nametag = DataManager.get().GetSprite(STR_NAMETAG_PATH, nametagItem.textureName);
            // If the named sprite is not found, a default name tag sprite is loaded from
            // Resources.
            _nameTag.sprite = nametag ?? Resources.Load("Data/DefaultSprites/NameTag_Default", typeof(Sprite)) as Sprite;
            // Sum of the left and right borders of the sliced sprite.
            float border = _nameTag.sprite.border.x + _nameTag.sprite.border.z;

            // The text width is divided by _scale because the tag is then scaled by _scale, so the
            // final width is the text width plus the scaled borders. For example, a text width of
            // 100 at scale 2 gives a size of 50 plus the border.
            float width = (_nameText.preferredWidth / _scale) + border;
            float height = _nameTag.sprite.rect.height;
            _nameTag.rectTransform.sizeDelta = new Vector2(width, height);
            _nameTag.transform.localScale = Vector3.one * _scale;
            _nameTag.type = Image.Type.Sliced;
        }
    }

    protected override void SetIdleAction(GameSprite sprite, string nextDir)
    {
        // The down-idle action is used as the test for whether this sprite has idle animations at
        // all. If it does, the idle for nextDir plays; otherwise the sprite stops on the plain
        // direction action.
        if (sprite.HasAction(string.Format("{0}{1}", DOWN, IDLE)))
        {
            sprite.actionName = string.Format("{0}{1}", nextDir, IDLE);
            sprite.Play();
        }
        else
        {
            sprite.actionName = nextDir;
            sprite.Stop();
        }
    }

    private void SetCouple()
    {
        // The couple line needs ring item 892 and a non-empty couple name. The flag also decides
        // whether UpdatePosition reserves a row for it.
        _isCoupleRingEquiped = _unit.@base != null && _unit.@base.ring == 892 && !string.IsNullOrEmpty(_player.@public.coupleName);
        if (!_isCoupleRingEquiped)
            return;

        _loverText.text = string.Format("{0}{1}", _player.@public.coupleName, LocalizerUtility.Localized("Heart_UGUI"));
    }

    private void SetClan()
    {
        if (string.IsNullOrEmpty(_player.@public.clanName))
            return;

        _clanText.text = _player.@public.clanName;
        if (_player.@public.clanNameColor != 0)
        {
            _clanText.color = Utility.ColorFrom(_player.@public.clanNameColor);
        }
        Sprite clanMarkSprite = null;
        // Sprites are looked up by prefix plus ID, and a missing key leaves the sprite null, which
        // hides that image below.
        ResourceManager.Get().clanMarkSprites.TryGetValue(STR_MARK + _player.@public.clanMark0ID, out clanMarkSprite);
        Sprite clanBackgroundSprite = null;
        ResourceManager.Get().clanMarkSprites.TryGetValue(STR_BACKGROUND + _player.@public.clanMark1ID, out clanBackgroundSprite);
        if (clanMarkSprite != null)
        {
            _clanMark.sprite = clanMarkSprite;
            _clanMark.color = Utility.ColorFrom(_player.@public.clanMark0Color);
        }
        else
        {
            _clanMark.gameObject.SetActive(false);
        }
        if (clanBackgroundSprite != null)
        {
            _clanBackground.sprite = clanBackgroundSprite;
            _clanBackground.color = Utility.ColorFrom(_player.@public.clanMark1Color);
        }
        else
        {
            _clanBackground.gameObject.SetActive(false);
        }
        // When both IDs are negative, the clan text is centred with no background.
        if (_player.@public.clanMark0ID < 0 && _player.@public.clanMark1ID < 0)
        {
            _clanText.transform.localPosition = Vector3.zero;
            _clanBackground.gameObject.SetActive(false);
        }
        else
        {
            // Trace with preferredWidth 40, text scale 1 and _scale 1: textPos = 56 / 2 + 4 = 32,
            // the background sits at -32 + 7 = -25, and the text at -25 + 32 = 7.
            float textPos = (16.0f + _clanText.preferredWidth) * _clanText.transform.localScale.x / 2.0f + 4.0f * _scale;
            float backgroundPos = textPos;
            float posGap = -backgroundPos + (14.0f * _scale) / 2.0f;
            _clanBackground.transform.localPosition = new Vector3(posGap, 0, 0);
            posGap += textPos;
            _clanText.transform.localPosition = new Vector3(posGap, 0, 0);
        }
    }

    private void SetHighLight()
    {
        MyPlayer my = GameManager.Get().myPlayer;
        Utility.SetActive(_highLight, _player.id == my.id);
    }

    public void SetHighLightScale(float sizeX, float sizeY)
    {
        _highLight.transform.localScale = new Vector2(sizeX, sizeY);
    }

    public void UpdatePosition()
    {
        float humanHeight = _skinSprite.height * _scale;
        Vector3 position = new Vector3(0.0f, HUMAN_POSITION.y + humanHeight + 12.0f * _scale);
        _nameTag.transform.localPosition = position;
        _nameText.transform.localPosition = position;
        position.y += 16.0f * _scale;

        if (_isCoupleRingEquiped) 
        {
            _loverText.transform.localPosition = position;
            position.y += 12.0f * _scale;
        }

        _clanPlane.transform.localPosition = position;

        Utility.SetActive(_nameText, true);
        Utility.SetActive(_nameTag, true);
        Utility.SetActive(_loverText, true);
        if (!string.IsNullOrEmpty(_player.@public.clanName))
            _clanPlane.SetActive(true);
    }
    
    public void SetActionByItem(int itemID)
    {
        ResourceItem item = ResourceManager.Get().getItemByID(itemID);
        if( item == null )
        {
            return;
        }

        // Calls within one second of the last accepted action are ignored. An unknown item returns
        // earlier and does not reset the timer.
        if(Time.time - _actionAt < 1.0f)
            return;

        _skinSprite.Stop();

        bool isIdle = item.actionName == string.Format("{0}{1}", DOWN, IDLE);
        // The wing shows only while the down-idle action plays.
        Utility.SetActive(_wingSprite, isIdle);
        _skinSprite.actionName = item.actionName;
        _skinSprite.Play();

        // The labels are placed again because their height follows _skinSprite.height.
        UpdatePosition();
        _actionAt = Time.time;
    }

    public TPlayer GetPlayer()
    {
        return _player;
    }

    public TUnit GetUnit()
    {
        return _unit;
    }
}

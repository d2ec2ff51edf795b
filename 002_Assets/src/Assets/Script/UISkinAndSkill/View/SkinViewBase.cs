/*
 * Base preview that assembles a character from a list of IDs. Init resets rotations, hides the
 * body, wing and name tag, destroys any earlier aura, then SettingSkins sends each ID to the
 * setter for human skin, aura, wing or name tag. SetWing reads the body's height and the wing
 * offset that SetHumanSkin stores, so a human skin earlier in the list affects where the wing
 * sits. The ui2dsprite flag chooses between NGUI depth values and UGUI sibling order for layering.
 * SetIdleAction shows right by playing the left animation mirrored, and applies the mirroring at
 * the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinViewBase : MonoBehaviour
{
    /// <summary>
    /// One entry to display; transParent draws it at TRANSPARENT_ALPHA.
    /// </summary>
    public struct ViewInfo
    {
        public int itemID;
        public bool transParent;

        public ViewInfo(int itemID, bool transParent)
        {
            this.itemID = itemID;
            this.transParent = transParent;
        }
    }

    protected const string UP = "up";
    protected const string DOWN = "down";
    protected const string LEFT = "left";
    protected const string RIGHT = "right";
    protected const string IDLE = "_idle";
    protected const float TRANSPARENT_ALPHA = 0.4f;
    protected static readonly Vector3 HUMAN_POSITION = new Vector3(0f, -85f);

    [SerializeField]
    protected GameSprite _skinSprite;

    [SerializeField]
    protected GameSprite _wingSprite;

    [SerializeField]
    protected Transform _aura;

    [SerializeField]
    protected Image _nameTag;

    protected bool _useUi2dSprite;
    protected bool _spriteFliped;
    /// <summary>
    /// Taken from the human unit and reset to 0 in Init, so a list without a human skin adds no
    /// wing offset.
    /// </summary>
    private float _wingOffsetMovingY;


    protected float _scale;
    protected void Init(List<ViewInfo> showInfo, float scale, bool ui2dsprite = false)
    {
        _scale = scale;
        _useUi2dSprite = ui2dsprite;
        _skinSprite.transform.localRotation = Quaternion.Euler(Vector3.zero);
        _wingSprite.transform.localRotation = Quaternion.Euler(Vector3.zero);
        _wingOffsetMovingY = 0;

        if (_useUi2dSprite)
        {
            // By default the wing sits one depth below the body, behind it.
            _wingSprite.ngui2DSprite.depth = _skinSprite.ngui2DSprite.depth - 1;
        }
        else
        {
            // UGUI layering: moves the wing to the index just before the body, so it draws behind
            // it.
            _wingSprite.transform.SetSiblingIndex(_skinSprite.transform.GetSiblingIndex() - 1);
        }

        Utility.SetActive(_skinSprite, false);
        Utility.SetActive(_wingSprite, false);
        Utility.SetActive(_nameTag, false);

        if (_aura != null)
        {
            Destroy(_aura.gameObject);
        }

        SettingSkins(showInfo);
    }

    /// <summary>
    /// 초기화하기 위해 보여줄 아이디들을 리스트로 받는다.
    /// </summary>
    protected virtual void SettingSkins(List<ViewInfo> showInfo)
    {
        for (int i = 0; i < showInfo.Count; i++)
        {
            // Each ID is tried as a unit first; a match is shown as a human skin and the item
            // lookup is skipped.
            var unit = ResourceManager.Get().getUnitByID(showInfo[i].itemID);
            if (unit != null)
            {
                SetHumanSkin(showInfo[i]);
                continue;
            }

            var item = ResourceManager.Get().getItemByID(showInfo[i].itemID);
            if (item == null) continue;

            if (item.type == ResourceItem.Type.HUMAN_SKIN)
            {
                // SetHumanSkin looks this ID up as a unit, so a HUMAN_SKIN item appears only if a
                // unit shares its ID.
                SetHumanSkin(showInfo[i]);
            }
            else if (item.type == ResourceItem.Type.ACCESSORY)
            {
                if (item.accType == ResourceItem.AccType.AURA)
                {
                    SetAura(showInfo[i]);
                }
                else if (item.accType == ResourceItem.AccType.WING)
                {
                    SetWing(showInfo[i]);
                }
                else if (item.accType == ResourceItem.AccType.NAME_TAG)
                {
                    SetNameTag(showInfo[i]);
                }
            }
        }
    }

    protected void SetHumanSkin(ViewInfo showInfo)
    {
        var humanUnit = ResourceManager.Get().getUnitByID(showInfo.itemID);
        if (humanUnit == null) return;

        _wingOffsetMovingY = humanUnit.wingOffsetMovingY;
        _skinSprite.resourceSprite = humanUnit.sprite;
        ShopBehaviour.SetSpriteAction(_skinSprite, false);

        if (_useUi2dSprite)
        {
            _skinSprite.ngui2DSprite.pivot = UIWidget.Pivot.Bottom;
        }
        else
        {
            var tmpCR = _skinSprite.GetComponent<UnityEngine.RectTransform>();
            tmpCR.pivot = UGUIConstants.BOTTOM;
        }

        // With the pivot at the bottom, the body's feet sit 85 units below the view's centre.
        _skinSprite.SetOriginPosition(HUMAN_POSITION);
        _skinSprite.SetFixedScale(true, Vector3.one * _scale);
        Utility.SetActive(_skinSprite, true);
        _skinSprite.alpha = showInfo.transParent ? TRANSPARENT_ALPHA : 1f;

        // Plays "down_idle" when the sprite has it; otherwise it shows "down" stopped.
        if (_skinSprite.HasAction(string.Format("{0}{1}", DOWN, IDLE)))
        {
            _skinSprite.actionName = string.Format("{0}{1}", DOWN, IDLE);
            _skinSprite.Play();
        }
        else
        {
            _skinSprite.actionName = DOWN;
            _skinSprite.Stop();
        }
    }

    protected void SetAura(ViewInfo showInfo)
    {
        var tmpAccessory = ResourceManager.Get().getItemByID(showInfo.itemID);
        // Loads the prefab from "Data/Sprites/Aura/" followed by the item's prefabName, and shows
        // no aura when that load returns null.
        GameObject js = Utility.LoadResource<GameObject>(string.Format("Data/Sprites/Aura/{0}", tmpAccessory.prefabName));
        if (js == null)
        {
            return;
        }

        _aura = Instantiate<GameObject>(js).transform;
        _aura.SetParent(transform);
        bool bIsFront = ResourceItem.IsFrontAura(_aura);
        // Front auras move to the last sibling index so they draw over the body; others move to
        // index 0, behind it.
        _aura.SetSiblingIndex(bIsFront ? int.MaxValue : 0);

        _aura.localScale = Vector3.one * _scale;
        // Positioned 4 units above the body's origin.
        _aura.localPosition = HUMAN_POSITION + new Vector3(0, 4f, 0);

        var spriteRenderers = _aura.GetComponentsInChildren<SpriteRenderer>(true);
        // Kept inactive until a frame later while UI components are added to each renderer below.
        _aura.gameObject.SetActive(false);
        Utility.SetActiveAfterFrame(_aura.gameObject, true);

        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            var spriteGO = spriteRenderers[i].gameObject;
            spriteRenderers[i].color = new Color(1, 1, 1, showInfo.transParent ? TRANSPARENT_ALPHA : 1f);

            if (_useUi2dSprite)
            {
                // Each renderer object gets a UI component for the active path plus a
                // CloneSpriteRenderer; under NGUI its depth is one below the body.
                var ui2dSprite = spriteGO.AddComponent<UI2DSprite>();
                ui2dSprite.depth = _skinSprite.ngui2DSprite.depth - 1;
            }
            else
            {
                spriteGO.AddComponent<Image>();
            }

            spriteGO.AddComponent<CloneSpriteRenderer>();
        }
    }

    protected void SetWing(ViewInfo showInfo)
    {
        // For example, with scale 2, body height 60 and offset 5, the wing sits 60 * 2 / 2 + 5 =
        // 65 above HUMAN_POSITION, at y = -20.
        SetAccessory(showInfo, _wingSprite, HUMAN_POSITION + new Vector3(0, _skinSprite.height * _scale / 2f + _wingOffsetMovingY), _scale);
    }

    protected void SetAccessory(ViewInfo showInfo, GameSprite tSpr, Vector3 tPos, float scale)
    {
        var item = ResourceManager.Get().getItemByID(showInfo.itemID);

        tSpr.resourceSprite = item.sprite;
        tSpr.SetFixedScale(true, Vector3.one * scale);
        tSpr.alpha = showInfo.transParent ? TRANSPARENT_ALPHA : 1f;

        SetIdleAction(tSpr, item.shopAction);
        tSpr.Play();

        var tmpCR = tSpr.GetComponent<UnityEngine.RectTransform>();
        tmpCR.pivot = UGUIConstants.MIDDLE;

        tSpr.SetOriginPosition(tPos);
        Utility.SetActive(tSpr, true);
    }

    protected virtual void SetNameTag(ViewInfo showInfo)
    {
    }

    protected virtual void SetIdleAction(GameSprite sprite, string nextDir)
    {
        // Right has no art of its own, so the left animation is used and mirrored; the flag is
        // stored for Update's direction cycle.
        _spriteFliped = nextDir == RIGHT;

        if (_spriteFliped == true)
        {
            nextDir = LEFT;
            // The rotation is applied at the end of the frame by the coroutine below, turning 180
            // degrees about Y to mirror the sprite.
            StartCoroutine(RotateAfterFrame(sprite, true));
        }
        else
        {
            StartCoroutine(RotateAfterFrame(sprite, false));

        }
        // The presence of "down_idle" decides whether the sprite has idle variants; if it does, a
        // facing of "up" plays "up_idle", and if not, the bare direction is shown stopped.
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

    private IEnumerator RotateAfterFrame(GameSprite sprite, bool flip)
    {
        yield return new WaitForEndOfFrame();
        sprite.transform.localRotation = Quaternion.Euler(flip ? new Vector3(0, 180f) : Vector3.zero);
    }


    /// <summary>
    /// Empty so subclasses can override it, as SkinSetView does.
    /// </summary>
    protected virtual void Update()
    {
    }

}

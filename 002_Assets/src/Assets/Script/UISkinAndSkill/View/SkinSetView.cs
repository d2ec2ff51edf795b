/*
 * Skin preview that adds a chat-balloon accessory and optional turning to SkinViewBase. Init
 * stores the rotate flag, hides the balloon and calls the base Init with scale 2, whose
 * SettingSkins call runs the override here. That override handles the same accessory types as the
 * base plus chat balloons, but resolves IDs only as items, not units. When rotating, Update steps
 * the facing every 1.25 seconds through down, right, up and left, and reorders the wing so it
 * draws in front of the body only when facing up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinSetView : SkinViewBase
{
    private static readonly Vector3 NAME_TAG_POSITION = new Vector3(0, 55f);
    private static readonly Vector3 CHAT_BALLOON_POSITION = new Vector3(0, 100);
    /// <summary>
    /// The cast drops z, giving a 120 by 50 size.
    /// </summary>
    private static readonly Vector2 NAME_TAG_SIZE = (Vector2)new Vector3(120f, 50f);

    private const float ROTATE_TIME = 1.25f;
    [SerializeField]
    private GameSprite _chatBalloonSprite;

    private bool _rotate;
    private float _rotateCoolTime;

    public void Init(List<ViewInfo> showInfo, bool rotate, bool ui2dsprite = false)
    {
        _rotate = rotate;
        // The first turn happens only after one full ROTATE_TIME has elapsed.
        _rotateCoolTime = ROTATE_TIME;

        Utility.SetActive(_chatBalloonSprite, false);
        // The base Init ends by calling the virtual SettingSkins, so the override below does the
        // per-item setup.
        base.Init(showInfo, 2f, ui2dsprite);
    }

    protected override void SettingSkins(List<ViewInfo> showInfo)
    {
        for (int i = 0; i < showInfo.Count; i++)
        {
            var item = ResourceManager.Get().getItemByID(showInfo[i].itemID);
            if (item == null) continue;

            if (item.type == ResourceItem.Type.HUMAN_SKIN)
            {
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
                else if (item.accType == ResourceItem.AccType.CHAT_BALLOON)
                {
                    SetChatBalloon(showInfo[i]);
                }
            }
        }
    }

    protected override void SetNameTag(ViewInfo showInfo)
    {
        ResourceItem tmpBalloon = ResourceManager.Get().getItemByID(showInfo.itemID);

        if (tmpBalloon != null)
        {
            Sprite tmpSprite = DataManager.get().GetSprite("NameTag", tmpBalloon.textureName);

            // Falls back to the default name-tag sprite when the "NameTag" lookup returns null.
            _nameTag.sprite = (tmpSprite == null) ? Resources.Load("Data/DefaultSprites/NameTag_Default", typeof(Sprite)) as Sprite : tmpSprite;
            _nameTag.rectTransform.sizeDelta = NAME_TAG_SIZE;
            var tmpPosOffset = NAME_TAG_POSITION;
            _nameTag.transform.localPosition = tmpPosOffset;
            // The tag is shown at 1.5 times size, 55 units above the view's origin.
            _nameTag.transform.localScale = Vector3.one * 1.5f;
            _nameTag.color = new Color(1, 1, 1, showInfo.transParent ? TRANSPARENT_ALPHA : 1f);
            Utility.SetActive(_nameTag, true);
        }
    }

    private void SetChatBalloon(ViewInfo showInfo)
    {
        SetAccessory(showInfo, _chatBalloonSprite, CHAT_BALLOON_POSITION, 1f);
    }
    protected override void Update()
    {
        if (!_rotate)
        {
            return;
        }

        // Counts down by frame time; once the timer drops below zero the view turns and the timer
        // is reset.
        if (_rotateCoolTime < 0f)
        {
            string curDir = _skinSprite.actionName;
            string nextDir;
            if (curDir.StartsWith(DOWN)) //down , down_idle
            {
                nextDir = RIGHT;
            }
            else if (curDir.StartsWith(LEFT) && _spriteFliped) // left, left_idle, right, right_idle
            {
                nextDir = UP;
            }
            else if (curDir.StartsWith(UP)) // up , up_idle
            {
                nextDir = LEFT;
            }
            else if (curDir.StartsWith(LEFT) && !_spriteFliped) // left, left_idle
            {
                nextDir = DOWN;
            }
            else // 이상한 건 걍 down - _-
            {
                nextDir = DOWN;
            }

            if (_skinSprite.isActiveAndEnabled)
            {
                SetIdleAction(_skinSprite, nextDir);
            }
            if (_wingSprite.isActiveAndEnabled)
            {
                SetIdleAction(_wingSprite, nextDir);
            }
            // skin 위로 오려면 index가 +, 밑으로 가려면 index가 -, 0보다 적어질 수 없음

            if (_useUi2dSprite)
            {
                // Facing up puts the wing one depth above the body; every other facing puts it one
                // below.
                _wingSprite.ngui2DSprite.depth = _skinSprite.ngui2DSprite.depth + (nextDir == UP ? 1 : -1);
            }
            else
            {
                // For example, with the body at sibling index 3, facing up moves the wing to 3,
                // which places it after the body and so in front; any other facing moves it to 2,
                // behind the body. The index is clamped at 0.
                var wingIndex = _skinSprite.transform.GetSiblingIndex() - (nextDir == UP ? 0 : 1);
                _wingSprite.transform.SetSiblingIndex(wingIndex < 0 ? 0 : wingIndex);
            }

            _rotateCoolTime = ROTATE_TIME;
        }
        else
        {
            _rotateCoolTime -= Time.deltaTime;
        }
    }
}

/*
 * Each LateUpdate turns a distance into a warning level from 0 to 3, choosing the sprite and
 * whether the tween runs. SetWarn supplies the distance and visibility, and SetWarnDistance
 * supplies the three thresholds.
 */
using UnityEngine;

public class Panel_NormalWarning : MonoBehaviour
{  
    [SerializeField]
    private UISprite _warningSprite;
    [SerializeField]
    private TweenPosition _warningSpriteTween;

    private bool _showWarning;
    private float _distance;
    private float LV1_DISTANCE = 650f;
    private float LV2_DISTANCE = 400f;
    private float LV3_DISTANCE = 200f;
    private bool _outRangeDisabled;
    public int level = 0;

    public void SetWarn(bool set, float distance = -1, bool outRangeDisabled = false) {
        _showWarning = set;
        _distance = distance;
        _outRangeDisabled = outRangeDisabled;
    }

    public void SetWarnDistance(float lv1, float lv2, float lv3) {
        LV1_DISTANCE = lv1;
        LV2_DISTANCE = lv2;
        LV3_DISTANCE = lv3;
    }

    public bool IsWarnActive() {
        return _warningSprite.isActiveAndEnabled;
    }

    private void LateUpdate() {
        _warningSprite.enabled = _showWarning;
        _warningSpriteTween.enabled = _showWarning;

        // Thresholds are tested smallest first, so they must satisfy lv3 < lv2 < lv1. With the
        // defaults, 300 gives level 2 and Warning_3, and the default distance of -1 lands at level
        // 3. These three branches enable the tween even when _showWarning is false, while the
        // sprite keeps the state set above.
        if(_distance < LV3_DISTANCE) {
            level = 3;
            _warningSprite.spriteName = "Warning_4";
            _warningSpriteTween.enabled = true;
        } else if(_distance < LV2_DISTANCE) {
            level = 2;
            _warningSprite.spriteName = "Warning_3";
            _warningSpriteTween.enabled = true;
        } else if(_distance < LV1_DISTANCE) {
            level = 1;
            _warningSprite.spriteName = "Warning_2";
            _warningSpriteTween.enabled = true;
        } else {
            level = 0;
            _warningSprite.spriteName = "Warning_1";
            _warningSpriteTween.enabled = false;
            // Beyond every threshold, the sprite is hidden only if SetWarn passed
            // outRangeDisabled.
            if(_outRangeDisabled) {
                _warningSprite.enabled = false;
            }
        }
    }
}

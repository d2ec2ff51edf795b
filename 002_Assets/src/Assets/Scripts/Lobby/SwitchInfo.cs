/*
 * Shows the gauge for one switch. init picks the three sprites by switch type, and SetInfo sets
 * the fill and swaps the background for the destroyed sprite at zero. Each SetInfo call with
 * isAttacked and a value above zero starts a horizontal punch shake on _punchObject. Any other
 * call stops a running shake and puts the object back at local x 0.
 */
using DG.Tweening;
using UnityEngine;

public class SwitchInfo : MonoBehaviour
{
    /// <summary>
    /// {0} takes the type number given to init, e.g. 1 gives Switch_Gauge_1_Foreground.
    /// </summary>
    private const string FORE_GROUND_SPRITE_NAME = "Switch_Gauge_{0}_Foreground";
    private const string BACK_GROUND_SPRITE_NAME = "Switch_Gauge_{0}_Background";
    private const string DESTROYED_SPRITE_NAME = "Switch_Gauge_{0}_Destroyed";

    /// <summary>
    /// These are the numbers passed to init; COUNT is how many there are.
    /// </summary>
    public class Type
    {
        public static int A = 0;
        public static int B = 1;
        public static int C = 2;
        public static int COUNT = 3;
    }

    [SerializeField]
    private UISprite _foreGroundSprite;
    [SerializeField]
    private UISprite _backGroundSprite;
    [SerializeField]
    private UISprite _destroyedSprite;
    [SerializeField]
    private GameObject _punchObject;

    private Sequence _shake;
    
    public void init(int type)
    {
        Utility.SetActive(this, true);
        _foreGroundSprite.spriteName = string.Format(FORE_GROUND_SPRITE_NAME, type);
        _backGroundSprite.spriteName = string.Format(BACK_GROUND_SPRITE_NAME, type);
        _destroyedSprite.spriteName = string.Format(DESTROYED_SPRITE_NAME, type);
    }
    
    public void SetInfo(float value, bool isAttacked)
    {
        Utility.SetActive(_backGroundSprite, value > 0);
        // The destroyed sprite shows exactly when the background is hidden, which is when value is
        // 0 or below.
        Utility.SetActive(_destroyedSprite, !Utility.IsActive(_backGroundSprite));

        _foreGroundSprite.fillAmount = value;

        // Values at or below 0.0001 count as empty and never shake.
        if (isAttacked && value > 0.0001f)
        {
            Shake();
        }
        else if(null != _shake)
        {
            _shake.Kill();
            _shake = null;

            _punchObject.transform.localPosition = new Vector3(0.0f, _punchObject.transform.localPosition.y, _punchObject.transform.localPosition.z);
        }
    }

    private void Shake()
    {
        // Punches -3 on x over 0.3 s with 10 vibrations, then the callback sets local x back to 0
        // while keeping y and z.
        _shake = DOTween.Sequence().Append(_punchObject.transform.DOPunchPosition(new Vector3(-3, 0, 0), 0.3f, 10, 1.0f, true)).AppendCallback(() =>
        {
            _punchObject.transform.localPosition = new Vector3(0.0f, _punchObject.transform.localPosition.y, _punchObject.transform.localPosition.z);
        });
    }
}  // End of class

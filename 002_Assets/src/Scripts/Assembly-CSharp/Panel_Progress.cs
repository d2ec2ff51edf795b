/*
 * Drives a slider that shows a value between start and finish: type 0 fills forward with one icon,
 * and type 1 drains with another. A Set overload activates the object and records the type and, in
 * two overloads, the range. Init resets the slider art and value, and callers then pass the
 * current value to UpdateProgress.
 */
using UnityEngine;

public class Panel_Progress : MonoBehaviour
{
    public class Type
    {
        public const int ZZ_EP3_STAGE1 = 0;

        public const int HEROES_EP2_STAGE1 = 1;
    }

    public enum SettingType
    {
        CRASH = Type.HEROES_EP2_STAGE1,
    }

    private const string ZZ_EP3_STAGE1_ICON = "run_prb_pin_ch";

    private const string HEROES_EP2_STAGE1_ICON = "run_prb_pin_bike";

    [SerializeField]
    private UISlider _slider;

    [SerializeField]
    private GameObject _marker;

    [SerializeField]
    private UISprite _icon;

    private float start;

    /// <summary>
    /// Defaults to 1, so an unset range runs from 0 to 1.
    /// </summary>
    private float finish = 1f;

    private int type;

    /// <summary>
    /// Keeps the current start and finish and changes only visibility and type.
    /// </summary>
    public void Set(bool show, int type)
    {
        base.gameObject.SetActive(show);
        this.type = type;
        if (show)
        {
            Init();
        }
    }

    /// <summary>
    /// Ignores a time of zero or less; otherwise sets the range to 0..time without touching type or
    /// slider value.
    /// </summary>
    public void SetTimer(float time)
    {
        if (time > 0f)
        {
            finish = time;
            start = 0f;
        }
    }

    public void Set(bool show, float start, float finish, int type)
    {
        base.gameObject.SetActive(show);
        this.type = type;
        this.start = start;
        this.finish = finish;
        if (show)
        {
            Init();
        }
    }

    public void Set(bool show, float start, float finish)
    {
        Set(show, start, finish, Type.ZZ_EP3_STAGE1);
    }

    /// <summary>
    /// With start 0, finish 10 and now 4, type 0 gives 0.4 and type 1 gives 0.6. Other types leave
    /// the value unchanged, and nothing happens while inactive.
    /// </summary>
    public void UpdateProgress(float now)
    {
        if (Utility.IsActive(base.gameObject))
        {
            if (type == 0)
            {
                _slider.value = (now - start) / (finish - start);
            }
            else if (type == 1)
            {
                _slider.value = (finish - now) / (finish - start);
            }
            // Sets the thumb transform's changed flag after each update.
            _slider.thumb.hasChanged = true;
        }
    }

    private void Init()
    {
        CommonInit();
        if (type == 0)
        {
            _icon.spriteName = "run_prb_pin_ch";
        }
        else if (type == 1)
        {
            _icon.spriteName = "run_prb_pin_bike";
        }
    }

    private void CommonInit()
    {
        UISprite component = _slider.backgroundWidget.GetComponent<UISprite>();
        UISprite component2 = _slider.foregroundWidget.GetComponent<UISprite>();
        component.spriteName = "run_prb_a";
        component2.spriteName = "run_prb_c";
        _slider.value = 0f;
    }
}

/*
 * Builds a horizontal row of page-indicator sprites from a prefab and highlights one of them;
 * MakeIndicator must run before Set, which reads the array it creates.
 */
using UnityEngine;

public class Panel_Indicator : MonoBehaviour
{
    private const string IndicatorOn = "inform_navi_p";
    private const string IndicatorOff = "inform_navi_n";

    public GameObject indicatorPrefab;

    private UISprite[] _indicators;

    public void MakeIndicator(int count)
    {
        _indicators = new UISprite[count];

        const float MARGIN = 25f;
        // Starts half the row's width left of center so the dots are symmetric around x = 0; for
        // count 3, posX begins at -25, giving positions -25, 0 and 25.
        float posX = -(count - 1) * MARGIN / 2f;
        for (int n = 0; n < count; ++n)
        {
            GameObject go = NGUITools.AddChild(gameObject, indicatorPrefab);
            _indicators[n] = go.GetComponent<UISprite>();
            _indicators[n].spriteName = n == 0 ? IndicatorOn : IndicatorOff;
            go.transform.localPosition = new Vector3(posX, 0f);
            go.SetActive(true);

            posX += MARGIN;
        }
    }

    public void Set(int idx)
    {
        // An index past the end leaves the current highlight unchanged.
        if (idx >= _indicators.Length)
        {
            return;
        }

        for (int n = 0; n < _indicators.Length; ++n)
        {
            _indicators[n].spriteName = n == idx ? IndicatorOn : IndicatorOff;
        }
    }
}

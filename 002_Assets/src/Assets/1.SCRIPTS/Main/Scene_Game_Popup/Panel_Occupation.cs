/*
 * Shows the occupation gauge. The panel is visible only while either team's gauge is above zero,
 * and red wins when both are. For example, red 0.3 with blue 0.5 shows the red sprites at 0.3.
 */
using UnityEngine;

public class Panel_Occupation : MonoBehaviour
{
    [SerializeField]
    private UILabel _stateLabel;
    [SerializeField]
    private UISlider _slider;

    public void Set(bool inBattle, int currentTeam, float redGauge, float blueGauge) {
        bool show = redGauge > 0 || blueGauge > 0;
        gameObject.SetActive(show);

        if(inBattle) {
            _stateLabel.text = LocalizerUtility.Localized("InBattle");
        } else {
            // Outside battle, the label names red if its gauge is positive and blue otherwise,
            // followed by the TryToOccupate text.
            _stateLabel.text = $"{(redGauge > 0 ? LocalizerUtility.Localized("RedTeam") : LocalizerUtility.Localized("BlueTeam"))}{LocalizerUtility.Localized("TryToOccupate")}";
        }

        var sprite_backGround = _slider.backgroundWidget.GetComponent<UISprite>();
        var sprite_foreGround = _slider.foregroundWidget.GetComponent<UISprite>();
        if(redGauge > 0) {
            sprite_backGround.spriteName = "pg_red_a";
            sprite_foreGround.spriteName = "pg_red_b";
            _slider.value = redGauge;

        } else if(blueGauge > 0) {
            sprite_backGround.spriteName = "pg_blue_a";
            sprite_foreGround.spriteName = "pg_blue_b";
            _slider.value = blueGauge;
        }
    }
}

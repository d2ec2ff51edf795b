/*
 * Shows the current mission text and, when asked, plays a highlight effect on it for two seconds.
 * SetMission only records the request; the next Update turns the effect on and starts the
 * coroutine that hides it again.
 */
using UnityEngine;
using System.Collections;

public class Panel_Mission : MonoBehaviour {

    [SerializeField]
    private UILabel _label;

    private GameObject _missionAnim;
    private bool _setMissionAnim;

    private void Update() {
        if(_setMissionAnim) {
            _missionAnim.SetActive(true);
            Utility.StartCoroutine(MissionAnimDisable());
            _setMissionAnim = false;
        }
    }

    public string GetCurMission() {
        return _label.text;
    }

    /// <summary>
    /// 부모가 어떤 화면을 활성화 했는지에 따라 다른 내용을 전해야 할 수 있기 때문에
    /// 원본 텍스트가 필요함
    /// </summary>
    public void SetMission(string text, bool highlight = false) {
        // Empty text, or the text already shown, returns early, so repeating a mission neither
        // rewrites the label nor replays the highlight.
        if(Utility.IsNullOrEmpty(text) || _label.text == text) {
            return;
        }
        _label.text = text;
        if(highlight) {
            if(_missionAnim == null) {
                // The effect is loaded and attached once, on the first highlighted mission, and
                // reused afterwards.
                GameObject highlightEffect = Resources.Load<GameObject>("Animations/Tutorial/Tutorial_Story_Focus_Mission");
                _missionAnim = NGUITools.AddChild(_label.gameObject, highlightEffect);
            }
            _setMissionAnim = true;
        }
    }

    private IEnumerator MissionAnimDisable() {
        yield return new WaitForSeconds(2f);

        _missionAnim.SetActive(false);
    }
}

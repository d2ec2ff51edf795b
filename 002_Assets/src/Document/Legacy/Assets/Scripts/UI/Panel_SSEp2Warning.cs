/*
 * Drives a warning object and its animator. SetWarn records whether the warning should show,
 * LateUpdate makes the object's active state follow that flag each frame, and SetDanger fires or
 * clears the DANGER trigger only while the flag is on.
 */
using UnityEngine;

// 초사이언인 골드 경고
public class Panel_SSEp2Warning : MonoBehaviour {
    [SerializeField]
    private GameObject _SSEp2Warning;

    private Animator _SSEp2WarningAnimator;
    private bool _showWarning;

    /// <summary>
    /// Caches the animator; SetDanger needs this to have run.
    /// </summary>
    public void Start() {
        _SSEp2WarningAnimator = _SSEp2Warning.GetComponent<Animator>();
    }

    // 최초 1회 경고 텍스트를 띄울지 대기
    public void SetWarn(bool set, bool setDanger = false) {
        _showWarning = set;

        SetDanger(setDanger);
    }

    // 경고 발동
    public void SetDanger(bool set) {
        if (!_showWarning) {
            return;
        }

        if (set) {
            _SSEp2WarningAnimator.SetTrigger("DANGER");
        }
        else {
            _SSEp2WarningAnimator.ResetTrigger("DANGER");
        }
    }

    public bool IsWarnActive() {
        return Utility.IsActive(_SSEp2Warning);
    }

    private void LateUpdate() {
        if (Utility.IsActive(_SSEp2Warning) != _showWarning) {
            _SSEp2Warning.SetActive(_showWarning);
        }
    }
}

/*
 * Test popup that is wired up in Awake instead of from a prefab, so its close button calls
 * PopupBase.Close. The open and close hooks log messages, and opening also shows the text.
 */
using UnityEngine;
using UnityEngine.UI;

// Scene_PopupTest 에 놓인(프리팹이 아닌) 시험용 팝업.
public class Popup_NonPrefabTest : PopupBase
{
    public Text text;
    public Button closeButton;

    void Awake()
    {
        closeButton.onClick.AddListener(Close);
    }

    public override void OnPopupOpen()
    {
        base.OnPopupOpen();
        Utility.Log("Non-prefab Popup is opening!");
        Utility.SetActive(text, true);
    }

    public override void OnPopupClose()
    {
        base.OnPopupClose();
        Utility.Log("Non-prefab Popup is closing!");
    }
}

/*
 * Popup test scene: Start initializes the localizer, waits half a second, opens a prefab popup,
 * then shows the loading popup for two seconds before closing it; OnOpenPopup shows a one-button
 * popup and opens the inspector-linked non-prefab popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Scene_PopupTest : Scene_Base
{
    [SerializeField]
    private Popup_NonPrefabTest _popupNonPrefabTest;

    private void Start()
    {
        Localizer.Get().Initialize();
        StartCoroutine(PopupTest());
    }

    private IEnumerator PopupTest()
    {
        yield return new WaitForSeconds(0.5f);

        PopupManager.Get().OpenFromPrefab<Popup_PrefabTest>(PopupManager.Type.Popup_PrefabTest, true, true);
        StartCoroutine(LoadingTest());
    }

    public void OnOpenPopup()
    {
        Popup_OneBtn.Show("안녕", null, null, null);
        _popupNonPrefabTest.Open(true, true);
    }

    private IEnumerator LoadingTest()
    {
        Popup_Loading.Show(null, null);
        yield return new WaitForSeconds(2);
        PopupManager.Get().CloseLoading();
    }
}

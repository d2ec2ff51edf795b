/*
 * Runs at startup: marks the init scene as loaded, caps the frame rate at 60, clears asset
 * bundles, starts exception handling, loads the startup strings for the current language, sets
 * Android keyboard options, requests the region, and finally loads Scene_Login.
 */
using System.Runtime;
using System.Net.Sockets;
using ProtoBuf;
using Global;
using sylefen;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Scene_Init : MonoBehaviour
{
    void Awake()
    {
        GameManager.Get().isSceneInitLoaded = true;

        Application.targetFrameRate = 60;
        AssetBundleManager.get().Clear();
        ExceptionHandler.Get().Init();

        var textAsset = Resources.Load<TextAsset>("PreStrings/PreStrings_" + GlobalManager.Get().LanguageShortName());
        // The localizer is cleared before PreInitialize so entries from an earlier load do not
        // stay behind.
        Localizer.Get().Clear();
        Localizer.Get().PreInitialize(textAsset);

        // Android Keyboard
        AndroidKeyboardManager.Install();
        AndroidKeyboard.AdditionalOptions.fullScreen = false;
        AndroidKeyboard.AdditionalOptions.noSuggestions = true;

        // 탭조이 리졸루션이 깨지는 문제를 방지하기 위해
        AndroidKeyboard.AdditionalOptions.softInputMode = AndroidKeyboard.InputAdjustType.SOFT_INPUT_ADJUST_PAN;

        GlobalManager.Get().GetRegion();


        SceneManager.LoadScene("Scene_Login");

    }		
}

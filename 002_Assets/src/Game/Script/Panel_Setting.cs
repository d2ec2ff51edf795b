/*
 * Settings popup for the game scene: it edits music and effect volume and mute in GameManager, and
 * it shows cash, nickname and version. Its buttons handle the coupon, support mail, purchase
 * restore, controller settings and the exit alert. OnEnable stores the instance for Get, turns off
 * the game controller and refreshes the UI. OnBack closes the panel and turns the controller back
 * on. Every volume or mute change ends with RefreshMusicUi, so the sliders and buttons follow the
 * GameManager values.
 */
using UnityEngine;
using System;
using Facebook.Unity;
using sylefen;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class Panel_Setting : PopupPanel
{
    /// <summary>
    /// Set in OnEnable, so Get returns null until the panel has been enabled once.
    /// </summary>
    private static Panel_Setting _singleton;

    [SerializeField] private UISlider _bgmSlider;
    [SerializeField] private UISprite _bgmMuteBtn;
    [SerializeField] private UISlider _fxSlider;
    [SerializeField] private UISprite _fxMuteBtn;
    [SerializeField] private UITexture _image;

    [SerializeField] private UILabel _gas;
    [SerializeField] private UILabel _nick;
    [SerializeField] private UILabel _version;

    public GameObject couponButton;
    public GameObject selectLanguage;
    public GameObject controllerSettingBtn;
    public Panel_ControllerSetting panel_controllerSetting;

    private static Panel_Alert.Callback _onResultCallbackCloseAppYes;
    private static Panel_Alert.Callback _onResultCallbackCloseAppNo;

    private static System.Action _onResultCallbackSelectLanguage;

    public static Panel_Setting Get()
    {
        return _singleton;
    }

    public override void OnEnable()
    {
        _singleton = this;

        base.OnEnable();

        Scene_Game.Get().SetController(false);

        Refresh();
    }

    public void ReleaseBgmSlider()
    {
        float value = _bgmSlider.value;
        // Moving the slider above zero re-enables music; releasing at zero stores volume 0 and
        // leaves the enabled flag as it was.
        if(value != 0)
        {
            GameManager.Get().bgmEnabled = true;
        }
        GameManager.Get().bgmVolume = value;

        RefreshMusicUi();
    }

    public void OnBgmMute()
    {
        Utility.Log("ONBGMMUTE");
        GameManager.Get().bgmEnabled = !GameManager.Get().bgmEnabled;
        RefreshMusicUi();

    }

    public void ReleaseFxSlider()
    {
        float value = _fxSlider.value;
        if (value != 0)
        {
            GameManager.Get().fxEnabled = true;
        }
        GameManager.Get().fxVolume = value;

        RefreshMusicUi();
    }

    public void OnFxMute()
    {
        Utility.Log("ONFxMute");
        GameManager.Get().fxEnabled = !GameManager.Get().fxEnabled;
        RefreshMusicUi();
    }


    private string escapeURL ( string url ){
        // EscapeURL writes spaces as '+', which mailto clients do not decode, so they become %20.
        return WWW.EscapeURL(url).Replace("+","%20");
    }

    public void OpenEmailLink()
    {
        TPlayer tplayer = GameManager.Get().myPlayer.tplayer;
        string subject = LocalizerUtility.Localized("EmailSubject");
        // The localized body gets its placeholders in this order: name, user ID, bundle version,
        // patchset version, device model, OS and RAM size.
        string body    = string.Format(LocalizerUtility.Localized("NewEmailBody"),
                 tplayer.@public.name,                                  //닉네임
                 PlayerPrefs.GetString("USER_ID"),                      //UID
                 CurrentBundleVersion.version,                          //시스템 버전
                 GameManager.Get().patchsetVersion,                     //패치 버전
                 SystemInfo.deviceModel,                                //기기 종류
                 SystemInfo.operatingSystem,                            //OS 버전
                 SystemInfo.systemMemorySize                            //메모리 RAM 
                 );
        Application.OpenURL(
            "mailto:" + LocalizerUtility.Localized("QuestionEmailAddress") +
            "?subject=" + escapeURL(subject) +
            "&body=" + escapeURL(body)
            );
    }


    public void OnClickToLogin()
    {
        // If hidePopup reports that it closed a popup, this click does nothing more.
        if (GameManager.Get().hidePopup()) return;

        GameManager.Get().showCustomAlert(
            "Panel_Exit_Alert", string.Empty,
            (alert, result) => { 
                // Result 1 confirms the exit: local state is cleared and the client connection
                // closed.
                if( result == 1 )
                {
                    GameManager.Get().clear();
                    ClientManager.Close();
                }
            },
            Panel_Alert.ButtonType.NONE, null, null, false
            );


    }
 


    public void OnClickCoupon()
    {
        Panel_Alert alert = GameManager.Get().showCustomAlert(
            "Panel_Input_Alert", LocalizerUtility.Localized("CouponInputMessage"),
            (alert2, result2 ) =>
            {
                // Any result at or above YES submits the text typed into the input alert.
                if (result2 >= (int)Panel_Alert.Result.YES)
                {                
                    PostClickCoupon((alert2 as Panel_Input_Alert).text );
                }
            },
            Panel_Alert.ButtonType.YES_NO, null, null, false);


        alert.title = LocalizerUtility.Localized("CouponInput");
    }

    private void PostClickCoupon(  string couponText)
    {
        // Input that is empty after trimming sends nothing and shows no loading alert.
        string text = couponText.Trim(); 

        if (string.IsNullOrEmpty(text))
            return;

        // The loading alert is shown before the INPUT_COUPON packet is sent.
        GameManager.Get().currentScene.showLoadingAlert( LocalizerUtility.Localized("Loading") );      

        Packet packet = new Packet();
        packet.type = Packet.Type.INPUT_COUPON;

        InputCoupon couponAccount = new InputCoupon();
        couponAccount.couponID = text;

        Utility.AppendValue(packet, couponAccount);
        ClientManager.SendPacket(packet , true );


    }

    /// <summary>
    /// 재시작 
    /// </summary>
    void SetRestart()
    {
        Singleton<PopupManager>.Get().ShowTwoBtnCustomAlert(
            "Panel_Alert",
            LocalizerUtility.Localized("SetRestart"),
            LocalizerUtility.Localized("NowRestart"),
            LocalizerUtility.Localized("AfterRestart"),
            (alert, result) =>
            {
                // On YES the asset bundle load state is reset, the restart flag cleared and the
                // login scene loaded.
                if (result == (int)Panel_Alert.Result.YES)
                {
                    AssetBundleManager.get().ResetLoad(true);
                    AwesomeSceneManager.Get().needToRestart = false;
                    SceneManager.LoadScene("Scene_Login");
                }
            },
            null);

    }

    public void OnClickPurchaseRestoreButton()
    {
        // A build constant picks between store-specific restore and Unity IAP restore.
        if (Constants.ONESTORE_RESTORE)
        {
            AndroidManager.RestoreOnestorePurchase();
        }
        else
        {
            UnityIAPManager.Get().Restore();
        }
    }

    /// <summary>
    /// UI 갱신.
    /// </summary>
    public void Refresh()
    {
        RefreshMusicUi();

        _image.mainTexture = GameManager.Get().adExitTexture;


        // 캐시
        _gas.text = GameManager.Get().myPlayer.tplayer.@private.cashMoney.ToString();

        _nick.text = GameManager.Get().myPlayer.tplayer.@public.name;

        _version.text = CurrentBundleVersion.version;

    }

    private void RefreshMusicUi()
    {
        _bgmMuteBtn.spriteName = GameManager.Get().bgmEnabled ? "btn_sound_n" : "btn_sound_p";
        // A disabled channel shows its slider at 0 while its stored volume is kept.
        _bgmSlider.value = GameManager.Get().bgmEnabled ? GameManager.Get().bgmVolume : 0;
        _fxMuteBtn.spriteName = GameManager.Get().fxEnabled ? "btn_sound_n" : "btn_sound_p";
        _fxSlider.value = GameManager.Get().fxEnabled ? GameManager.Get().fxVolume : 0;
    }



    public void OnClickControllerSetting()
    {
        Utility.SetActive(panel_controllerSetting, true);

        panel_controllerSetting.Init(GameManager.Get().currentScene);
    }


    public override bool OnBack()
    {
        // Returns false when already closed, so the back press is left to other handlers.
        if (!isOpen)
            return false;

        Scene_Game scene = Scene_Game.Get();
        // The story start panel comes back only when the room is running and the black overlay is
        // not active.
        if (scene != null && scene.singleStoryStartPanel != null)
            Utility.SetActive(scene.singleStoryStartPanel, scene.room.state == Room.State.RUNNING && !scene.black.isActiveAndEnabled);

        Utility.SetActive(this, false);

        Scene_Game.Get().SetController(true);

        return true;
    }

    public void OnClickImage()
    {
        string url = LocalizerUtility.Localized("CommunityURL");

        // The fallback URL is used when the localized value is empty or equals its own key.
        if (Utility.IsNullOrEmpty(url) || url.Equals("CommunityURL"))
            url = "https://community.example/groups/lab";

        

        Application.OpenURL(url);
    }

    public void OnClickGas()
    {
        // The gas popup opens only after the user confirms the notice.
        Popup_OneBtn.Show(LocalizerUtility.Localized("NotCompatible"), () =>
        {
            Singleton<PopupManager>.Get().OpenFromPrefab<Popup_Gas>(
                PopupManager.Type.Popup_Gas, true, true);
        }, null, LocalizerUtility.Localized("OK"));
    }

    public void OnClickEmail()
    {
        Application.OpenURL( "mailto://support@studio.example" );
    }
}

/*
 * The login-method panel. Awake wires its five buttons, and each handler forwards to exactly one
 * Scene_Login method. The panel keeps no state of its own.
 */
using UnityEngine;
using UnityEngine.UI;

// 로그인 방법을 고르는 첫 패널: 아이디, 게스트, 구글 플레이, 페이스북, 게임센터.
public class Panel_SNSLogin : PopupPanel
{
    [SerializeField] private Button _idLoginButton;
    [SerializeField] private Button _guestLoginButton;
    [SerializeField] private Button _googleLoginButton;
    [SerializeField] private Button _facebookLoginButton;
    [SerializeField] private Button _gameCenterLoginButton;

    /// <summary>
    /// Any button field left unassigned throws here when the panel wakes.
    /// </summary>
    void Awake()
    {
        _idLoginButton.onClick.AddListener(OnClickIDLogin);
        _guestLoginButton.onClick.AddListener(OnClickGuestLogin);
        _googleLoginButton.onClick.AddListener(OnClickGoogleLogin);
        _facebookLoginButton.onClick.AddListener(OnClickFacebookLogin);
        _gameCenterLoginButton.onClick.AddListener(OnClickGameCenterLogin);
    }

    public void OnClickIDLogin()
    {
        Scene_Login.Get().ShowZHLogin();
    }

    public void OnClickGuestLogin()
    {
        Scene_Login.Get().OnLoginGuest();
    }

    public void OnClickGoogleLogin()
    {
        Scene_Login.Get().OnLoginGPGS();
    }

    public void OnClickFacebookLogin()
    {
        Scene_Login.Get().OnLoginFacebook();
    }

    public void OnClickGameCenterLogin()
    {
        Scene_Login.Get().OnLoginGameCenter();
    }
}

/*
 * Login popup panel that wires its two buttons in Awake and exposes the trimmed ID and password
 * for Scene_Login to read. Each action hands control back to Scene_Login, which decides what runs
 * next.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Global;

public class Panel_ZHLogin : PopupPanel
{
    [SerializeField] InputField _id;
    [SerializeField] InputField _password;
    [SerializeField] Button _loginButton;
    [SerializeField] Button _signUpButton;

    void Awake()
    {
        _loginButton.onClick.AddListener(OnClickLogin);
        _signUpButton.onClick.AddListener(OnClickSignUp);
    }

    public string Id
    {
        get
        {
            return _id.text.Trim();
        }
    }
    public string Password
    {
        get
        {
            return _password.text.Trim();
        }
    }

    public void OnClickLogin()
    {
        // Account type 0 is set before Login is called, so the login flow sees this choice when it
        // runs.
        GameManager.Get().accountType = 0;
        Scene_Login.Get().Login(false);
    }

    public void OnClickSignUp()
    {
        Scene_Login.Get().ShowZHSignUp();
    }

    public void OnClickManageAccount()
    {
        Application.OpenURL(LocalizerUtility.Localized("ManagementURL"));
    }

    /// <summary>
    /// Returns false when closed so the back event can go elsewhere; otherwise it switches to the
    /// tap-login panel and consumes the event.
    /// </summary>
    public override bool OnBack()
    {
        if (!isOpen)
        {
            return false;
        }

        Scene_Login.Get().ShowTapLogin();

        return true;
    }

    public void SetSavedAccount(string id, string password)
    {
        _id.text = id;
        _password.text = password;
    }
}

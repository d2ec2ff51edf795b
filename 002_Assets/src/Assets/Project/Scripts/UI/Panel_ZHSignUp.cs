/*
 * Sign-up popup that checks its fields locally before passing work to Scene_Login, which reads the
 * trimmed values through the getters. A duplicate-name check must succeed first. Init and
 * NameChanged clear Scene_Login's nameChecked flag, and SignUp refuses to go on until that flag is
 * set again. NameCheck also accepts a few fixed nicknames that change the nation or the build mode
 * instead of sending a check.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Global;
using DG.Tweening;

public class Panel_ZHSignUp : PopupPanel
{
    [SerializeField] InputField _id;
    [SerializeField] InputField _name;
    [SerializeField] InputField _Email;
    [SerializeField] InputField _password;
    [SerializeField] InputField _confirmPassword;
    [SerializeField] Button _nameCheckButton;
    [SerializeField] Button _signUpButton;

    void Awake()
    {
        _nameCheckButton.onClick.AddListener(NameCheck);
        _signUpButton.onClick.AddListener(SignUp);
    }
    
    public string Id
    {
        get
        {
            return _id.text.Trim();
        }
    }

    public string Name
    {
        get
        {
            return _name.text.Trim();
        }
    }

    public string Email
    {
        get
        {
            return _Email.text.Trim();
        }
    }
    public string Password
    {
        get
        {
            return _password.text.Trim();
        }
    }

    public override bool OnBack()
    {
        if (!isOpen)
        {
            return false;
        }

        Scene_Login.Get().ShowZHLogin();

        return true;
    }

    public void Init()
    {
        _id.text = string.Empty;
        _Email.text = string.Empty;
        _name.text = string.Empty;
        _password.text = string.Empty;
        _confirmPassword.text = string.Empty;

        Scene_Login.Get().nameChecked = false;
    }

    public void SignUp()
    {
        // A loading popup means a request is already running, so a second tap does nothing.
        if (PopupManager.Get().Contains(PopupManager.Type.Popup_Loading))
        {
            return;
        }

        // A field holding only whitespace counts as empty here.
        if (_id.text.Trim().Length == 0 || _Email.text.Trim().Length == 0 || _name.text.Trim().Length == 0 || _password.text.Trim().Length == 0 || _confirmPassword.text.Trim().Length == 0)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized("EmptyFields"));

            return;
        }

        if (!Scene_Login.Get().nameChecked)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized("PleaseCheckDuplication"));

            return;
        }

        // These are compared untrimmed, unlike the empty check above, so a trailing space on one
        // field makes them differ.
        if (_password.text != _confirmPassword.text)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized("PasswordNotMatch"));

            return;
        }

        Scene_Login.Get().TrySignUp(false);
    }

    public void NameCheck()
    {
        string name = _name.text.Trim();

        if (name.Length == 0)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized("EmptyFields"));
            return;
        }

        // Each keyword branch returns without calling TryNameCheck, so nameChecked stays false for
        // that name.
        if(_name.text.Trim().Equals("apkorea"))
        {
            Global.GlobalManager.Get().nation = Nations.KOREA;     // for tester who reviews this app
            return;
        }
        else if (_name.text.Trim().Equals("aptaiwan"))
        {
            Global.GlobalManager.Get().nation = Nations.TAIWAN;     // for tester who reviews this app
            return;
        }
        else if (Constants.DEVELOPMENT_MODE == false && _name.text.Trim().Equals("aptest"))
        {
            Constants.DEVELOPMENT_MODE = true;
            Constants.USE_AKAMAI = false;
            AssetBundleManager.get().ResetLoad(true);
            DebugUtils.Toast("Development Mode On");
            UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Login");
            return;
        }
        else if (Constants.DEVELOPMENT_MODE == true && _name.text.Trim().Equals("aprelease"))
        {
            Constants.DEVELOPMENT_MODE = false;
            Constants.USE_AKAMAI = true;
            AssetBundleManager.get().ResetLoad(true);
            DebugUtils.Toast("Release Mode On");
            UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Login");
            return;
        }
        else if (name.Equals("checkversion"))
        {
            PopupManager.Get().ShowOneBtnAlert(CurrentBundleVersion.version);
            return;
        }
        else if(Utility.IsTooLongNickname(name))
        {
            Popup_OneBtn.Show(GlobalManager.Get().nation == Nations.KOREA ? LocalizerUtility.Localized("Nickname_TooLong") : LocalizerUtility.Localized("Nickname_TooLong_Global"));
            return;
        }
        else if (name.Any(Char.IsWhiteSpace))
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized("SpaceIncluded"));
            return;
        }

        // Passes the trimmed name on; nameChecked is not set here, so it stays false until
        // Scene_Login sets it.
        Scene_Login.Get().TryNameCheck(_name.text.Trim());
    }

    /// <summary>
    /// Any edit to the name clears the check, so a name changed after checking must be checked
    /// again.
    /// </summary>
    public void NameChanged()
    {
        Scene_Login.Get().nameChecked = false;
    }
}

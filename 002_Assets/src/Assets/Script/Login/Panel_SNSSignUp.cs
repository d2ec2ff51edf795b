/*
 * The sign-up form for a first SNS login. Initialize binds the scene and account type, clears both
 * fields and resets the scene's nameChecked flag. NameCheck validates the trimmed nickname on the
 * client before asking the scene to check it, and any edit to the name clears nameChecked again.
 * SignUp runs only when both fields are filled and the name has been checked. It then stores the
 * account type and the trimmed values and calls TrySignUp(true).
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Global;

// SNS(구글 플레이, 페이스북, 게임센터) 계정으로 처음 들어올 때 닉네임과 이메일을 받아 가입하는 패널.
public class Panel_SNSSignUp : PopupPanel
{
    [SerializeField] private InputField _name;
    [SerializeField] private InputField _email;
    [SerializeField] private Button _nameCheckButton;
    [SerializeField] private Button _signUpButton;

    private Scene_Login _scene;
    private int _accountType;

    void Awake()
    {
        _nameCheckButton.onClick.AddListener(NameCheck);
        _signUpButton.onClick.AddListener(SignUp);
        _name.onValueChanged.AddListener(NameChanged);
    }

    public void Initialize(Scene_Login scene, int accountType)
    {
        _scene = scene;
        _accountType = accountType;

        _name.text = string.Empty;
        _email.text = string.Empty;

        // The flag lives on the scene, so each new sign-up starts as not checked.
        _scene.nameChecked = false;
    }

    public void NameCheck()
    {
        string name = _name.text.Trim();

        if (name.Length == 0)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized("EmptyFields"));
            return;
        }

        if (Utility.IsTooLongNickname(name))
        {
            // The message key depends on the nation: Korea gets Nickname_TooLong, and all others
            // get Nickname_TooLong_Global.
            Popup_OneBtn.Show(GlobalManager.Get().nation == Nations.KOREA ? LocalizerUtility.Localized("Nickname_TooLong") : LocalizerUtility.Localized("Nickname_TooLong_Global"));
            return;
        }

        // Because the name is already trimmed, only inner whitespace is caught here, as in "ab
        // cd".
        if (name.Any(Char.IsWhiteSpace))
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized("SpaceIncluded"));
            return;
        }

        // This panel never sets nameChecked to true; it only clears it.
        _scene.TryNameCheck(name);
    }

    public void NameChanged(string name)
    {
        // Any edit clears the check, even one that restores the text that was checked.
        _scene.nameChecked = false;
    }

    public void SignUp()
    {
        // While a loading popup is open, the tap is ignored.
        if (PopupManager.Get().Contains(PopupManager.Type.Popup_Loading))
        {
            return;
        }

        if (_name.text.Trim().Length == 0 || _email.text.Trim().Length == 0)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized("EmptyFields"));
            return;
        }

        if (!_scene.nameChecked)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized("PleaseCheckDuplication"));
            return;
        }

        // All values are stored before TrySignUp(true) is called.
        GameManager.Get().accountType = _accountType;
        _scene.nicknameToSNSSignUp = _name.text.Trim();
        _scene.emailToSNSSignUp = _email.text.Trim();
        _scene.TrySignUp(true);
    }

    public override bool OnBack()
    {
        if (!isOpen)
        {
            // While the panel is closed, back is reported as not handled here.
            return false;
        }

        _scene.ShowTapLogin();

        return true;
    }
}

/*
 * A popup with two option buttons and a cancel button. Show opens the prefab through PopupManager,
 * and Initialize fills in the texts and stores the three callbacks. Every button click and the
 * back key go through Select. Select runs at most one callback for each Initialize and then closes
 * the popup.
 */
using UnityEngine;
using UnityEngine.UI;

// 두 가지 선택지와 취소 버튼이 있는 팝업.
public class Popup_ThreeBtn : PopupBase
{
    /// <summary>
    /// Localization key used when no cancel text is given.
    /// </summary>
    const string DEFAULT_CANCEL_BUTTON_TEXT = "Cancel";

    [SerializeField] Text _title;
    [SerializeField] Text _message;
    [SerializeField] Text _option0ButtonText;
    [SerializeField] Text _option1ButtonText;
    [SerializeField] Text _cancelButtonText;
    [SerializeField] Button _option0Button;
    [SerializeField] Button _option1Button;
    [SerializeField] Button _cancelButton;

    Panel_Alert.OnSelect _onSelect0;
    Panel_Alert.OnSelect _onSelect1;
    Panel_Alert.OnSelect _onCancel;
    /// <summary>
    /// Shared by all three buttons. Once one callback has run, later clicks only close the popup.
    /// Initialize resets it, so a reused instance works again.
    /// </summary>
    bool _buttonClicked = false;

    public static Popup_ThreeBtn Show(string message, Panel_Alert.OnSelect onSelect0, Panel_Alert.OnSelect onSelect1, Panel_Alert.OnSelect onCancel = null, string title = null, string option0Text = null, string option1Text = null, string cancelText = null)
    {
        Popup_ThreeBtn popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_ThreeBtn>(PopupManager.Type.Popup_ThreeBtn, true, true);

        // If OpenFromPrefab returns null, Show returns null and initializes nothing.
        if (popup != null)
        {
            popup.Initialize(message, onSelect0, onSelect1, onCancel, title, option0Text, option1Text, cancelText);
        }

        return popup;
    }

    void Awake()
    {
        // Listeners are added once for each instance, and Initialize never adds them again. Any
        // unassigned button field throws here.
        _option0Button.onClick.AddListener(OnClickOption0);
        _option1Button.onClick.AddListener(OnClickOption1);
        _cancelButton.onClick.AddListener(OnClickCancel);
    }

    public void Initialize(string message, Panel_Alert.OnSelect onSelect0, Panel_Alert.OnSelect onSelect1, Panel_Alert.OnSelect onCancel = null, string title = null, string option0Text = null, string option1Text = null, string cancelText = null)
    {
        _message.text = Utility.ToUguiFormat(message);
        _onSelect0 = onSelect0;
        _onSelect1 = onSelect1;
        _onCancel = onCancel;

        _buttonClicked = false;

        // An empty or null title falls back to the localized default. The option texts have no
        // fallback and are assigned exactly as passed.
        if (Utility.IsNullOrEmpty(title))
        {
            title = LocalizerUtility.Localized(DEFAULT_TITLE);
        }
        _title.text = title;

        _option0ButtonText.text = option0Text;
        _option1ButtonText.text = option1Text;

        if (Utility.IsNullOrEmpty(cancelText))
        {
            cancelText = LocalizerUtility.Localized(DEFAULT_CANCEL_BUTTON_TEXT);
        }
        _cancelButtonText.text = cancelText;
    }

    // Button Events
    public void OnClickOption0()
    {
        Select(_onSelect0);
    }

    public void OnClickOption1()
    {
        Select(_onSelect1);
    }

    public void OnClickCancel()
    {
        Select(_onCancel);
    }

    /// <summary>
    /// Treats the back key as Cancel and always reports it as handled, so back closes this popup
    /// whatever SetClosable was given.
    /// </summary>
    public override bool OnBack()
    {
        OnClickCancel();
        return true;
    }

    /// <summary>
    /// The callback runs before Close. Close runs even when the callback is null or a callback has
    /// already run, so a null onCancel still dismisses the popup.
    /// </summary>
    void Select(Panel_Alert.OnSelect onSelect)
    {
        if (!_buttonClicked && onSelect != null)
        {
            _buttonClicked = true;
            onSelect();
        }

        Close();
    }
}

/*
 * A yes/no popup. Show opens the prefab through PopupManager, and Initialize sets the texts and
 * stores the two Action callbacks. Empty button texts fall back to the localized "Yes" and "No".
 * Each click runs at most one callback for each Initialize and then closes the popup. There is no
 * OnBack override, so the back key follows the base rule set by SetClosable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Popup_TwoBtn : PopupBase
{
    const string DEFAULT_LEFT_BUTTON_TEXT = "Yes";
    const string DEFAULT_RIGHT_BUTTON_TEXT = "No";

    [SerializeField] Text _title;
    [SerializeField] Text _message;
    [SerializeField] Text _leftButtonText;
    [SerializeField] Text _rightButtonText;
    [SerializeField] Button _leftButton;
    [SerializeField] Button _rightButton;

    Action _callbackLeft;
    Action _callbackRight;
    /// <summary>
    /// Shared by both buttons, so after either callback has run the other cannot. Initialize clears
    /// it again.
    /// </summary>
    bool _buttonClicked = false;

    public static Popup_TwoBtn Show(string message, Action callbackLeft = null, Action callbackRight = null, string title = null, string leftButtonText = null, string rightButtonText = null)
    {
        // The same Show pattern as Popup_ThreeBtn: a null result is returned as is, without
        // initialization.
        Popup_TwoBtn popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_TwoBtn>(PopupManager.Type.Popup_TwoBtn, true, true);

        if (popup != null)
        {
            popup.Initialize(message, callbackLeft, callbackRight, title, leftButtonText, rightButtonText);
        }

        return popup;
    }

    void Awake()
    {
        _leftButton.onClick.AddListener(OnClickLeftButton);
        _rightButton.onClick.AddListener(OnClickRightButton);
    }

    public void Initialize(string message, Action callbackLeft = null, Action callbackRight = null, string title = null, string leftButtonText = null, string rightButtonText = null)
    {
        _message.text = Utility.ToUguiFormat(message);
        _callbackLeft = callbackLeft;
        _callbackRight = callbackRight;

        _buttonClicked = false;

        if (Utility.IsNullOrEmpty(title))
        {
            title = LocalizerUtility.Localized(DEFAULT_TITLE);
        }
        _title.text = title;

        if (Utility.IsNullOrEmpty(leftButtonText))
        {
            leftButtonText = LocalizerUtility.Localized(DEFAULT_LEFT_BUTTON_TEXT);
        }
        _leftButtonText.text = leftButtonText;

        if (Utility.IsNullOrEmpty(rightButtonText))
        {
            rightButtonText = LocalizerUtility.Localized(DEFAULT_RIGHT_BUTTON_TEXT);
        }
        _rightButtonText.text = rightButtonText;
    }

    // Button Events
    public virtual void OnClickLeftButton()
    {
        // Overrides replace the guard and the Close call as well. A null callback still closes the
        // popup.
        if (!_buttonClicked && _callbackLeft != null)
        {
            _buttonClicked = true;
            _callbackLeft();
        }

        Close();
    }

    public virtual void OnClickRightButton()
    {
        // Runs the same guard as the left button, using the same flag.
        if (!_buttonClicked && _callbackRight != null)
        {
            _buttonClicked = true;
            _callbackRight();
        }

        Close();
    }
}

/*
 * Shows a notice with a message and two button labels, using localized defaults for any null or
 * empty text. When the origin server has a name, it is added to the message in parentheses. The
 * close button runs the supplied callback only on its first click, and the handler itself does not
 * call Close.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_Cafe : PopupBase
{
    private const string DEFAULT_MESSAGE_TEXT = "FailedConnectByInspection";
    private const string GO_TO_CAFE = "GoOfficialCafe";
    private const string EXIT_GAME = "GameExit";

    [SerializeField] private Text _message;
    [SerializeField] private Text _goToCafe;
    [SerializeField] private Text _closeTxt;

    private bool _buttonClicked;
    private System.Action _closeCallback;
    private int _noticeId = -1;

    public static Popup_Cafe Show(string message = null, string goToCafe = null, string closeTxt = null, System.Action closeCallback = null, int noticeId = -1)
    {
        Popup_Cafe popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_Cafe>(PopupManager.Type.Popup_Cafe, true);
        if (popup != null)
        {
            popup.Initialize(message, goToCafe, closeTxt, closeCallback, noticeId);
        }
        return popup;
    }

    public void Initialize(string message = null, string goToCafe = null, string closeTxt = null, System.Action closeCallback = null, int noticeID = -1)
    {
        if (Utility.IsNullOrEmpty(message))
        {
            message = LocalizerUtility.Localized(DEFAULT_MESSAGE_TEXT);
        }

        ServerManager.Server origin = LoginManager.Get().GetOriginServer();
        if (origin != null && !Utility.IsNullOrEmpty(origin.name))
        {
            // For example message "Down" with server name "S1" becomes "Down (S1)".
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(message);
            sb.Append(" (");
            sb.Append(origin.name);
            sb.Append(")");

            message = sb.ToString();
        }

        if (Utility.IsNullOrEmpty(goToCafe))
        {
            goToCafe = LocalizerUtility.Localized(GO_TO_CAFE);
        }

        if (Utility.IsNullOrEmpty(closeTxt))
        {
            closeTxt = LocalizerUtility.Localized(EXIT_GAME);
        }

        _message.text = message.ToUguiFormat();
        _goToCafe.text = goToCafe.ToUguiFormat();
        _closeTxt.text = closeTxt.ToUguiFormat();
        _noticeId = noticeID;
        // Reset here, so after each Initialize one more click can run the callback.
        _buttonClicked = false;

        _closeCallback = closeCallback;
    }

    public void OnClickCloseButton()
    {
        // Later clicks do nothing, so the callback runs at most once.
        if (!_buttonClicked)
        {
            _buttonClicked = true;
            if (_closeCallback != null)
            {
                _closeCallback();
            }
        }
    }
}

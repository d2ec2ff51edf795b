/*
 * Shows a timed booth notice about a player in one of three types: a ready countdown, a clear, or
 * a fail. Show opens the given type's prefab without blocking NGUI input, and Initialize picks the
 * localized text by that type. Update closes the popup when the room's mode no longer matches the
 * mode it was opened for, or once the timer falls below zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_BoothNotice : PopupBase
{
    [SerializeField] private Text _text;
    [SerializeField] private Text _countText;

    private int _mode;
    private float _timer;


    /// <summary>
    /// For any type other than the three booth notice types, the text is left as the prefab has it.
    /// </summary>
    public static Popup_BoothNotice Show(PopupManager.Type type, int mode, string playerName, int time)
    {
        Popup_BoothNotice popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_BoothNotice>(type, false, false);
        if (popup != null)
        {
            popup.Initialize(playerName, mode, time);
        }
        return popup;
    }

    public void Initialize(string playerName, int mode, int time)
    {
        _mode = mode;
        if (type == PopupManager.Type.Popup_BoothNoticeCount)
        {
            _text.text = string.Format(LocalizerUtility.Localized("BoothNotice_Ready"), playerName);
        }
        else if (type == PopupManager.Type.Popup_BoothNoticeClear)
        {
            _text.text = string.Format(LocalizerUtility.Localized("BoothNotice_Clear"), playerName);
        }
        else if (type == PopupManager.Type.Popup_BoothNoticeFail)
        {
            _text.text = string.Format(LocalizerUtility.Localized("BoothNotice_Fail"), playerName);
        }
        Refresh(time);
    }

    /// <summary>
    /// Restarts the timer. Only the ready countdown shows the number, and only at 3 or less: 5
    /// hides it, while 2 shows "2".
    /// </summary>
    public void Refresh(int time)
    {
        _timer = time;
        if (type == PopupManager.Type.Popup_BoothNoticeCount)
        {
            if (time > 3)
            {
                Utility.SetActive(_countText, false);
            }
            else
            {
                Utility.SetActive(_countText, true);
                _countText.text = time.ToString();
            }
        }
    }

    public void Update()
    {
        //if the room mode changed, close the notice popup
        if (_mode != Scene_Game.Get().room.mode)
        {
            Close();
            return;
        }

        // A negative timer stops the countdown; for example, a time of 0 closes the popup on the
        // first frame, as 0 minus the frame time drops below zero.
        if (_timer >= 0)
        {
            _timer -= Time.deltaTime;
            if (_timer < 0)
            {
                Close();
            }
        }
    }
}

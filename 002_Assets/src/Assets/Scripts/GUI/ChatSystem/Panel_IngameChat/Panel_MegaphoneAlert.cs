/*
 * Popup that warns before a megaphone message is sent, showing the price from GameData. On
 * confirmation it sends the pending chat through ChattingManager. If the checkbox is ticked, it
 * also records the current UTC tick count in PlayerPrefs under "MEGAPHONE_ALERT_COOLTIME".
 */
using System;
using UnityEngine;

public class Panel_MegaphoneAlert : PopupPanel {
    [SerializeField] private UILabel  _label;
    [SerializeField] private UISprite  _toggledImage;
    bool _toggled;

    /// <summary>
    /// The checkbox is reset to unticked on every open.
    /// </summary>
    public void Show() {
        _label.text = string.Format(LocalizerUtility.Localized("Chatting_Megaphone_Alert_New"), GameData.Get().megaPhonePrice);
        _toggled = false;
        _toggledImage.spriteName = "btn_check_b_n";
        Utility.SetActive(this, true);
    }

    public void OnClickUse() {
        if (_toggled) {
            PlayerPrefs.SetString("MEGAPHONE_ALERT_COOLTIME", DateTime.UtcNow.Ticks.ToString());
        }

        ChattingManager.Get().SendChatAndClear();
        Utility.SetActive(this, false);
    }

    public void OnClickCancel() {
        Utility.SetActive(this, false);
    }

    public void OnClickToggle() {
        _toggled = !_toggled;
        _toggledImage.spriteName = _toggled ? "btn_check_b_p" : "btn_check_b_n";
    }

    /// <summary>
    /// Returns false when closed so the back press is left to others. When open, it closes the
    /// popup and consumes the press.
    /// </summary>
    public override bool OnBack()
    {
        if (isOpen == false)
        {
            return false;
        }
        
        OnClickCancel();
        return true;
    }
}

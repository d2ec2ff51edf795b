/*
 * Popup for submitting a text description for a drawing event. Awake loads an image chosen by the
 * nation short name. Submit checks the text, sends it to the server, clears the field, reports
 * success and hides the popup. Back navigation closes the popup only while it is open.
 */
using System;
using sylefen;
using UnityEngine;
using UnityEngine.UI;

public class Panel_SubmitDrawing : PopupBase
{
    [SerializeField] private Image _descImage;
    [SerializeField] private InputField _desc;

    private void Awake()
    {
        // The image path includes the nation short name, so each nation reads its own folder under
        // Global.
        _descImage.sprite = Utility.LoadResource<Sprite>(
            String.Format("Global/{0}/ETC/Xmas_Popup_Img.png",
                Global.GlobalManager.Get().NationShortName()), true);
    }
    
    public void OnClickSeeDetail()
    {
        Application.OpenURL(LocalizerUtility.Localized("DrawingEventURL"));
    }

    public void OnClickSubmit()
    {
        // Empty text and text over 200 characters both show a message and return. The popup stays
        // open and the typed text is kept.
        if (Utility.IsNullOrEmpty(_desc.text))
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized("DrawingSubmitDescEmpty"), null, null, null);
            return;
        }

        if (_desc.text.Length > 200)
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized("DrawingSubmitDescTooLong"), null, null, null);
            return;
        }
        
        // Success is shown right after sending, without waiting for any reply from the server.
        ClientManager.SendPacket(
            Packet.Type.DRAWING_MODE_REQUEST, 
            new DrawingModeRequest(){ type = (int)Constants.Drawing.SUBMIT_DRAWING, value =  _desc.text });

        _desc.text = string.Empty;

        Popup_OneBtn.Show(LocalizerUtility.Localized("SucceedSubmitDrawing"), null, null, null);
        
        Utility.SetActive(this, false);
    }

    public void OnClickClose()
    {
        Utility.SetActive(this, false);
    }
    
    public override bool OnBack()
    {
        // Returns false when the popup is closed, so the back press is not treated as handled
        // here.
        if (!isOpen)
        {
            return false;
        }

        OnClickClose();

        return true;
    }
}

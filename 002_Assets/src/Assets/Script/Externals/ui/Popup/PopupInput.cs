/*
 * Opens the Popup_BoothInput prefab through PopupManager with the open effect and NGUI input
 * blocked, then passes the texts and callbacks to the inherited Popup_Input initializer.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_BoothInput : Popup_Input
{
    public static Popup_BoothInput Show(string message, System.Action<string> callbackLeft = null, System.Action callbackRight = null, string title = null, string leftButtonText = null, string rightButtonText = null)
    {
        Popup_BoothInput popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_BoothInput>(PopupManager.Type.Popup_BoothInput, true, true);
        if (popup != null)
        {
            popup.Initialize(message, callbackLeft, callbackRight, title, leftButtonText, rightButtonText);
        }
        return popup;
    }
}

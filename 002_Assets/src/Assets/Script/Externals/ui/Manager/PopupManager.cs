/*
 * Keeps a stack of open popups and is the one place that opens, closes and finds them.
 * OpenFromPrefab loads a popup from Resources by its enum name and parents it under the current
 * scene's canvas. It then registers the popup through PostOpenProcess, which can switch off input
 * on the NGUI UICamera; Close switches that input back on once the last input-blocking popup goes.
 * The list's last entry is the topmost popup, and destroyed entries are purged lazily by
 * ClearNullPopups before most operations. The alert helpers pick either UGUI popups or
 * GameManager's own alerts, depending on whether the current scene is a UGUI alert scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupManager : Singleton<PopupManager>
{
    /// <summary>
    /// Each name here doubles as a prefab file name, because OpenFromPrefab builds the Resources
    /// load path from the enum value's text.
    /// </summary>
    public enum Type
    {
        NOT_PREFAB,
        Popup_Loading,
        Popup_OneBtn,
        Popup_TwoBtn,
        Popup_ThreeBtn,
        Popup_Input,
        Popup_Input_OneBtn,
        Popup_Image_OneBtn,
        Popup_Mineral,
        Popup_Gas,
        Popup_ChooseUser,
        Popup_OfferWall,
        Popup_SelectPet,
        Popup_Ladder,
        Popup_Cafe,
        Popup_GameResult,
        Popup_Report,
        Popup_AddFriend,
        Popup_ShopAction,
        Popup_ShopCloset,
        Popup_AwesomePack,
        Popup_AwesomeBox,
        Popup_NameTag,
        Popup_ColorBalloon,
        Popup_ColorBalloon_Pet,
        Popup_Cube,
        Popup_PrefabTest,
        Popup_NonPrefabTest,
        Popup_EventAwesomePack,
        Popup_GettableSkinList,
        Popup_BoothLobby,
        Popup_BoothRoomCreate,
        Popup_BoothNoticeCount,
        Popup_BoothNoticeClear,
        Popup_BoothNoticeFail,
        Popup_BoothStamp,
        Popup_BoothInput,
        Popup_Prob,
    }

    private const string FOLDER_PREFIX = "Popups/{0}";
    /// <summary>
    /// Ordered oldest to newest; the last element is the topmost popup that Close() and Peak() act
    /// on.
    /// </summary>
    private List<PopupBase> _popups = new List<PopupBase>();

    public bool isEmpty
    {
        get { return _popups.Count == 0; }
    }

    public T OpenFromPrefab<T>(PopupManager.Type type, bool openEffect = true, bool disableNGUI = true, bool closable = true) where T : PopupBase
    {
        // Falls back to searching the loaded scenes when GameManager has no current scene or its
        // GameObject has been destroyed.
        Scene_Base currentScene = GameManager.Get().currentScene;
        if (currentScene == null || currentScene.gameObject == null)
        {
            currentScene = FindObjectOfType<Scene_Base>();
        }
        if (currentScene == null || currentScene.gameObject == null)
        {
            Utility.LogWarning("There is no scene!");
            return null;
        }
        if (currentScene.canvas == null)
        {
            Utility.LogWarning("There is no canvas in the scene!");
            return null;
        }
        // For example Type.Popup_Cafe gives the path "Popups/Popup_Cafe".
        string prefabPath = string.Format(FOLDER_PREFIX, type);
        T popupPrefab = Resources.Load(prefabPath, typeof(T)) as T;
        if (popupPrefab == null)
        {
            Utility.LogWarning("Prefab is null!");
            return null;
        }
        T popupObject = (T)Instantiate(popupPrefab);
        if (popupObject == null)
        {
            Utility.LogWarning("Can't instantiate popup");
            return null;
        }
        popupObject.SetActive(true);
        popupObject.transform.SetParent(currentScene.canvas.transform);
        popupObject.transform.localPosition = Vector3.zero;
        popupObject.transform.localScale = Vector3.one;

        // A zero anchored position and zero offsets make the popup's rect fill its anchors on the
        // canvas.
        RectTransform rectTransform = popupObject.GetComponent<RectTransform>();
        if (rectTransform != null)
        {
            rectTransform.anchoredPosition = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
            rectTransform.offsetMin = Vector2.zero;
        }

        popupObject.SetType(type);
        // Marks the instance so Close destroys it instead of only deactivating it.
        popupObject.SetPrefabPopup(true);
        popupObject.SetClosable(closable);
        PostOpenProcess(popupObject, openEffect, disableNGUI);
        return popupObject;
    }

    /// <summary>
    /// Registers a shown popup as the new top of the stack; OpenFromPrefab calls it last, and it is
    /// public so popups not made from a prefab can be registered too. With disableNGUI set, mouse
    /// and touch on the first UICamera found are turned off, and the popup stores the flag so Close
    /// can turn them back on.
    /// </summary>
    public void PostOpenProcess(PopupBase popup, bool effect, bool disableNGUI = true)
    {
        if (disableNGUI)
        {
            UICamera uiCamera = FindObjectOfType<UICamera>();
            if (uiCamera != null)
            {
                uiCamera.useMouse = false;
                uiCamera.useTouch = false;
            }
        }

        popup.SetDisableNGUI(disableNGUI);

        // Purging first keeps destroyed popups from staying below the new one.
        ClearNullPopups();
        _popups.Add(popup);
        popup.SetOpen(true);
        if (effect)
        {
            popup.OpenEffect();
        }
        popup.OnPopupOpen();
    }

    public bool Close()
    {
        ClearNullPopups();
        if (_popups.Count <= 0)
        {
            return false;
        }

        // clear is false because the list was purged just above.
        return Close(_popups[_popups.Count - 1], false);
    }

    public bool Close(PopupManager.Type type)
    {
        ClearNullPopups();

        // Walks from the top down. The callback closes the first match and returns false, and
        // returns true for every other popup. The negated result of ReverseIterator is what
        // reports whether anything was closed.
        bool notFound = Utility.ReverseIterator(_popups, p =>
        {
            if (p.type == type)
            {
                Close(p, true);
                return false;
            }
            return true;
        });

        return !notFound;
    }

    /// <summary>
    /// Returns false for null or for a popup not on the stack, so closing the same popup a second
    /// time does nothing.
    /// </summary>
    public bool Close(PopupBase popupToRemove, bool clear = true)
    {
        if (popupToRemove == null)
        {
            return false;
        }

        if (clear)
        {
            ClearNullPopups();
        }

        if (!_popups.Contains(popupToRemove))
        {
            return false;
        }

        popupToRemove.OnPopupClose();

        // The count includes popupToRemove itself, so a value of 1 means no other popup still
        // needs NGUI input blocked. With two such popups open, closing one leaves input off.
        int disabledPopupCount = 0;
        for (int i = 0; i < _popups.Count; i++)
        {
            PopupBase popup = _popups[i];
            if (popup.disableNGUI)
            {
                disabledPopupCount++;
            }
        }

        if (popupToRemove.disableNGUI && disabledPopupCount == 1)
        {
            UICamera uiCamera = FindObjectOfType<UICamera>();
            if (uiCamera != null)
            {
                uiCamera.skipOnce = true;
                uiCamera.useMouse = true;
                uiCamera.useTouch = true;
            }
        }

        popupToRemove.SetOpen(false);

        _popups.Remove(popupToRemove);
        // Prefab instances are destroyed; popups registered from the scene are only deactivated.
        if (popupToRemove.isPrefabPopup)
        {
            Destroy(popupToRemove.gameObject);
        }
        else
        {
            Utility.SetActive(popupToRemove, false);
        }

        return true;
    }

    /// <summary>
    /// Drops entries that are null or whose GameObject was destroyed, which Unity reports as equal
    /// to null.
    /// </summary>
    public void ClearNullPopups()
    {
        Utility.ReverseIterator(_popups, p =>
        {
            if (p == null || p.gameObject == null)
            {
                _popups.Remove(p);
            }
            return true;
        });
    }

    /// <summary>
    /// Sets the type whose enum name exactly equals the GameObject's name; if no name matches, the
    /// type is left unchanged.
    /// </summary>
    public void SetPopupTypeAutomatically(PopupBase popup)
    {
        string popupObjectName = popup.name;
        foreach (var type in Enum.GetValues(typeof(PopupManager.Type)))
        {
            if (type.ToString().Equals(popupObjectName))
            {
                popup.SetType((PopupManager.Type)type);
                break;
            }
        }
    }

    /// <summary>
    /// Unlike Close and Peak, this does not purge destroyed entries first, and it searches from the
    /// bottom of the stack.
    /// </summary>
    public bool Contains(Type type)
    {
        for (int i = 0; i < _popups.Count; i++)
        {
            PopupBase popup = _popups[i];
            if (popup.type == type)
            {
                return true;
            }
        }
        return false;
    }

    public PopupBase Peak()
    {
        ClearNullPopups();
        if (isEmpty)
        {
            return null;
        }

        return _popups[_popups.Count - 1];
    }

    /// <summary>
    /// Returns the oldest open popup of that type, or null when none is open or that popup is not a
    /// T.
    /// </summary>
    public T TryGetPopup<T>(PopupManager.Type type) where T : PopupBase
    {
        for (int i = 0; i < _popups.Count; i++)
        {
            PopupBase popup = _popups[i];
            if (popup.type == type)
            {
                return popup as T;
            }
        }
        return null;
    }

    public bool CloseLoading()
    {
        return Close(Type.Popup_Loading);
    }

    /// <summary>
    /// Closing the UGUI loading popup comes first; GameManager's loading alert is hidden only when
    /// no such popup was open.
    /// </summary>
    public void HideLoadingAlert()
    {
        if (!CloseLoading())
        {
            GameManager.Get().HideLoadingAlert();
        }
    }

    /// <summary>
    /// A null message defaults to the localized "Loading" text.
    /// </summary>
    public void ShowLoadingAlert(string message = null)
    {
        message = message ?? LocalizerUtility.Localized("Loading");

        if (Constants.Scene.IsUGUIAlertScene(GameManager.Get().currentScene))
        {
            Popup_Loading.Show(message);
        }
        else
        {
            GameManager.Get().ShowLoadingAlert(message);
        }
    }

    /// <summary>
    /// In UGUI alert scenes the callback is adapted to the Panel_Alert signature with a null alert
    /// and button 1. Null is returned there because no Panel_Alert exists. Elsewhere GameManager's
    /// OKAY alert is returned.
    /// </summary>
    public Panel_Alert ShowOneBtnAlert(string message, Panel_Alert.Callback callback = null)
    {
        if (Constants.Scene.IsUGUIAlertScene(GameManager.Get().currentScene))
        {
            Popup_OneBtn.Show(
                message,
                () =>
                {
                    if (callback != null)
                    {
                        callback(null, 1);
                    }
                });
        }
        else
        {
            return GameManager.Get().showAlert(message, Panel_Alert.ButtonType.OKAY, callback);
        }
        return null;
    }

    public Panel_Alert ShowTwoBtnAlert(string message, Panel_Alert.Callback callback = null)
    {
        if (Constants.Scene.IsUGUIAlertScene(GameManager.Get().currentScene))
        {
            // Only one action is passed to the UGUI popup, and it always reports button 1.
            Popup_TwoBtn.Show(
                message,
                () =>
                {
                    if (callback != null)
                    {
                        callback(null, 1);
                    }
                });
        }
        else
        {
            return GameManager.Get().showAlert(message, Panel_Alert.ButtonType.YES_NO, callback);
        }
        return null;
    }

    /// <summary>
    /// name is used only on the GameManager path; in UGUI scenes the left action reports button 1
    /// and the right action reports button 0.
    /// </summary>
    public Panel_Alert ShowTwoBtnCustomAlert(string name, string message, string yesButtonText, string noButtonText, Panel_Alert.Callback callbackLeft = null, Panel_Alert.Callback callbackRight = null)
    {
        if (Constants.Scene.IsUGUIAlertScene(GameManager.Get().currentScene))
        {
            Popup_TwoBtn.Show(
                message,
                () =>
                {
                    if (callbackLeft != null)
                    {
                        callbackLeft(null, 1);
                    }
                },
                () =>
                {
                    if (callbackRight != null)
                    {
                        callbackRight(null, 0);
                    }
                },
                null,
                yesButtonText,
                noButtonText);
        }
        else
        {
            // GameManager's alert takes one callback, so when callbackRight is given the two are
            // merged: button 1 goes to callbackLeft and any other value goes to callbackRight.
            // Without callbackRight, callbackLeft receives every button.
            Panel_Alert.Callback callback = callbackLeft;
            if (callbackRight != null)
            {
                callback = (alert, button) =>
                {
                    if (button == 1)
                    {
                        if (callbackLeft != null)
                        {
                            callbackLeft(alert, button);
                        }
                    }
                    else
                    {
                        callbackRight(alert, button);
                    }
                };
            }
            return GameManager.Get().showCustomAlert(name, message, callback, Panel_Alert.ButtonType.YES_NO, yesButtonText, noButtonText, false);
        }
        return null;
    }
}

/*
 * Base class for uGUI popups. PopupManager records a popup's type, prefab flag, NGUI flag,
 * closability and open state through the Set methods. Open activates a scene-placed popup,
 * resolves its type and then hands it to PopupManager.PostOpenProcess. Close always goes through
 * the manager. Subclasses override OpenEffect, OnPopupOpen, OnPopupClose and OnBack to change
 * behaviour.
 */
using System;
using UnityEngine;
using DG.Tweening;

// uGUI 팝업의 기본 클래스. PopupManager 가 열고 닫는다.
public class PopupBase : MonoBehaviour
{
    /// <summary>
    /// Protected so that subclasses can use it as the localization key when a caller passes no
    /// title.
    /// </summary>
    protected const string DEFAULT_TITLE = "Notice";

    /// <summary>
    /// The open effect snaps the popup to 0.8 scale, then uses DOTween to scale it back to 1 over
    /// 0.2 seconds.
    /// </summary>
    private const float OPEN_EFFECT_SCALE = 0.8f;
    private const float OPEN_EFFECT_TIME = 0.2f;

    private PopupManager.Type _type = PopupManager.Type.NOT_PREFAB;
    private bool _isPrefabPopup = false;
    private bool _disableNGUI = false;
    private bool _isOpen = false;
    private bool _closable = true;

    /// <summary>
    /// Calls GetComponent on every access. Nothing is cached.
    /// </summary>
    public RectTransform rectTransform
    {
        get { return GetComponent<RectTransform>(); }
    }

    public PopupManager.Type type
    {
        get { return _type; }
    }

    public bool isPrefabPopup
    {
        get { return _isPrefabPopup; }
    }

    public bool disableNGUI
    {
        get { return _disableNGUI; }
    }

    public bool isOpen
    {
        get { return _isOpen; }
    }

    public void SetType(PopupManager.Type type)
    {
        _type = type;
    }

    public void SetPrefabPopup(bool isPrefabPopup)
    {
        _isPrefabPopup = isPrefabPopup;
    }

    public void SetDisableNGUI(bool disableNGUI)
    {
        _disableNGUI = disableNGUI;
    }

    public void SetClosable(bool closable)
    {
        _closable = closable;
    }

    public void SetOpen(bool isOpen)
    {
        _isOpen = isOpen;
    }

    // 씬에 놓인(프리팹이 아닌) 팝업을 연다.
    public void Open(bool openEffect = true, bool disableNGUI = true)
    {
        // Only the open flag guards against a second open. It changes solely through SetOpen.
        if (_isOpen)
        {
            return;
        }

        Utility.SetActive(this, true);
        if (_type == PopupManager.Type.NOT_PREFAB)
        {
            Singleton<PopupManager>.Get().SetPopupTypeAutomatically(this);
        }
        // 오브젝트 이름이 팝업 종류와 다르면 클래스 이름으로 찾는다.
        PopupManager.Type typeOfClass;
        // The class-name fallback runs only if the manager left the type as NOT_PREFAB. A class
        // named Popup_TwoBtn, for example, parses to Type.Popup_TwoBtn. The match is
        // case-sensitive.
        if (_type == PopupManager.Type.NOT_PREFAB && Enum.TryParse(GetType().Name, out typeOfClass))
        {
            SetType(typeOfClass);
        }
        Singleton<PopupManager>.Get().PostOpenProcess(this, openEffect, disableNGUI);
    }

    public void Close()
    {
        Singleton<PopupManager>.Get().Close(this);
    }

    public virtual void OpenEffect()
    {
        // The scale is set first so the tween always starts from 0.8, even if a previous tween was
        // cut short.
        transform.localScale = Vector3.one * OPEN_EFFECT_SCALE;
        transform.DOScale(1f, OPEN_EFFECT_TIME);
    }

    public virtual void OnPopupOpen()
    {
    }

    public virtual void OnPopupClose()
    {
    }

    // true 를 돌려주면 뒤로가기를 팝업이 처리한 것이다. 닫을 수 없는 팝업은 뒤로가기로 닫히지 않는다.
    public virtual bool OnBack()
    {
        return !_closable;
    }
}

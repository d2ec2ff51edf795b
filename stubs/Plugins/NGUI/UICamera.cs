// Stands in for NGUI's UICamera (NGUI by Tasharen Entertainment): not NGUI's code.
// NGUI's event camera. There is no renderer and no raycast: a click is the stand-in's own call
// UICamera.Click(go), which does what NGUI does when a touch presses and releases on go.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // The enabled event cameras.
    private static readonly List<UICamera> _cameras = new List<UICamera>();

    // The camera of the latest event.
    public static Camera currentCamera;

    // The object under the mouse (none: there is no mouse).
    public static GameObject hoveredObject;

    private static GameObject _selectedObject;

    public bool useMouse = true;
    public bool useTouch = true;

    // Set to drop the next event of this frame (the touch that closed a popup).
    public bool skipOnce;

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    // The object that got the latest press; selecting an object selects its inputs.
    public static GameObject selectedObject
    {
        get { return _selectedObject; }
        set
        {
            if (_selectedObject == value)
            {
                return;
            }
            SetInputsSelected(_selectedObject, false);
            _selectedObject = value;
            SetInputsSelected(_selectedObject, true);
        }
    }

    private static void SetInputsSelected(GameObject go, bool selected)
    {
        if (go == null)
        {
            return;
        }
        foreach (UIInput input in go.GetComponents<UIInput>())
        {
            input.Select(selected);
        }
    }

    protected virtual void OnEnable()
    {
        if (!_cameras.Contains(this))
        {
            _cameras.Add(this);
        }
    }

    protected virtual void OnDisable()
    {
        _cameras.Remove(this);
    }

    protected virtual void Update()
    {
        skipOnce = false;
    }

    // Clicks go as a touch would: it is selected, gets OnPress(true), OnPress(false) and OnClick,
    // and its enabled buttons and event triggers run their delegates. Nothing happens when go is
    // inactive, when a button on it is disabled, or when every event camera ignores input.
    // Returns whether the click went through.
    public static bool Click(GameObject go)
    {
        if (go == null || !go.activeInHierarchy)
        {
            return false;
        }
        if (_cameras.Count > 0)
        {
            bool listening = false;
            foreach (UICamera cam in _cameras)
            {
                if (cam.skipOnce)
                {
                    cam.skipOnce = false;
                    return false;
                }
                listening |= cam.useMouse || cam.useTouch;
            }
            if (!listening)
            {
                return false;
            }
            currentCamera = _cameras[0].cachedCamera;
        }
        UIButton[] buttons = go.GetComponents<UIButton>();
        foreach (UIButton b in buttons)
        {
            if (!b.isEnabled)
            {
                return false;
            }
        }
        foreach (UIImageButton b in go.GetComponents<UIImageButton>())
        {
            if (!b.isEnabled)
            {
                return false;
            }
        }
        UIEventTrigger[] triggers = go.GetComponents<UIEventTrigger>();

        selectedObject = go;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        foreach (UIEventTrigger t in triggers)
        {
            t.Release();
        }
        foreach (UIButton b in buttons)
        {
            b.Click();
        }
        foreach (UIEventTrigger t in triggers)
        {
            t.Click();
        }
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        return true;
    }
}

// Stands in for NGUI's UIInput (NGUI by Tasharen Entertainment): not NGUI's code.
// A text input: keeps its value and shows it (or the default text) on its label; runs its change
// delegates when the value changes, its submit delegates on Submit(), and its select and deselect
// delegates when it gets or loses the selection (UICamera.selectedObject).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    // The input whose delegates are running.
    public static UIInput current;

    public UILabel label;

    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSelect = new List<EventDelegate>();
    public List<EventDelegate> onDeselect = new List<EventDelegate>();

    private bool _doInit = true;
    private string _value = "";
    private string _defaultText = "";
    private bool _selected;

    // As in NGUI, the label's text at first use is the default text.
    private void Init()
    {
        if (!_doInit)
        {
            return;
        }
        _doInit = false;
        if (label != null)
        {
            _defaultText = label.text;
        }
    }

    public string value
    {
        get
        {
            Init();
            return _value;
        }
        set
        {
            Init();
            string v = value ?? "";
            if (_value == v)
            {
                return;
            }
            _value = v;
            UpdateLabel();
            Run(onChange);
        }
    }

    public string text
    {
        get { return value; }
        set { this.value = value; }
    }

    public string defaultText
    {
        get
        {
            Init();
            return _defaultText;
        }
        set
        {
            Init();
            _defaultText = value ?? "";
            UpdateLabel();
        }
    }

    // Selecting an input makes its object UICamera.selectedObject.
    public bool isSelected
    {
        get { return _selected; }
        set
        {
            if (value)
            {
                UICamera.selectedObject = gameObject;
            }
            else if (UICamera.selectedObject == gameObject)
            {
                UICamera.selectedObject = null;
            }
        }
    }

    // Called by UICamera when the selection comes to or leaves this input's object.
    internal void Select(bool selected)
    {
        if (_selected == selected)
        {
            return;
        }
        _selected = selected;
        Run(selected ? onSelect : onDeselect);
    }

    public void Submit()
    {
        Run(onSubmit);
    }

    private void UpdateLabel()
    {
        if (label != null)
        {
            label.text = _value.Length == 0 ? _defaultText : _value;
        }
    }

    private void Run(List<EventDelegate> list)
    {
        UIInput before = current;
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = before;
        }
    }
}

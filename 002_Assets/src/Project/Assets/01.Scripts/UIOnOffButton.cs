using UnityEngine;

// 켜짐/꺼짐 두 상태의 버튼: 상태에 맞는 쪽(on 또는 off)만 보여준다. 눌리면(OnClick) 상태가 뒤집힌다.
public class UIOnOffButton : MonoBehaviour
{
    public GameObject on;
    public GameObject off;

    private bool _value;

    public bool Value
    {
        get { return _value; }
        set { SetValue(value); }
    }

    public void SetValue(bool value)
    {
        _value = value;
        if (on != null)
            on.SetActive(value);
        if (off != null)
            off.SetActive(!value);
    }

    void OnClick()
    {
        SetValue(!_value);
    }
}

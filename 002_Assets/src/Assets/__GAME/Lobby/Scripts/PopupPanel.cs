using UnityEngine;

// NGUI 로 만든 팝업 패널의 기본 클래스. 켜져 있는 동안 GameManager 의 팝업 목록에 들어가
// 뒤로가기(GameManager.hidePopup)가 맨 위 패널의 OnBack 을 부른다.
public class PopupPanel : MonoBehaviour
{
    public bool isOpen
    {
        get { return gameObject.activeInHierarchy; }
    }

    public virtual void OnEnable()
    {
        GameManager.Get().addPopup(this);
    }

    public virtual void OnDisable()
    {
        GameManager.Get().removePopup(this);
    }

    // true 를 돌려주면 뒤로가기를 패널이 처리한 것이다.
    public virtual bool OnBack()
    {
        return false;
    }
}

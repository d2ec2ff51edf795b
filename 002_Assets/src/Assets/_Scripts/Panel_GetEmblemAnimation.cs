using UnityEngine;

// 엠블렘을 얻었을 때 나오는 창. 닫으면 줄 서 있는 다음 엠블렘을 보여준다.
public class Panel_GetEmblemAnimation : MonoBehaviour
{
	public UILabel emblemName;
	public UISprite emblemSprite;
	public UIButton closeButton;

	void Awake()
	{
		EventDelegate.Add(closeButton.onClick, OnClickClose);
	}

	public void OnClickClose()
	{
		Destroy(gameObject);
		GameManager.Get().ShowGetEmblemAnimation(false);
	}
}

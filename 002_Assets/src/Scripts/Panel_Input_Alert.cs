using UnityEngine;

// 글자를 입력 받는 알림창. 확인을 누르면 callback(alert, 1) 에서 text 로 입력한 글자를 읽는다.
public class Panel_Input_Alert : Panel_Alert
{
	public UIInput input;

	public string text
	{
		get { return input.value; }
		set { input.value = value; }
	}

	private void Start()
	{
		EventDelegate.Add(input.onSubmit, onOK);
	}
}

using UnityEngine;

// 방 비밀번호를 묻는 알림창 (Scene_Lobby.ShowRoomPasswordInput 의 "Panel_PWInput_Alert" 프리팹).
// 프리팹의 입력칸은 "Input" 이라는 자식이다 (Scene_Lobby 가 그 이름으로 찾는다).
public class Panel_PWInput_Alert : Panel_Input_Alert
{
	private void OnEnable()
	{
		input.name = "Input";
	}
}

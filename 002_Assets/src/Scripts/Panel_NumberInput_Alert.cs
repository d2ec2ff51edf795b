// 숫자를 입력 받는 알림창 (Scene_Clan.OnClickDonate 의 기부 금액). Panel_Input_Alert 와 같이 text 로 읽는다.
public class Panel_NumberInput_Alert : Panel_Input_Alert
{
}

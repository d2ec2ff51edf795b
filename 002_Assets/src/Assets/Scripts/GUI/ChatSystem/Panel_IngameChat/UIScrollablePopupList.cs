// 항목이 많으면 펼친 목록을 스크롤하는 팝업 목록: 항목과 선택 값은 UIPopupList 그대로.
public class UIScrollablePopupList : UIPopupList
{
}

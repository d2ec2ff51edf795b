// 코드로 만드는 탭 하나의 내용: 보여줄 글자와, 선택되면 돌려줄 값(resource).
public class TabComponentData
{
    public string text;
    public object resource;

    public TabComponentData(string text, object resource)
    {
        this.text = text;
        this.resource = resource;
    }
}

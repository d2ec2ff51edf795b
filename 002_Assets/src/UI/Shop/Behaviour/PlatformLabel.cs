using UnityEngine;
using UnityEngine.UI;

// 현금 아이템의 가격 글자: 나라와 스토어(안드로이드면 0, 아니면 1)에 맞는 IAPPrice 를 보여준다.
public class PlatformLabel : Text
{
    private int _id;

    public int id
    {
        get { return _id; }
        set
        {
            _id = value;
            ResourceItem item = ResourceManager.Get().getItemByID(_id);
            if (item == null)
                return;
            bool isAndroid = Application.platform == RuntimePlatform.Android;
            text = item.IAPPrice[(int)Global.GlobalManager.Get().nation, isAndroid ? 0 : 1];
        }
    }
}

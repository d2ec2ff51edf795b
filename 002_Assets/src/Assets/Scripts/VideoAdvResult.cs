using UnityEngine;
using sylefen;

// 동영상 광고 보상 우편을 받았을 때 받은 것을 보여주는 창 (Scene_Lobby.videoAdvResult). 누르면 닫힌다.
public class VideoAdvResult : MonoBehaviour
{
    public UILabel itemLabel;

    public void Show(TPost post)
    {
        ResourceItem item = ResourceManager.Get().getItemByID(post.itemID);
        string itemName = item != null ? item.name : post.itemID.ToString();
        itemLabel.text = string.Format("{0} x{1}", itemName, post.itemCount);
        Utility.SetActive(this, true);
    }

    public void OnClick()
    {
        Utility.SetActive(this, false);
    }
}

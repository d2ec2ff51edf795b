using System;
using TapjoyUnity;

// 탭조이 동영상 광고. Initialize 에서 연결하고 광고를 청해 두며, ShowAd 는 광고가 준비됐으면 보여 주고
// 아니면 onFailed 를 부른다 (다음 광고를 다시 청한다).
public class TapjoyVideoAdManager
{
    private const string VIDEO_PLACEMENT = "VideoAd";

    private TJPlacement _placement;

    public void Initialize()
    {
        if (!Tapjoy.IsConnected)
        {
            Tapjoy.Connect();
        }
        Tapjoy.SetUserID(GameManager.Get().myPlayer.id.ToString());

        if (_placement == null)
        {
            _placement = TJPlacement.CreatePlacement(VIDEO_PLACEMENT);
        }
        _placement.RequestContent();
    }

    public void ShowAd(Action onSuccess, Action onFailed)
    {
        if (_placement == null)
        {
            Initialize();
        }

        if (_placement.IsContentReady())
        {
            _placement.ShowContent();
            _placement.RequestContent();
            if (onSuccess != null)
            {
                onSuccess();
            }
            return;
        }

        _placement.RequestContent();
        if (onFailed != null)
        {
            onFailed();
        }
    }
}

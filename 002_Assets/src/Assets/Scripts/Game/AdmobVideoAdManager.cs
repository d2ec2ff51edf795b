using System;
using GoogleMobileAds.Api;

// 애드몹 보상형 동영상 광고. Initialize 에서 광고를 청해 두고, ShowAd 는 광고가 준비됐으면 보여 주어
// 끝까지 보면 (보상) onSuccess, 아니면 onFailed 를 부른다. 광고를 닫으면 다음 광고를 청한다.
public class AdmobVideoAdManager
{
    // 게임의 애드몹 앱 ID 와 광고 단위 ID 는 소스에 없다.
    private const string APP_ID = "";
    private const string AD_UNIT_ID = "";

    private bool _initialized;
    private bool _rewarded;
    private Action _onSuccess;
    private Action _onFailed;

    public void Initialize()
    {
        if (_initialized)
        {
            return;
        }
        _initialized = true;

        MobileAds.Initialize(APP_ID);
        RewardBasedVideoAd.Instance.OnAdRewarded += (sender, reward) => _rewarded = true;
        RewardBasedVideoAd.Instance.OnAdClosed += (sender, args) => OnAdClosed();
        Load();
    }

    public void ShowAd(Action onSuccess, Action onFailed)
    {
        Initialize();

        if (!RewardBasedVideoAd.Instance.IsLoaded())
        {
            Load();
            if (onFailed != null)
            {
                onFailed();
            }
            return;
        }

        _rewarded = false;
        _onSuccess = onSuccess;
        _onFailed = onFailed;
        RewardBasedVideoAd.Instance.Show();
    }

    private void Load()
    {
        RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build(), AD_UNIT_ID);
    }

    private void OnAdClosed()
    {
        Action callback = _rewarded ? _onSuccess : _onFailed;
        _onSuccess = null;
        _onFailed = null;
        Load();
        if (callback != null)
        {
            callback();
        }
    }
}

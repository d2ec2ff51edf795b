using System;
using UnityEngine;

// 안드로이드 네이티브 기능 (광고 배너, 기기 ID, 원스토어 결제, 권한, 다른 앱, XignCode).
// 이 플랫폼에는 안드로이드가 없어 데스크톱에서 하는 대로 한다: 광고는 보이지 않고, 기기 ID 는
// SystemInfo.deviceUniqueIdentifier, 결제는 결제 플러그인(AndroidInAppPurchaseManager)에 맡긴다.
public static class AndroidManager
{
    public enum AndroidPermission
    {
        WRITE_EXTERNAL_STORAGE,
    }

    private static bool _purchaseListening;

    // 광고: 보여줄 광고가 없다.
    public static void ShowBannerAd(bool show)
    {
    }

    public static void ShowIOSLineAD(bool show)
    {
    }

    public static void ShowResultAD(bool show)
    {
    }

    // 기기 ID (안드로이드에서는 regenerate 면 다시 만든다. 여기서는 늘 SystemInfo 의 같은 ID)
    public static string GenerateDeviceUniqueIdentifier(bool regenerate = true)
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    // 광고 ID: 광고 서비스가 없어 비어 있다.
    public static string getAdvertisingID()
    {
        return string.Empty;
    }

    public static bool isPC()
    {
        return Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer;
    }

    // 다른 앱: 설치된 앱이 없다.
    public static bool isAppInstalled(string packageName)
    {
        return false;
    }

    public static void openApp(string packageName)
    {
    }

    // 권한: 데스크톱에는 안드로이드 권한이 없어 늘 허락되어 있다.
    public static bool IsPermitted(AndroidPermission permission)
    {
        return true;
    }

    public static bool ShouldShowExplanation(AndroidPermission permission)
    {
        return false;
    }

    public static void RequestPermission(AndroidPermission permission, Action onGranted, Action onDenied)
    {
        if (onGranted != null)
        {
            onGranted();
        }
    }

    // XignCode (안드로이드 보안 모듈): 이 플랫폼에는 없어 시드를 청하지도 검사하지도 않는다.
    public static void RequestXignCodeSeed()
    {
    }

    public static void RequestXignCodeCheck(string seed)
    {
    }

    // 결제: 결과는 PURCHASE_COMPLETED(영수증, 서명) 또는 PURCHASE_FAILED 이벤트로 온다.
    public static void requestPurchase(string productID)
    {
        if (!Constants.ONESTORE)
        {
            AndroidIAPManager.Get().Purchase(productID);
            return;
        }
        if (!_purchaseListening)
        {
            AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
            _purchaseListening = true;
        }
        AndroidInAppPurchaseManager.Client.AddProduct(productID);
        AndroidInAppPurchaseManager.Client.Purchase(productID);
    }

    private static void OnProductPurchased(BillingResult result)
    {
        if (result.IsSuccess)
        {
            GooglePurchaseTemplate purchase = result.Purchase;
            if (Constants.ONESTORE)
            {
                GameManager.Get().AddOnestoreCashPurchaseStack(purchase.SKU, purchase.OriginalJson, purchase.Signature);
            }
            GameManager.Get().dispatchEvent(new GameEvent(GameEventType.PURCHASE_COMPLETED, purchase.OriginalJson, purchase.Signature));
        }
        else
        {
            GameManager.Get().dispatchEvent(new GameEvent(GameEventType.PURCHASE_FAILED));
        }
    }

    // 서버 확인을 받지 못한 원스토어 결제(저장해 둔 것)를 다시 보낸다. 처리되면 Scene_Base 가 하나씩 지운다.
    public static void RestoreOnestorePurchase()
    {
        GameManager.Get().LoadOnestoreCashPurchaseStack();
        GameManager.OnestoreCashItem item = GameManager.Get().GetCurOnestoreRestoreItem();
        if (item != null)
        {
            GameManager.Get().dispatchEvent(new GameEvent(GameEventType.PURCHASE_COMPLETED, item.signedData, item.signature));
        }
    }
}

/*
 * Purchases go through the store. Each bought or restored product is handed to the game as a
 * PURCHASE_COMPLETED event carrying its receipt, and remembered in _purchasingProduct.
 * ProcessPurchase returns Pending, so the store keeps the transaction open until
 * OnPurchaseComplete calls ConfirmPendingPurchase. Only one product is remembered at a time: a new
 * Deliver replaces the previous one. Initialize is asynchronous, so purchases and restores only
 * work after OnInitialized has set _controller.
 */
using UnityEngine.Purchasing;

// 구글/애플 결제 (Unity IAP). 상품은 ResourceManager 의 가스 상품 (GetGoogleItemIds).
// 결제가 되면 PURCHASE_COMPLETED(영수증, 서명) 를 보내고, 서버가 확인하면 (OnPurchaseComplete) 상품을 소비한다.
// 서버가 거절하면 (OnPurchaseFailed) 소비하지 않고 남겨 둔다: Restore 가 다시 보낸다.
public class UnityIAPManager : IStoreListener
{
    private static readonly UnityIAPManager _singleton = new UnityIAPManager();

    public static UnityIAPManager Get()
    {
        return _singleton;
    }

    private IStoreController _controller;
    private bool _initializing;
    private Product _purchasingProduct;
    private string _purchasingProductId;

    public void Initialize()
    {
        // Initialization runs once: it is skipped when it has already finished or is still in
        // progress.
        if (_controller != null || _initializing)
        {
            return;
        }

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string id in ResourceManager.Get().GetGoogleItemIds())
        {
            // Every listed ID is registered as a consumable.
            builder.AddProduct(id, ProductType.Consumable);
        }
        _initializing = true;
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnProductPurchase(string productId)
    {
        // A purchase made before OnInitialized has arrived fails at once with PURCHASE_FAILED.
        Initialize();
        if (_controller == null)
        {
            GameManager.Get().dispatchEvent(new GameEvent(GameEventType.PURCHASE_FAILED));
            return;
        }
        _purchasingProductId = productId;
        _controller.InitiatePurchase(productId);
    }

    public string GetCurrentPurchasingProductId()
    {
        return _purchasingProductId;
    }

    // 서버가 결제를 확인했다: 상품을 소비한다.
    public void OnPurchaseComplete()
    {
        // With no remembered product this only clears the state.
        if (_controller != null && _purchasingProduct != null)
        {
            _controller.ConfirmPendingPurchase(_purchasingProduct);
        }
        _purchasingProduct = null;
        _purchasingProductId = null;
    }

    // 서버가 결제를 거절했다.
    public void OnPurchaseFailed()
    {
        // The product is not confirmed, so its transaction stays pending and Restore can send it
        // again.
        _purchasingProduct = null;
        _purchasingProductId = null;
    }

    // 소비하지 않은 (영수증이 남은) 상품을 서버에 다시 보낸다.
    public void Restore()
    {
        Initialize();
        if (_controller != null)
        {
            // Only the first product with a receipt is sent on each call. Any others wait for
            // later Restore calls.
            foreach (Product product in _controller.products.all)
            {
                if (product.hasReceipt)
                {
                    Deliver(product);
                    return;
                }
            }
        }
        GameManager.Get().showAlert(LocalizerUtility.L("PurchaseRestore_Nothing"), Panel_Alert.ButtonType.OKAY);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _initializing = false;
        _controller = controller;
    }

    // 서버가 확인할 때까지 소비하지 않는다 (Pending).
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Deliver(e.purchasedProduct);
        // Pending keeps the product unconsumed until the server has answered.
        return PurchaseProcessingResult.Pending;
    }

    private void Deliver(Product product)
    {
        // Replaces any product that is still waiting for the server.
        _purchasingProduct = product;
        _purchasingProductId = product.definition.id;
        GameManager.Get().dispatchEvent(new GameEvent(GameEventType.PURCHASE_COMPLETED, product.receipt, string.Empty));
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        // Clears only the ID. A product that was delivered earlier and is still waiting stays
        // remembered.
        _purchasingProductId = null;
        // A user cancel is reported as PURCHASE_CANCELLED, and every other reason as
        // PURCHASE_FAILED.
        GameEventType type = reason == PurchaseFailureReason.UserCancelled ? GameEventType.PURCHASE_CANCELLED : GameEventType.PURCHASE_FAILED;
        GameManager.Get().dispatchEvent(new GameEvent(type));
    }
}

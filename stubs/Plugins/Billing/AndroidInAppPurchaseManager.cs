// Stands in for the Android Native plug-in's Google Play billing: AndroidInAppPurchaseManager,
// BillingResult, GooglePurchaseTemplate and the inventory. There is no store here and billing
// answers unpaid: setup and product queries succeed, nothing is owned, every purchase fails.
// Only a test may set it otherwise, with AndroidInAppPurchaseManager.SetPaidForTest(true): then a
// purchase succeeds and its product is owned until consumed. Results come back at once.
using System;
using System.Collections.Generic;

public class AndroidInAppPurchaseManager
{
    public const int BILLING_RESPONSE_RESULT_OK = 0;
    public const int BILLING_RESPONSE_RESULT_ERROR = 6;

    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;
    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;

    public static readonly AndroidInAppPurchaseManager Client = new AndroidInAppPurchaseManager();

    private static bool _paid;

    public readonly AndroidInventory Inventory = new AndroidInventory();
    public readonly List<string> Products = new List<string>();

    // For tests only: nothing in the game or the example calls it.
    public static void SetPaidForTest(bool paid)
    {
        _paid = paid;
    }

    public void AddProduct(string SKU)
    {
        if (!Products.Contains(SKU))
        {
            Products.Add(SKU);
        }
    }

    public void Connect()
    {
        Raise(ActionBillingSetupFinished, new BillingResult(BILLING_RESPONSE_RESULT_OK, "Setup successful.", null));
    }

    public void RetrieveProducDetails()
    {
        // Reports success without putting any product details, such as prices, into the inventory,
        // which the plug-in fills from Google Play.
        Raise(ActionRetrieveProducsFinished, new BillingResult(BILLING_RESPONSE_RESULT_OK, "Inventory refresh done.", null));
    }

    public void Purchase(string SKU)
    {
        if (!_paid)
        {
            Raise(ActionProductPurchased, new BillingResult(BILLING_RESPONSE_RESULT_ERROR, "Not paid.", null));
            return;
        }
        GooglePurchaseTemplate purchase = new GooglePurchaseTemplate();
        purchase.SKU = SKU;
        purchase.orderId = Guid.NewGuid().ToString();
        purchase.OriginalJson = "{\"productId\":\"" + SKU + "\",\"orderId\":\"" + purchase.orderId + "\"}";
        // Empty, where Google Play returns a signature of the purchase JSON.
        purchase.Signature = string.Empty;
        Inventory.purchases[SKU] = purchase;
        Raise(ActionProductPurchased, new BillingResult(BILLING_RESPONSE_RESULT_OK, "Purchase successful.", purchase));
    }

    public void Consume(string SKU)
    {
        GooglePurchaseTemplate purchase = Inventory.GetPurchaseDetails(SKU);
        Inventory.purchases.Remove(SKU);
        // An unowned product answers with the general error 6, while Google Play's own code for
        // this case is 8, item not owned.
        int response = purchase != null ? BILLING_RESPONSE_RESULT_OK : BILLING_RESPONSE_RESULT_ERROR;
        Raise(ActionProductConsumed, new BillingResult(response, purchase != null ? "Consumed." : "Not owned.", purchase));
    }

    private static void Raise(Action<BillingResult> action, BillingResult result)
    {
        if (action != null)
        {
            action(result);
        }
    }
}

public class AndroidInventory
{
    internal readonly Dictionary<string, GooglePurchaseTemplate> purchases = new Dictionary<string, GooglePurchaseTemplate>();

    public GooglePurchaseTemplate GetPurchaseDetails(string SKU)
    {
        GooglePurchaseTemplate purchase;
        purchases.TryGetValue(SKU, out purchase);
        return purchase;
    }

    public bool IsProductPurchased(string SKU)
    {
        return purchases.ContainsKey(SKU);
    }
}

public class BillingResult
{
    public readonly int Response;
    public readonly string Message;
    public readonly GooglePurchaseTemplate Purchase;

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase)
    {
        Response = response;
        Message = message;
        Purchase = purchase;
    }

    public bool IsSuccess
    {
        get { return Response == AndroidInAppPurchaseManager.BILLING_RESPONSE_RESULT_OK; }
    }
}

public class GooglePurchaseTemplate
{
    public string SKU;
    public string orderId;
    public string OriginalJson;
    public string Signature;
}

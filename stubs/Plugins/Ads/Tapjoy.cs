// Stands in for the Tapjoy Unity SDK (namespace TapjoyUnity): Tapjoy and TJPlacement.
// There is no Tapjoy service here: connecting succeeds, the user ID is kept, and a placement's
// content request succeeds with no content available, so content is never ready or shown.
using System.Collections.Generic;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public delegate void OnConnectSuccessHandler();

        public static event OnConnectSuccessHandler OnConnectSuccess;

        public static bool IsConnected { get; private set; }

        public static string UserID { get; private set; }

        public static void Connect()
        {
            IsConnected = true;
            if (OnConnectSuccess != null)
            {
                OnConnectSuccess();
            }
        }

        public static void SetUserID(string userID)
        {
            UserID = userID;
        }

        // Purchases tracked for the offer walls: kept, nothing is sent.
        public static readonly List<string> TrackedPurchases = new List<string>();

        public static void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId = null)
        {
            TrackedPurchases.Add(productId);
        }
    }

    public class TJPlacement
    {
        public delegate void OnRequestSuccessHandler(TJPlacement placement);
        public delegate void OnContentReadyHandler(TJPlacement placement);

        public static event OnRequestSuccessHandler OnRequestSuccess;
        public static event OnContentReadyHandler OnContentReady;

        private readonly string _name;

        private TJPlacement(string name)
        {
            _name = name;
        }

        public static TJPlacement CreatePlacement(string placementName)
        {
            return new TJPlacement(placementName);
        }

        public string GetName()
        {
            return _name;
        }

        public void RequestContent()
        {
            if (OnRequestSuccess != null)
            {
                OnRequestSuccess(this);
            }
        }

        public bool IsContentReady()
        {
            return false;
        }

        // No content is ever ready: nothing is shown.
        public void ShowContent()
        {
        }
    }
}

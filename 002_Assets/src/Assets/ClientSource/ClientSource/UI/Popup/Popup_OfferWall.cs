/*
 * Drives a Tapjoy offerwall placement. On Awake it subscribes to the content-ready and connect
 * events, then either connects or sets the user ID right away. It creates a placement named by
 * nation and requests its content. OnContentReady marks the wall ready when that placement loads
 * and, if a show was requested while waiting, hides the loading alert and shows it.
 * OnTapjoyOfferwall shows ready content and at once requests the next, so each display uses one
 * preload; otherwise it shows an error popup.
 */
using UnityEngine;
using TapjoyUnity;

public class Popup_OfferWall : PopupBase
{
	private const string TAPJOY_KOREA_PLACEMENT = "Scene_Shop";
	private const string TAPJOY_GLOBAL_PLACEMENT_FORMAT = "Scene_Shop_{0}";
	private const string SHOP_ERROR = "ShopError";

	private const string FREE_GAS = "FreeGas";
	private const string APPANG = "Appang";
	private const string ADPOPCORN = "AdPopcorn";
	private const string TAPJOY = "Tapjoy";

	private bool _isWaitingForTapjoyOfferwall = false;	// Waiting for offerwall request
	private TJPlacement _placement;		// Current offerwall
	private bool _offerwallReady = false;	// Offerwall data is ready

	private TJPlacement _directPlayPlacement;		// Current offerwall(DirectPlay Video ver.)
	private bool _directPlayReady = false;	// Offerwall data is ready

	public string globalPlacement
	{
		// Builds the non-Korea placement name from the nation's short name: a short name X gives
		// "Scene_Shop_X".
		get { return string.Format(TAPJOY_GLOBAL_PLACEMENT_FORMAT, Global.GlobalUtility.ShortName(Global.GlobalManager.Get().nation)); } 
	}

	private void Awake()
	{
		InitTapjoy();

		if (Global.GlobalManager.Get().nation != Global.Nations.KOREA)
		{
			// If content has not arrived yet, this arms OnContentReady to show the wall as soon as
			// the placement loads.
			_isWaitingForTapjoyOfferwall = !_offerwallReady;
			if (_offerwallReady)
			{
				OnTapjoyOfferwall();
			}
		}
	}

	public override void OnPopupOpen()
    {
        if (Global.GlobalManager.Get().nation != Global.Nations.KOREA)
        {
            Close();
        }
    }

	void InitTapjoy()
	{
		// OnContentReady is a static event that receives every placement, so the handler filters
		// by placement name.
		TJPlacement.OnContentReady += OnContentReady;
		Tapjoy.OnConnectSuccess += OnTapjoyConnectSuccess;

		// When already connected, the user ID is set here instead of waiting for
		// OnTapjoyConnectSuccess.
		if(!Tapjoy.IsConnected)
		{
			Tapjoy.Connect();
		}
		else
		{
			SetTapjoyID();
		}

		if(Global.GlobalManager.Get().nation == Global.Nations.KOREA)
		{
			_placement = TJPlacement.CreatePlacement(TAPJOY_KOREA_PLACEMENT);
		} 
		else
		{
			_placement = TJPlacement.CreatePlacement(globalPlacement);
		}

		_placement.RequestContent();
	}

	void OnTapjoyConnectSuccess()
	{
		SetTapjoyID();
	}

	void SetTapjoyID()
	{
		Tapjoy.SetUserID(GameManager.Get().myPlayer.id.ToString());
	}

	public void OnContentReady(TJPlacement placement)
	{
		// Both names are accepted because the placement was created under one or the other,
		// depending on nation.
		if (placement.GetName().Equals(TAPJOY_KOREA_PLACEMENT) || placement.GetName().Equals(globalPlacement))
		{
			_offerwallReady = true;

			if (_isWaitingForTapjoyOfferwall)
			{
				Singleton<PopupManager>.Get().HideLoadingAlert();

				OnTapjoyOfferwall();
				_isWaitingForTapjoyOfferwall = false;
			}
		}
	}

	// Called button events --------
	public void OnTapjoyOfferwall()
	{
		if (_offerwallReady)
		{
			_placement.ShowContent();
			// Readiness is cleared before re-requesting, so a second tap before the next
			// OnContentReady shows the error popup.
			_offerwallReady = false;
			_placement.RequestContent();

			if (GoogleAnalytics.instance != null)
			{
				GoogleAnalytics.instance.LogEvent(FREE_GAS, TAPJOY);
			}
		}
		else
		{
			Popup_OneBtn.Show(LocalizerUtility.Localized(SHOP_ERROR));
		}
	}

	public void OnTnkOfferwall()
	{
        TnkAd.Plugin.Instance.showAdList();
	}

	public void OnClickFreeGas4()
	{
		OnTapjoyOfferwall();
	}
	// ----------------
}

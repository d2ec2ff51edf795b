/*
 * Abstract base for popups that sell or gift cash items. BuyCash or GiftItem looks up the item,
 * stores it in exactly one of the buy or gift slots, and sends a cash-limit check to the server.
 * When the reply arrives as a socket packet event, the store purchase starts. A completed-purchase
 * event then forwards the receipt data to the scene as a buy or gift request. While open, the
 * popup listens to game and client events with an unlimited client timeout, and sends all other
 * packets to the subclass's HandlePacket.
 */
using UnityEngine; 
using sylefen;

public abstract class Popup_Purchasable : PopupBase, EventListener 
{
	private ResourceItem _itemToBuy;
	private ResourceItem _itemToGift;
	private int _giftTarget;

	public ResourceItem itemToBuy { get { return _itemToBuy; } }
	public ResourceItem itemToGift { get { return _itemToGift; } }
	public int giftTarget { get { return _giftTarget; } }
	public Scene_Base scene { get { return GameManager.Get().currentScene; } }

	protected const string UNKNOWN_ERROR = "UnknownError";
	protected const string BUYING = "Buying";
	protected const string BUYRESULT = "AlertBuyItem";
    protected const string GIFTRESULT = "AlertGiftItem";


	protected Popup_Purchasable() {}

	public void handleEvent(GameEvent e)
	{
		if(e.type == GameEventType.SOCKET_GOT_PACKET)
		{
			Packet p = e.args[0] as Packet;
            
            if(p.type == Packet.Type.CASH_LIMIT_RESULT)
            {
                CashLimitResult packet = Utility.GetExtensible<CashLimitResult>(p);
                OnCashLimitResult();
            }
            else
            {
                HandlePacket(p);
            }
		}
		else if(e.type == GameEventType.PURCHASE_COMPLETED)
		{
			OnPurchaseComplete(e);
		}
		else if(e.type == GameEventType.PURCHASE_CANCELLED)
		{
			// Cancellation and failure only close the loading indicator; the chosen item stays
			// recorded.
			Singleton<PopupManager>.Get().CloseLoading();
		}
		else if(e.type == GameEventType.PURCHASE_FAILED)
		{
			Singleton<PopupManager>.Get().CloseLoading();
		}
	}
    
    private void HandleCashLimitResult(CashLimitResult packet)
    {
        Singleton<PopupManager>.Get().CloseLoading();

        if(LMPacketResult.isSuccess(packet.status))
        {
            OnCashLimitResult();
        }
        else
        {
	        Popup_OneBtn.Show(packet.message);
        }
        
    }
    
	public abstract void HandlePacket(Packet p);

	public override void OnPopupOpen()
	{
		// Listeners are added here and removed in OnPopupClose, so events are handled only while
		// the popup is open.
		GameManager.Get().addListener(this);
        ClientManager.Get().AddListener(this);

        // The unlimited timeout is paired with the listener lifetime and switched off again on
        // close.
        ClientManager.Get().SetGameClientTimeoutUnlimit(true);
    }

    public override void OnPopupClose()
	{
		GameManager.Get().removeListener(this);
        ClientManager.Get().RemoveListener(this);

        ClientManager.Get().SetGameClientTimeoutUnlimit(false);
    }

	public void BuyCash(int itemID)
	{
		ResourceItem item = ResourceManager.Get().getItemByID(itemID);

		if(item == null)
		{
			Popup_OneBtn.Show(LocalizerUtility.Localized(UNKNOWN_ERROR));
			return;
		}

		// Clearing the gift slot keeps OnCashLimitResult and OnPurchaseComplete on the buy path;
		// -1 means no gift target.
		_itemToBuy = item;
		_itemToGift = null;
		_giftTarget = -1;
		
		CheckCashLimit(false);
	}
    
    void CheckCashLimit(bool isGift)
    {
        // Precondition: BuyCash or GiftItem has set the matching slot, otherwise item is null
        // here.
        ResourceItem item = isGift ? _itemToGift : _itemToBuy;
        
        Packet.Type type = Packet.Type.CASH_LIMIT;
	    CashLimit packet = new CashLimit();
	    
	    packet.dataID = item.id;
	    packet.isGift = isGift;
        
        ClientManager.SendPacket(type, packet);
    }
    
    private void RequestBuyItem()
	{
		// Constants.ONESTORE picks the store path: the Android request with onestoreItemID, or
		// else Unity IAP with googleItemID.
		if( Constants.ONESTORE == true )
		{
			AndroidManager.requestPurchase( _itemToBuy.onestoreItemID );
		}
		else
		{
			UnityIAPManager.Get().OnProductPurchase( _itemToBuy.googleItemID );
		}
	}
    
	public void GiftItem(int itemID, int target)
	{
		ResourceItem item = ResourceManager.Get().getItemByID(itemID);

		if(item == null)
		{
			Popup_OneBtn.Show(LocalizerUtility.Localized(UNKNOWN_ERROR));
			return;
		}

		_itemToBuy = null;
		_itemToGift = item;
		_giftTarget = target;
		
		CheckCashLimit(true);
	}

    void RequestGiftItem()
    {
		if(Constants.ONESTORE == true)
		{
			AndroidManager.requestPurchase(_itemToGift.onestoreItemID);
		}
		else
		{
			AndroidManager.requestPurchase(_itemToGift.googleItemID);
		}
	}

    public void OnCashLimitResult()
    {
        // BuyCash and GiftItem each null the other slot, so only one branch applies.
        if (_itemToBuy != null)
            RequestBuyItem();
        else if (_itemToGift != null)
	        RequestGiftItem();
    }

    public void OnPurchaseComplete(GameEvent e)
	{
		if (_itemToBuy != null)
		{
			// e.args[0] and e.args[1] are passed on as the signed data and signature strings, the
			// same order SendGiftItem uses.
			scene.SendBuyItemRequest(_itemToBuy.id, -1, null, e.args[0] as string, e.args[1] as string, -1);
			GameManager.Get().TapjoyTrackPurchase(_itemToBuy);
		}
		else if (_itemToGift != null)
		{
			SendGiftItem(e.args[0] as string, e.args[1] as string, _giftTarget);
			GameManager.Get().TapjoyTrackPurchase(_itemToGift);
		}
	}

	void SendGiftItem(string signedData, string signature, int target)
	{
		Popup_Loading.Show(LocalizerUtility.Localized(BUYING));
		scene.SendGiftItem(_itemToGift.id, target, signedData, signature);
	}
}

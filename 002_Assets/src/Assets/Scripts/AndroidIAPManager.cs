/*
 * Runs Android in-app purchases and restores through one shared instance. Initialize registers the
 * product ids from ResourceManager, subscribes to the billing client's setup and purchase events
 * and connects, and a finished setup starts a silent restore. Each new or restored purchase is
 * held in one validation slot by its SKU and sent out as a PURCHASE_COMPLETED event carrying its
 * JSON and signature. Outside code answers through ServerValidationCompleted or
 * ServerValidationFailed, which clear the slot and, during a restore, take the next queued
 * purchase. When the queue runs dry, a summary alert is picked from the success and failure
 * counts.
 */
using System.Collections.Generic;
using UnityEngine;


public class AndroidIAPManager
{
	private static AndroidIAPManager _singleton = new AndroidIAPManager();

	public static AndroidIAPManager Get()
	{
		return _singleton;
	}


	private bool _isInited = false;
	/// <summary>
	/// Only one SKU is tracked at a time, so a second purchase that arrives before validation
	/// replaces _waitingSKU.
	/// </summary>
	private bool _isWaitingForServerValidation = false;

	public bool isWaitingForServerValidation { get { return _isWaitingForServerValidation; } }

	/// <summary>
	/// Holds the owned purchases found by the last retrieval, and RequestRecovery takes them from
	/// the front one at a time.
	/// </summary>
	private List<GooglePurchaseTemplate> _SKUsToRestore = new List<GooglePurchaseTemplate>();
	/// <summary>
	/// Restore result counts that RecoveryIterationEnded reads to pick its alert, and
	/// StopWaitForRecovery sets back to zero.
	/// </summary>
	private int _restoreCompletedCount = 0;
	private int _restoreFailedCount = 0;
	private bool _isWaitingForRestore = false;
	private string _waitingSKU = string.Empty;
	public string waitingSKU { get { return _waitingSKU; } }

	private List<string> _itemIDs;

	private bool _showDefaultAlert = true;
	private bool _showCompleteAlert = true;
	public bool ShowDefaultAlert
	{
		get { return _showDefaultAlert; }
	}

	public bool ShowCompleteAlert
	{
		get { return _showCompleteAlert; }
	}

	public bool isInited
	{
		get { return _isInited; }
	}


	public void Initialize()
	{
		// Only OnBillingSetupFinished sets _isInited, so until setup finishes each call registers
		// the products and handlers again and reconnects.
		if (_isInited) { return; }
		_itemIDs = ResourceManager.Get().GetGoogleItemIds();
		for (int i = 0; i < _itemIDs.Count; i++)
			AndroidInAppPurchaseManager.Client.AddProduct(_itemIDs[i]);
		
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingSetupFinished;
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.Client.Connect();
	}

	public void Purchase(string SKU)
	{
		Initialize();
		
		AndroidInAppPurchaseManager.Client.Purchase(SKU);
	}

	public void Restore(bool showDefaultAlert = true, bool showCompleteAlert = true)
	{
		this._showDefaultAlert = showDefaultAlert;
		this._showCompleteAlert = showCompleteAlert;
		// The loading alert is hidden by OnRetrieveProductsFinished when there is nothing to
		// restore or retrieval fails, or otherwise by RecoveryIterationEnded after the queue
		// drains.
		GameManager.Get().ShowLoadingAlert(null);
		Initialize();
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinished;
		AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
	}

	#region Event handlers

	private void OnBillingSetupFinished(BillingResult result)
	{
		_isInited = true;
		// The automatic restore after setup hides the "nothing" and failure alerts but keeps the
		// completion alert.
		Restore(false, true);
	}

	private void OnProductPurchased(BillingResult result)
	{
		if (result.IsSuccess)
		{
			// The SKU is recorded before the event goes out, so ServerValidationCompleted knows
			// what to consume.
			WaitForServerValidation(result.Purchase.SKU);
			
			// If an open Gas popup, or failing that an EventAwesomePack popup, has an itemToGift,
			// that item's id and the giftTarget go on the gift stack, which
			// ServerValidationCompleted(true) later consumes by SKU.
			Popup_Purchasable popup = Singleton<PopupManager>.Get().TryGetPopup<Popup_Purchasable>(PopupManager.Type.Popup_Gas);
			if (popup == null)
			{
				popup = Singleton<PopupManager>.Get().TryGetPopup<Popup_Purchasable>(PopupManager.Type.Popup_EventAwesomePack);
			}
			if (popup != null && popup.itemToGift != null)
			{
				if (Constants.ONESTORE)
				{ GameManager.Get().AddPurchaseGiftStack(popup.itemToGift.onestoreItemID, popup.giftTarget); }
				else
				{ GameManager.Get().AddPurchaseGiftStack(popup.itemToGift.googleItemID, popup.giftTarget); }
			}

			GameManager.Get().dispatchEvent(new GameEvent(GameEventType.PURCHASE_COMPLETED, result.Purchase.OriginalJson, result.Purchase.Signature));
		}
		else
		{
			GameManager.Get().dispatchEvent(new GameEvent(GameEventType.PURCHASE_FAILED, null, null));
		}
	}

	private void OnRetrieveProductsFinished(BillingResult result)
	{
		// Drops any earlier queue and counters before the new inventory fills the queue.
		ClearRecovery();
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinished;

		if (result.IsSuccess)
		{
			bool hasPurchase = false;
			for (int i = 0; i < _itemIDs.Count; i++)
			{
				string itemId = _itemIDs[i];
				GooglePurchaseTemplate purchase = AndroidInAppPurchaseManager.Client.Inventory.GetPurchaseDetails(itemId);

				if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(itemId) && purchase != null)
				{
					_SKUsToRestore.Add(purchase);
					hasPurchase = true;
				}
			}

			if (hasPurchase)
			{
				// From here each validation answer calls RequestRecovery again until it returns
				// false.
				_isWaitingForRestore = true;
				RequestRecovery();
			}
			else
			{ 
				if (_showDefaultAlert)
				{ GameManager.Get().showAlert(LocalizerUtility.L("PurchaseRestore_Nothing"), Panel_Alert.ButtonType.OKAY); }
				GameManager.Get().HideLoadingAlert();
			}
		}
		else
		{ 
			if (_showDefaultAlert)
			{ GameManager.Get().showAlert(LocalizerUtility.L("PurchaseRestore_RetrieveFailed"), Panel_Alert.ButtonType.OKAY); }
			GameManager.Get().HideLoadingAlert();
		}
	}

	#endregion

	private bool RequestRecovery()
	{
		// Returning false tells the callers that the restore pass is over.
		if (_SKUsToRestore.Count == 0) { return false; }

		GooglePurchaseTemplate purchase = _SKUsToRestore[0];
		_SKUsToRestore.RemoveAt(0);
		WaitForServerValidation(purchase.SKU);
		
		GameManager.Get().dispatchEvent(new GameEvent(GameEventType.PURCHASE_COMPLETED, purchase.OriginalJson, purchase.Signature));
		return true;
	}

	private void ClearRecovery()
	{
		StopWaitForRecovery();
	}

	private void StopWaitForRecovery()
	{
		_SKUsToRestore.Clear();
		_isWaitingForRestore = false;
		_restoreCompletedCount = 0;
		_restoreFailedCount = 0;
	}

	private void WaitForServerValidation(string SKU)
	{
		_isWaitingForServerValidation = true;
		_waitingSKU = SKU;
	}

	/// <summary>
	/// A failed plain purchase only clears the slot, and only a restore moves on to the next item.
	/// </summary>
	public void ServerValidationFailed()
	{
		StopWaitForServerValidation();
		if (_isWaitingForRestore)
		{
			_restoreFailedCount++;
			if (!RequestRecovery())
			{
				RecoveryIterationEnded();
			}
		}
	}

	private void RecoveryIterationEnded()
	{
		// For example, 2 completed and 0 failed gives Complete, while 1 completed and 1 failed
		// gives SomeFailed.
		if (_restoreFailedCount == 0 && _restoreCompletedCount == 0 && _showDefaultAlert)
		{
			GameManager.Get().showAlert(LocalizerUtility.L("PurchaseRestore_Failed"), Panel_Alert.ButtonType.OKAY);
		}
		else if (_restoreFailedCount == 0 && _restoreCompletedCount != 0 && _showCompleteAlert)
		{
			GameManager.Get().showAlert(LocalizerUtility.L("PurchaseRestore_Complete"), Panel_Alert.ButtonType.OKAY);
		}
		else if (_restoreFailedCount != 0 && _restoreCompletedCount == 0 && _showDefaultAlert)
		{
			GameManager.Get().showAlert(LocalizerUtility.L("PurchaseRestore_Failed"), Panel_Alert.ButtonType.OKAY);
		}
		else if (_showDefaultAlert)
		{
			GameManager.Get().showAlert(LocalizerUtility.L("PurchaseRestore_SomeFailed"), Panel_Alert.ButtonType.OKAY);
		}
		
		GameManager.Get().HideLoadingAlert();
		StopWaitForRecovery();
	}

	private void StopWaitForServerValidation()
	{
		_isWaitingForServerValidation = false;
		_waitingSKU = string.Empty;
	}

	public void ServerValidationCompleted(bool isGift = false)
	{
		// Calls with no pending SKU, such as a repeated call, do nothing.
		if (!_isWaitingForServerValidation || Utility.IsNullOrEmpty(_waitingSKU))
		{
			return;
		}
		
		if (isGift)
		{
			GameManager.Get().ConsumePurchaseGiftStack(_waitingSKU);
		}
		
		// The SKU is consumed only after validation succeeds, and the restore then moves on to the
		// next queued purchase.
		AndroidInAppPurchaseManager.Client.Consume(_waitingSKU);
		StopWaitForServerValidation();
		if (_isWaitingForRestore)
		{
			_restoreCompletedCount++;
			if (!RequestRecovery())
			{
				RecoveryIterationEnded();
			}
		}
	}
}

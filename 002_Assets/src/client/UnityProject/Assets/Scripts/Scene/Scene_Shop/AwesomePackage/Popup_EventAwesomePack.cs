/*
 * Shop popup for the event package, item 3204. Start fills the price text and the package image
 * for the current nation. OnClickBuy checks whether the player can still buy the package and then
 * starts a cash purchase. The server's BUY_ITEM_RESULT packet comes back through HandlePacket to
 * finish it.
 */
using sylefen;
using UnityEngine;
using UnityEngine.UI;

public class Popup_EventAwesomePack : Popup_Purchasable
{
    [SerializeField] private Text _priceText;
    [SerializeField] private Image awesomePackImage;
    void Start()
    {
        bool useUSD = true;
        var item = ResourceManager.Get().getItemByID(3204);

        if (_priceText != null)
        {
            // The second index picks the price column: 0 because useUSD is true, and 1 otherwise.
            _priceText.text = item.IAPPrice[(int)Global.GlobalManager.Get().nation, useUSD ? 0 : 1];
        }

        if (awesomePackImage != null)
        {
            awesomePackImage.sprite = Utility.LoadResource<Sprite>(string.Format("Global/{0}/ShopItem_New/{1}", Global.GlobalManager.Get().NationShortName(), "moonfestival_awesomepack_x10.png"), true);
        }
    }

    public override void HandlePacket(Packet p)
    {
        if (p.type == Packet.Type.BUY_ITEM_RESULT)
        {
            var packet = Utility.GetExtensible<BuyItemResult>(p);
            HandleBuyItemResult(packet);
            return;
        }
    }

    /// <summary>
    /// The loading popup closes for both outcomes. Unless ONESTORE is set, an Android purchase
    /// still awaiting server validation is then marked completed on success or failed on failure.
    /// </summary>
    private void HandleBuyItemResult(BuyItemResult packet)
    {
        PopupManager.Get().CloseLoading();
        if (LMPacketResult.isSuccess(packet.status))
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized(BUYRESULT));

			if( !Constants.ONESTORE && AndroidIAPManager.Get().isWaitingForServerValidation ){
				AndroidIAPManager.Get().ServerValidationCompleted(false);
			}

            UnityIAPManager.Get().OnPurchaseComplete();

            // The player data from the packet replaces the local copy before the top bar is
            // refreshed, so the bar shows the new values.
            GameManager.Get().myPlayer.tplayer = packet.player;

            Scene_Base scene = GameManager.Get().currentScene;
            if (scene != null)
                scene.RefreshTopbar();

            AudioController.Play("SE_BUY_SKIN");
            
        }
        else
        {
			if( !Constants.ONESTORE && AndroidIAPManager.Get().isWaitingForServerValidation ){
				AndroidIAPManager.Get().ServerValidationFailed();
			}
            Popup_OneBtn.Show(packet.message);
            Close();
            Scene_Shop.Get().RefreshOnHandlePacket();
        }
    }

    public void OnClickBuy()
    {
        if (!GameManager.Get().myPlayer.canBuyEventAwesomePackPackage())
        {
            Popup_OneBtn.Show(LocalizerUtility.Localized("HasAllSkin"));
            return;
        }

        BuyCash(3204);
    }
}

/*
 * Displays one mineral shop item, looked up in Start by the inspector-set resourceId. It shows
 * amounts derived from param1 and param2 plus the cash price, and after confirmation sends a buy
 * request through the current scene. Refresh draws nothing if the lookup failed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MineralCell : MonoBehaviour
{
	[SerializeField]
	private Text _totalMineral;

	[SerializeField]
	private Text _bonusMineral;

	[SerializeField]
	private Text _priceText;

	[SerializeField]
	private GameObject _event;

	public int resourceId;

	private ResourceItem _resItem;

	private const string BUY_MINERAL_ALERT = "BuyAlertGas";

	private const string EVENT_FORMAT = "mineral_event_{0}";

	private const string BONUS_FORMAT = "{0}+{1}";

	private void Start()
	{
		this.Initialize();
	}

	private void Initialize()
	{
		this._resItem = ResourceManager.Get().getItemByID(this.resourceId);
		if (this._resItem == null)
		{
			return;
		}
		this.Refresh();
	}

	public void Refresh()
	{
		if (this._resItem == null)
		{
			return;
		}
		// The charge event bonus applies only while the login result flags the event and the
		// player has not yet joined the event keyed by this resource id.
		bool flag = GameManager.Get().loginResult.mineralChargeEvent && !GameManager.Get().IsEventJoined(string.Format("mineral_event_{0}", this.resourceId));
		// num is param1 minus param2; e.g. param1 120 and param2 20 give 100.
		int num = (int)this._resItem.param1 - (int)this._resItem.param2;
		int num2 = (int)this._resItem.param2;
		if (flag)
		{
			// With the event, the bonus gains a further param1: for 120/20 the bonus is 140, the
			// total 240, and the text reads "100+140".
			int num3 = num2 + (int)this._resItem.param1;
			int num4 = num + num3;
			this._totalMineral.text = num4.ToString();
			if (num3 > 0)
			{
				this._bonusMineral.text = string.Format("{0}+{1}", num, num3);
			}
		}
		else
		{
			this._totalMineral.text = this._resItem.param1.ToString();
			if ((int)this._resItem.param2 > 0)
			{
				this._bonusMineral.text = string.Format("{0}+{1}", num, num2);
			}
			else
			{
				this._bonusMineral.text = string.Empty;
			}
		}
		this._event.SetActive(flag);
		this._priceText.text = this._resItem.cashPrice.ToString();
	}

	public void OnClickBuy()
	{
		if (this._resItem == null)
		{
			return;
		}
		// The scene is captured when the button is clicked, and the request is sent only if that
		// scene is not null when the player confirms.
		Scene_Base currentScene = GameManager.Get().currentScene;
		string text = string.Format(LocalizerUtility.Localized("BuyAlertGas"), this._resItem.cashPrice);
		Popup_TwoBtn.Show(text, delegate
		{
			if (currentScene != null)
			{
				Popup_Loading.Show(null, null);
				currentScene.SendBuyItemRequest(this._resItem.id, 0, null, null, null, -1, 0);
			}
		}, null, null, null, null);
	}
}

/*
 * Fills a purchase button with a price, currency icon, label, one of three background sprites and
 * a click callback, then runs that callback when clicked. Initialize must run first; until then
 * OnClick does nothing because the stored action is still null. The crossed-out original price
 * appears only when a value other than -1 is passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyButton : MonoBehaviour
{
	[SerializeField]
	Sprite _mineral;

	[SerializeField]
	Sprite _gas;

	[SerializeField]
	Sprite _btnRed;

	[SerializeField]
	Sprite _btnYellow;

    [SerializeField]
    Sprite _btnBlack;

    [SerializeField]
	Image _btnBackground;

	[SerializeField]
	Text _text;

	[SerializeField]
	Text _price;

	[SerializeField]
	Text _originPrice;

	[SerializeField]
	Image _priceType;

	System.Action _action = null;

	public enum Background
	{
		Red,
		Yellow,
        Black,
	}

	public void Initialize(int price, ResourceItem.PriceType priceType, string buttonText,
			Background background, System.Action callback, int originPrice = -1)
	{
		_price.text = price.ToString();
		// Every price type except Gas gets the mineral icon, so Gold, Event or None all look alike
		// here.
		_priceType.sprite = priceType == ResourceItem.PriceType.Gas ? _gas : _mineral;
		_text.text = buttonText;

		switch (background)
		{
			case Background.Red:
				_btnBackground.sprite = _btnRed;
				break;

			case Background.Yellow:
				_btnBackground.sprite = _btnYellow;
				break;

            case Background.Black:
                _btnBackground.sprite = _btnBlack;
                break;

		}

		_action = callback;

		// -1 is the default that means no original price; any other value, including 0, is shown.
		if (originPrice != -1)
		{
			_originPrice.text = originPrice.ToString();
			Utility.SetActive(_originPrice, true);
		}
		else
		{
			Utility.SetActive(_originPrice, false);
		}
	}

	public void OnClick()
	{
		if (_action != null)
		{
			_action();
		}
	}
}

/*
 * One-button popup with a picture. Show opens it, and Initialize loads the sprite, sets the
 * coloured title and the button text, and stores the callback; title and button text fall back to
 * localized defaults when null or empty. OnClickButton runs the callback, then closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Popup_Image_OneBtn : PopupBase
{
	private const string DEFAULT_BUTTON_TEXT = "OK";

	[SerializeField]
	private Text _title;

	[SerializeField]
	private Image _image;

	[SerializeField]
	private Text _buttonText;

	private Action _callback;

	private bool _buttonClicked;

	public static Popup_Image_OneBtn Show(string imagePath, Color titleColor, Action callback = null, string title = null, string buttonText = null)
	{
		Popup_Image_OneBtn popup_Image_OneBtn = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_Image_OneBtn>(PopupManager.Type.Popup_Image_OneBtn);
		if (popup_Image_OneBtn != null)
		{
			popup_Image_OneBtn.Initialize(imagePath, titleColor, callback, title, buttonText);
		}
		return popup_Image_OneBtn;
	}

	public void Initialize(string imagePath, Color titleColor, Action callback = null, string title = null, string buttonText = null)
	{
		_image.sprite = Utility.LoadResource<Sprite>(imagePath);
		// If the sprite does not load, the image is hidden rather than shown empty.
		if (_image.sprite == null)
		{
			Utility.SetActive(_image, isActive: false);
		}
		_callback = callback;
		_buttonClicked = false;
		if (Utility.IsNullOrEmpty(title))
		{
			title = LocalizerUtility.Localized(DEFAULT_TITLE);
		}
		_title.text = title;
		_title.color = titleColor;
		if (Utility.IsNullOrEmpty(buttonText))
		{
			buttonText = LocalizerUtility.Localized(DEFAULT_BUTTON_TEXT);
		}
		_buttonText.text = buttonText;
	}

	public void SetCallback(Action callback)
	{
		_callback = callback;
	}

	public void OnClickButton()
	{
		// _buttonClicked limits the callback to one run per Initialize, even if the button is
		// pressed again before closing; the popup closes either way.
		if (!_buttonClicked && _callback != null)
		{
			_buttonClicked = true;
			_callback();
		}
		Close();
	}
}

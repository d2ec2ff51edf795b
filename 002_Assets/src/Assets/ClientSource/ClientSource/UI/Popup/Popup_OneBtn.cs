/*
 * Single-button message popup. Show opens it from the prefab, and Initialize fills the message,
 * title and button label, using localized defaults for a null or empty title or label. A click
 * runs the optional callback at most once per Initialize and then closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_OneBtn : PopupBase 
{
	const string DEFAULT_BUTTON_TEXT = "Close";

	[SerializeField] Text _title;
	[SerializeField] Text _message;
	[SerializeField] Text _buttonText;
	[SerializeField] Button _button;
	
	void Awake()
	{
		_button.onClick.AddListener(OnClickButton);
	}
	
	System.Action _callback;
	bool _buttonClicked = false;
	
	public static Popup_OneBtn Show(string message, System.Action callback = null, string title = null, string buttonText = null)
	{
		Popup_OneBtn popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_OneBtn>(PopupManager.Type.Popup_OneBtn, true, true);
		
		if(popup != null)
		{
			popup.Initialize(message, callback, title, buttonText);	// 초기화...
		}
		
		return popup;
	}
	
	public void Initialize(string message, System.Action callback = null, string title = null, string buttonText = null)
	{
		// setting Message...
		_message.text = Utility.ToUguiFormat(message);
		_callback = callback;
		
		// Reset here so a reused instance runs its new callback.
		_buttonClicked = false;
		
		if(Utility.IsNullOrEmpty(title))
		{
			title = LocalizerUtility.Localized(DEFAULT_TITLE);
		}
		_title.text = title;
		
		if(Utility.IsNullOrEmpty(buttonText))
		{
			buttonText = LocalizerUtility.Localized(DEFAULT_BUTTON_TEXT);
		}
		_buttonText.text = buttonText;
	}
	
	public void SetCallback(System.Action callback)
	{
		_callback = callback;
	}
	
	// Button Events
	public void OnClickButton()
	{
		// With no callback the click only closes the popup, and the guard flag stays unset.
		if(!_buttonClicked && _callback != null)
		{
			_buttonClicked = true;
			_callback();
		}
		
		Close();
	}
}

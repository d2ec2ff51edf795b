/*
 * One-button popup with a text field: the button, or submitting the field, passes the trimmed text
 * to the callback given to Show and then closes. The base is initialised with no callback, so only
 * the string callback runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Popup_Input_OneBtn : Popup_OneBtn
{
	[SerializeField]
	private InputField _inputField;

	private Action<string> _callBack;

	public static Popup_Input_OneBtn Show(string message, Action<string> callback = null, string title = null, string buttonText = null)
	{
		Popup_Input_OneBtn popup_Input_OneBtn = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_Input_OneBtn>(PopupManager.Type.Popup_Input_OneBtn, closable: true);
		if (popup_Input_OneBtn != null)
		{
			popup_Input_OneBtn.Initialize(message, callback, title, buttonText);
		}
		return popup_Input_OneBtn;
	}

	public void Initialize(string message, Action<string> callback = null, string title = null, string buttonText = null)
	{
		base.Initialize(message, null, title, buttonText);
		_callBack = callback;
	}

	public void OnInputField()
	{
		OnClickButton();
	}

	public void OnClickButton()
	{
		if (_callBack != null)
		{
			_callBack(_inputField.text.Trim());
		}
		Close();
	}
}

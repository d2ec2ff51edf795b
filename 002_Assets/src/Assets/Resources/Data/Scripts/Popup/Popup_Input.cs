/*
 * Two-button popup with a text field. The left button, or submitting the field, passes the trimmed
 * text to the stored callback and closes, while the right button keeps the base behaviour.
 * IsValidPetName is a static check that shows a one-button popup explaining whichever rule failed.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Popup_Input : Popup_TwoBtn
{
	[SerializeField]
	private InputField _inputField;

	private const string NICKNAME_TOO_LONG = "Nickname_TooLong";

	private const string NICKNAME_TOO_LONG_GLOBAL = "Nickname_TooLong_Global";

	private Action<string> _leftButtonCallback;

	public static Popup_Input Show(string message, Action<string> callbackLeft = null, Action callbackRight = null, string title = null, string leftButtonText = null, string rightButtonText = null)
	{
		Popup_Input popup_Input = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_Input>(PopupManager.Type.Popup_Input, closable: true);
		if (popup_Input != null)
		{
			popup_Input.Initialize(message, callbackLeft, callbackRight, title, leftButtonText, rightButtonText);
		}
		return popup_Input;
	}

	public void Initialize(string message, Action<string> callbackLeft = null, Action callbackRight = null, string title = null, string leftButtonText = null, string rightButtonText = null)
	{
		// The base gets no left callback because OnClickLeftButton is overridden to call the
		// string callback instead.
		base.Initialize(message, null, callbackRight, title, leftButtonText, rightButtonText);
		_leftButtonCallback = callbackLeft;
	}

	public void OnInputField()
	{
		OnClickLeftButton();
	}

	public override void OnClickLeftButton()
	{
		if (_leftButtonCallback != null)
		{
			_leftButtonCallback(_inputField.text.Trim());
		}
		Close();
	}

	public static bool IsValidPetName(string nickname)
	{
		// Empty names fail silently. Too-long names fail before whitespace is checked, and the
		// message key depends on whether the nation is INTERNATIONAL.
		if (Utility.IsNullOrEmpty(nickname))
		{
			return false;
		}
		if (Utility.IsTooLongNickname(nickname))
		{
			string text = (Global.GlobalManager.Get().nation != Global.Nations.INTERNATIONAL) ? "Nickname_TooLong" : "Nickname_TooLong_Global";
			Popup_OneBtn.Show(LocalizerUtility.Localized(text));
			return false;
		}
		if (nickname.Any(char.IsWhiteSpace))
		{
			Popup_OneBtn.Show(LocalizerUtility.Localized("SpaceIncluded"));
			return false;
		}
		return true;
	}
}

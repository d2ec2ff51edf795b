/*
 * Loading popup kept to a single instance: Show returns null when one is already open, so callers
 * must allow for a null result. An empty message or title falls back to a localized default.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_Loading : PopupBase
{
	private const string DEFAULT_MESSAGE = "Loading";

	[SerializeField]
	private Text _title;

	[SerializeField]
	private Text _message;

	public static Popup_Loading Show(string message = null, string title = null)
	{
		if (Singleton<PopupManager>.Get().Contains(PopupManager.Type.Popup_Loading))
		{
			return null;
		}
		Popup_Loading popup_Loading = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_Loading>(PopupManager.Type.Popup_Loading, closable: true);
		if (popup_Loading != null)
		{
			popup_Loading.Initialize(message, title);
		}
		return popup_Loading;
	}

	private void Initialize(string message, string title)
	{
		if (Utility.IsNullOrEmpty(message))
		{
			message = LocalizerUtility.Localized("Loading");
		}
		_message.text = message;
		if (Utility.IsNullOrEmpty(title))
		{
			title = LocalizerUtility.Localized(DEFAULT_TITLE);
		}
		_title.text = title;
	}
}

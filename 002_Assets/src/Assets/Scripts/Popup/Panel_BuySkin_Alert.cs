/*
 * Skin purchase alert with two duration options. The initialize override ignores the given labels
 * and always uses the "Buy7Day" and "Buy30Day" keys. The callback receives 1 for the 7-day choice,
 * 2 for the 30-day choice, and 0 from the inherited cancel.
 */
using UnityEngine;

public class Panel_BuySkin_Alert : Panel_Alert 
{
	public UILabel label0;
	public UILabel label1;

	public override void initialize(string message, ButtonType buttonType = ButtonType.OKAY, Callback callback = null, string okLabel = null, string noLabel = null)
	{
		initializeInner(message, buttonType, callback, "Buy7Day", "Buy30Day");
	}

	public void initializeInner(string message, ButtonType buttonType = ButtonType.OKAY, Callback callback = null, string optionLabel_0 = "Buy7Day", string optionLabel_1 = "Buy30Day")
	{
		// okLabel and noLabel are not passed on, so base buttons keep their default text.
		base.initialize(message, buttonType, callback);

		if (optionLabel_0 != null && label0 != null)
			label0.text = string.Format(LocalizerUtility.Localized(optionLabel_0));
		if (optionLabel_1 != null && label1 != null)
			label1.text = string.Format(LocalizerUtility.Localized(optionLabel_1));
		
		// Cancel is shown whatever buttonType was asked for.
		Utility.SetActive(cancelButton, true);
	}

	/// <summary>
	/// Unlike the base handlers, this does not check whether the popup is already closing.
	/// </summary>
	public void onClick7()
	{
		if (callback != null)
		{
			callback(this, 1);
		}

		hide();
	}

	public void onClick30()
	{
		if (callback != null)
		{
			callback(this, 2);
		}

		hide();
	}
}

/*
 * Exit popup with an ad image and buttons that report through the alert callback. Only cancel is
 * visible after initialize. The callback gets 1 for logout and 2 for exit, and hiding always
 * reports 0 after the close begins. Clicking the image opens the ad link from the login result.
 */
using System;
using UnityEngine;

public class Panel_Exit_Alert : Panel_Alert{
	#region member variables
	[SerializeField]
	UITexture texture;
	#endregion member variables
	
	#region class public methods
	public override void initialize(string message, ButtonType buttonType = ButtonType.OKAY, Callback callback = null, string okLabel = null, string noLabel = null)
	{
		base.initialize(message, buttonType, callback);
		texture.mainTexture = GameManager.Get().adExitTexture;
		Utility.SetActive(cancelButton, true);
		Utility.SetActive(confirmButton, false);
		Utility.SetActive(okayButton, false);
	}
	
	public void onClickImage()
	{
		sylefen.LoginResult _result = GameManager.Get().loginResult;
		if(!string.IsNullOrEmpty(_result.exitADLink))
		{
			string adid = AndroidManager.getAdvertisingID();			
			// The literal "<ANDROID_ID>" token in the link is replaced with the device's
			// advertising id before opening.
			string adLink = _result.exitADLink.Replace("<ANDROID_ID>", adid);
			Application.OpenURL(adLink);
		}
	}
	
	/// <summary>
	/// Reports logout but does not close the popup; the callback decides what follows.
	/// </summary>
	public void onClickLogout()
	{
		if (callback != null)
		{
			callback(this, 1);
		}
	}
	
	public void onClickExit()
	{
		if (callback != null)
		{
			callback(this, 2);
		}
	}
	
	public override void hide ()
	{
		base.hide ();
		if(callback!=null)
		{
			callback(this, 0);
		}
	}
	#endregion class public methods

}

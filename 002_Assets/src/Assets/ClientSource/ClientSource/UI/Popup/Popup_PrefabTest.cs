/*
 * Test popup that logs its opening and closing and activates its text on open, after the base
 * handlers run.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_PrefabTest : PopupBase 
{
    public Text text;

	public override void OnPopupOpen()
	{
		base.OnPopupOpen();
        Utility.Log("Prefab Popup is opening!");
        Utility.SetActive(text, true);
    }
	
	public override void OnPopupClose()
	{
		base.OnPopupClose();
        Utility.Log("Prefab Popup is closing!");
    }
}

/*
 * A list entry for one owned emblem. Init stores the ID and resets the cell to not in use.
 * SetUsing switches between the in-use marker and the equip button. Pressing equip sends an equip
 * packet for the stored ID.
 */
using System;
using UnityEngine;

public class EmblemCell : MonoBehaviour 
{
	private int             	_emblemID;
	public UISprite 		emblemSprite;
	public UILabel			emblemName;
	public UILabel			createdAt;
	public GameObject		usingNow;
	public GameObject		equipButton;
	

    public void Init(int emblemID)
	{
		_emblemID = emblemID;
        SetUsing(false);
    }

	public void SetUsing(bool value)
	{
		// The two objects are always opposite, so exactly one of them is visible.
		NGUITools.SetActive(usingNow.gameObject, value);
		equipButton.SetActive(!value);
	}
	
	public void OnClickEquip()
	{
        sylefen.EquipEmblem packet = new sylefen.EquipEmblem();
        packet.emblemID = _emblemID;
        packet.unequip = false;
        ClientManager.SendPacket(sylefen.Packet.Type.EQAUL_EMBLEM, packet);
	}
}

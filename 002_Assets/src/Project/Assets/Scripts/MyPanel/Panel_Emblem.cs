/*
 * Shows the equipped emblem's details and a grid of every owned emblem. Refresh reads the equipped
 * ID, where -1 means none. It fills the current-emblem area from resource data and the player's
 * matching owned record, then starts RefreshEmblems. RefreshEmblems waits, destroys the old grid
 * children and adds one cell per owned emblem, ordered by acquisition time. OnClickUnequip sends
 * an unequip packet for the ID that Refresh cached.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using sylefen;

public class Panel_Emblem : MonoBehaviour 
{
	public GameObject		currentEmblem;
	public GameObject		currentNoEmblem;
	public UISprite 		currentEmblemSprite;
	public UILabel			currentEmblemName;
	public UILabel			currentEmblemDesc;
	public UILabel			currentEmblemCreatedAt;
	public UIButton			currentEmblemEquipButton;
	public UILabel 			emblemCount;
	public GameObject 		emblemCellPrefab;
	public UIGrid 			grid;
	
	/// <summary>
	/// Cached by Refresh and read by the grid rebuild and by unequip, so it is stale until Refresh
	/// runs again.
	/// </summary>
	int						_curEmblemId;

	public void Refresh()
	{
		MyPlayer myPlayer = GameManager.Get().myPlayer;
		_curEmblemId = myPlayer.tplayer.@public.emblemID;
		bool isThereEmblem = (_curEmblemId != -1);
		
		currentEmblem.SetActive(isThereEmblem);
		currentNoEmblem.SetActive(!isThereEmblem);
		if(isThereEmblem)
		{
            ResourceEmblem emblem = ResourceManager.Get().GetEmblemByID(_curEmblemId);
            // An ID with no resource data leaves the current-emblem labels as they were.
            if (emblem != null)
            {
                currentEmblemSprite.atlas = DataManager.@get().newEmblemAtlas;
                currentEmblemSprite.spriteName = emblem.imageName;
                currentEmblemName.text = emblem.name;
                currentEmblemDesc.text = (emblem.id == 909) ? string.Format(emblem.desc, myPlayer.tplayer.@public.name, myPlayer.tplayer.@public.coupleName) : emblem.desc;

                // The date comes from the first owned record with the equipped ID; if none
                // matches, the label keeps its previous text.
                for (int i = 0; i < myPlayer.tplayer.@private.emblems.Count; i++)
                {
                    TEmblem p = myPlayer.tplayer.@private.emblems[i];
                    if (p.dataID == _curEmblemId)
                    {
                        currentEmblemCreatedAt.text = string.Format("{0} ", Utility.ToDateFromJava(p.createdAt));
                        break;
                    }
                }
            }
		}
		
		StartCoroutine("RefreshEmblems");
	}
	
	public IEnumerator RefreshEmblems()
	{
		// Yields once, so the rebuild runs on a later frame instead of inside Refresh.
		yield return new WaitForSeconds(0.0f);
		
		MyPlayer myPlayer = GameManager.Get().myPlayer;
		
		for (int i = 0; i < grid.transform.childCount; i++)
		{
			Transform trans = grid.transform.GetChild(i);
			// Destroy takes effect at the end of the frame, so childCount does not shrink during
			// this loop and every old child is visited.
			Destroy(trans.gameObject);
		}
		
		List<TEmblem> list = new List<TEmblem>(myPlayer.tplayer.@private.emblems);
		// Sorts a copy of the player's list, oldest acquisition first, leaving the player data in
		// its order.
		list.Sort(delegate(TEmblem a, TEmblem b)
		          {
			int result = a.createdAt.CompareTo(b.createdAt);
			return result;
		});
		
		for (int i = 0; i < list.Count; ++i)
		{
			TEmblem emblem = list[i];
            ResourceEmblem emblemData = ResourceManager.Get().GetEmblemByID(emblem.dataID);
            // Owned records whose resource data cannot be found get no cell.
            if (emblemData == null)
            {
                continue;
            }
			GameObject emblemGameObject = NGUITools.AddChild(grid.gameObject, emblemCellPrefab);
			EmblemCell emblemCell = emblemGameObject.GetComponent<EmblemCell>();
			emblemCell.Init(emblem.dataID);
			// Placed out of the way until the grid repositions it.
			emblemGameObject.transform.localPosition = new Vector3(0,1000,0);
			NGUITools.SetActive(emblemGameObject, true);
			NGUITools.SetActiveChildren(emblemGameObject, true);

			UISprite	emblemImageSprite 	= emblemCell.emblemSprite;
			emblemImageSprite.atlas 		= DataManager.@get().newEmblemAtlas;
            emblemImageSprite.spriteName 	= emblemData.imageName;
			UILabel 	emblemNameLabel 	= emblemCell.emblemName;
            emblemNameLabel.text 			= emblemData.name;
			UILabel 	createdAtlabel 		= emblemCell.createdAt;
			createdAtlabel.text = string.Format("{0} " + LocalizerUtility.Localized("Get"), Utility.ToDateFromJava(emblem.createdAt));
			emblemCell.SetUsing(_curEmblemId == emblem.dataID);
		}
		
		// Tells the grid to lay out all the new cells on its next update.
		grid.repositionNow = true;
	}
	
	public void Close()
	{
		gameObject.SetActive(false);
	}
	
	public void OnClickUnequip()
	{
		if(_curEmblemId != -1)
		{
            sylefen.EquipEmblem packet = new sylefen.EquipEmblem();
            packet.emblemID = _curEmblemId;
            packet.unequip = true;
            ClientManager.SendPacket(Packet.Type.EQAUL_EMBLEM, packet);
		}
	}
}

/*
 * Lists the special actions of the player's current human avatar that the player holds as valid
 * items. The list is rebuilt only when the avatar ID differs from the last build, so its order
 * survives reopening; the most recently used action comes first. Each entry becomes a button
 * labelled with the action item's name. A click sends a SPECIAL_ACTION_REQUEST when CanAction
 * allows, moves that action to the front, and closes. A null or empty list closes the popup at
 * once.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;
using ProtoBuf; 
using sylefen;

public class Popup_ResultActionList : PopupBase
{
	[SerializeField] GridLayoutGroup _scrollLayout;
	[SerializeField] Button _actionCell;

    List<int> _actions;
    /// <summary>
    /// Starts at -1 so the first UpdateActionList rebuilds, unless the avatar ID is itself -1.
    /// </summary>
    int _lastUnitID = -1;
    
    public override void OnPopupOpen() 
    {
        Utility.SetActive(this, true); 
        UpdateActionList();
        UpdatePanel();
    }

    void UpdateActionList() 
    {
        int humanAvatarID = GameManager.Get().myPlayer.tplayer.@public.humanAvatarID;
        if (_lastUnitID != humanAvatarID)
        {
            // The same avatar keeps the old list and the most-recent-first order set by
            // OnClickAction.
            _lastUnitID = humanAvatarID;
            GetActionList();
        }
    }
    
    void GetActionList()
    {
        ResourceItem item = ResourceManager.Get().getItemByID(_lastUnitID);
        // If no item is found, _actions keeps its previous value, possibly null, and UpdatePanel
        // then closes the popup.
        if(item != null)
        {
            _actions = new List<int>(item.actionIDList);
            _actions.RemoveAll(actionID => GameManager.Get().myPlayer.hasValidItem(actionID) == false);
        }
    }
    
    public void UpdateActions() 
    { 
        UpdateActionList(); 
        // Cells are rebuilt only while the popup is active; otherwise OnPopupOpen draws them
        // later.
        if(Utility.IsActive(this)) UpdatePanel(); 
    }
    
    void UpdatePanel()
    {
        if(_actions == null || _actions.Count == 0)
        {
            OnClose();
            return;
        }
        
        UpdateBackgroundSize();
        ResetScrollLayout();
        AddActions();
    }
    
    void UpdateBackgroundSize()
    {
        RectTransform rt = GetComponent<RectTransform>();
        // Height is 50 units per row plus 20, capped at 381 past 7 rows: 3 actions give 170, and 8
        // or more give 381.
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, _actions.Count > 7 ? 381 : _actions.Count * 50 + 20);
    }
    
    void ResetScrollLayout()
    {
        // Destroy takes effect at the end of the frame, so old children still exist while the new
        // cells are added.
        foreach (Transform child in _scrollLayout.transform) { Destroy(child.gameObject); }
        RectTransform rt = _scrollLayout.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, _actions.Count * 50 + 20);
        // Short lists are centred: 4 actions put the layout at y = -100, and more than 7 fix it at
        // -180.
        _scrollLayout.transform.localPosition = new Vector3(76, _actions.Count > 7 ? -180 : -_actions.Count * 25, 0);
    }
    
    void AddActions()
    {
        for(int i = 0; i < _actions.Count; i++)
        {
			Button cell = Instantiate(_actionCell);
			cell.transform.SetParent(_scrollLayout.transform);
			Utility.SetActive(cell, true);
			cell.transform.localScale = Vector3.one;

            ResourceItem item = ResourceManager.Get().getItemByID(_actions[i]);
            
            Text txt = cell.GetComponent<Text>();
            txt.text = item.name;
            // Index 0 is the most recently used action and is drawn in yellow.
            txt.color = (i == 0) ? Color.yellow : Color.white;

            // The index is stored in the GameObject name and parsed back on click.
            cell.name = i.ToString();
            cell.GetComponent<Button>().onClick.AddListener(() =>
            {
                string objectName = cell.name;
                int objectIndex = 0;
                if(int.TryParse(objectName, out objectIndex))
                {
                    OnClickAction(objectIndex);
                }
            });
        }
    }

	public void OnClickAction(int idx)
	{
		int actionID = _actions[idx];
		
		if(CanAction())
		{
			SpecialActionRequest bp = new SpecialActionRequest();
			bp.actionItemID = actionID;
			ClientManager.SendPacket(Packet.Type.SPECIAL_ACTION_REQUEST, bp);
		}
		
		// The action moves to the front even when CanAction refused the request.
		_actions.Remove(actionID);
		_actions.Insert(0, actionID);
		
		OnClose();
	}
    
    public bool CanAction()
    {
        if(Scene_Game.Get() == null)
        {
            return false;
        }
        
        MyPlayerUnit player = Scene_Game.Get().player;
        
        if(player == null)
        {
            return false;
        }
        
        if(player.isMoving)
        {
            return false;
        }
        
        Dictionary<long, ShotSkillUnit> shotSkills = Scene_Game.Get().shotSkills;
		
		if(shotSkills.ContainsKey(player.id))
		{
			// Actions are blocked while the player's current shot skill is one that
			// IsCheerLeaderBuffSkill reports true for.
			if(shotSkills[player.id].skill.id.IsCheerLeaderBuffSkill())
			{
				return false;
			}
		}
        
        return true;
    }
    
	public void OnClose()
	{
        Close();
	}
}

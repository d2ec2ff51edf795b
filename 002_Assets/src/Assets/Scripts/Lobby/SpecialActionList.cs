/*
 * Builds and shows the pop-up list of special actions for the player's current resource unit. The
 * IDs come from that unit item's actionIDList, filtered to items the local player holds, and are
 * cached until the unit ID changes. ShowList activates the object, refreshes the cache and lays
 * out the scrolling panel. A cell click moves its ID to the front and closes the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialActionList : MonoBehaviour
{
    [SerializeField]
    private UISprite _background;
    [SerializeField]
    private UIDraggablePanel2 _draggablePanel2;
    
    /// <summary>
    /// -1 makes the first UpdateActionList load the list, unless the unit ID is itself -1.
    /// </summary>
    private int _lastUnitID = -1;
    private List<int> _specialActions;

    public void ShowList()
    {
        Utility.SetActive(this, true);
        UpdateActionList();
        UpdatePanel();           
        _background.ResizeCollider();
    }

    private void GetSpecialActionList()
    {
        var item = ResourceManager.Get().getItemByID(_lastUnitID);
        _specialActions = new List<int>();
        if (item != null)
        {
            _specialActions = new List<int>(item.actionIDList);
            // Keeps only actions for which hasValidItem returns true.
            _specialActions.RemoveAll(actionID => !GameManager.Get().myPlayer.hasValidItem(actionID));
        }
    }

    public void CellClicked(int clickedItemID)
    {
        _specialActions.Remove(clickedItemID);
        // Removing first keeps the ID from appearing twice; index 0 is the row drawn in yellow
        // next time.
        _specialActions.Insert(0, clickedItemID);
        OnClose();
    }

    public void UpdateActions()
    {
        UpdateActionList();
        // While hidden, the panel is rebuilt on the next ShowList instead.
        if (Utility.IsActive(this))
            UpdatePanel(); 
    }

    private void UpdateActionList()
    {
        int unitID = Scene_Game.Get().player.resourceUnit;
        if (_lastUnitID != unitID)
        {
            _lastUnitID = unitID;
            GetSpecialActionList();
        }
    }

    private void UpdatePanel()
    {
        if (_specialActions.Count == 0)
        {
            Utility.SetActive(this, false);
            return;
        }
        // Height is 50 per row plus 20, with a 400 cap above six rows. Example: 3 actions give
        // 170, 6 give 320, and 7 or more give 400, and the extra rows scroll.
        _background.SetDimensions(170, _specialActions.Count > 6 ? 400 : _specialActions.Count * 50 + 20);

        _draggablePanel2.Init(
          _specialActions.Count,
          (UIListItem listItem, int index)
              =>
          {
              int itemID = _specialActions[(int)index];
              var cell = listItem.Target.GetComponent<SpecialActionCell>();
              cell.Init(itemID, index, this, _draggablePanel2);
          }, false);

        _draggablePanel2.UpdateFirstPos();
        _draggablePanel2.UpdatePosition();
    }

    /// <summary>
    /// False when there is no player, the player is moving, or the player's entry in shotSkills is
    /// a cheerleader buff skill.
    /// </summary>
    public bool CanAction()
    {
        MyPlayerUnit player = Scene_Game.Get().player;
        if(player == null)
        {
            return false;
        }

        if (Scene_Game.Get() == null)
        {
            return false;
        }
        
        if (player.isMoving)
        {
            return false;
        }

        Dictionary<long, ShotSkillUnit> shotSkills = Scene_Game.Get().shotSkills;
        if (shotSkills.ContainsKey(player.id) && shotSkills[player.id].skill.id.IsCheerLeaderBuffSkill())
        {
            return false;
        }
        return true;
    }

    public void OnClose()
    {
        Utility.SetActive(this, false);
    }
}  // End of class

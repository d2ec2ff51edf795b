/*
 * One row of the special action list: Init shows the item's name, in yellow for the first row, and
 * a click sends a special action request when the list's CanAction allows it.
 */
using UnityEngine;
using sylefen;

public class SpecialActionCell : MonoBehaviour
{
    [SerializeField]
    private UILabel _label;
    private int _itemID;
    private SpecialActionList _specialActionList;

    public void Init(int itemID, int idx, SpecialActionList specialActionList, UIDraggablePanel2 scrollView)
    {
        gameObject.GetComponent<UIDragScrollView>().scrollView = scrollView;
        _itemID = itemID;
        _specialActionList = specialActionList;
        ResourceItem item = ResourceManager.Get().getItemByID(_itemID);
        _label.text = item.name;
        _label.color = (idx == 0) ? Color.yellow : Color.white;
    }

    public void OnClickAction()
    {
        if (_specialActionList.CanAction())
        {
            SpecialActionRequest req = new SpecialActionRequest();
            req.actionItemID = _itemID;
            ClientManager.SendPacket(Packet.Type.SPECIAL_ACTION_REQUEST, req);
        }
        // Runs even when no request was sent, so the list still reorders and closes.
        _specialActionList.CellClicked(_itemID);
    }
}

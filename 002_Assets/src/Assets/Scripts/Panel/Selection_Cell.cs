using UnityEngine;

public class Selection_Cell : MonoBehaviour
{
    public int              index;
    public NPCDialog        dialog;

    public UILabel          label;
    public UISprite         icon;

    public bool             clicked;

    /// <summary>
    /// The first click wins. clicked is never reset here, so the cell selects at most once.
    /// </summary>
    public void OnClick()
    {
        if (clicked)
        {
            return;
        }
        clicked = true;
        dialog.DialogSelect(index);
    }


}

/*
 * On a back press, a closed panel returns false and lets the event pass; an open one closes the
 * lobby info view.
 */
using UnityEngine;

public class GameInfoPanel : PopupPanel
{
    public override bool OnBack()
    {
        if (!isOpen)
        {
            return false;
        }

        Scene_Lobby.Get().OnClickInfoCancel();
        return true;
    }
}

/*
 * On a back press, a closed panel returns false and lets the event pass; an open one cancels room
 * creation in the lobby.
 */
using UnityEngine;

public class CreateRoomPanel : PopupPanel
{
    public override bool OnBack()
    {
        if (!isOpen)
        {
            return false;
        }

        Scene_Lobby.Get().OnCancelCreateRoom();
        return true;
    }
}

/*
 * While open, back calls the scene's clan mark close handler.
 */
using UnityEngine;

public class Panel_ClanMark : PopupPanel
{
    public override bool OnBack()
    {
        if (isOpen == false)
            return false;

		Scene_Clan.Get().OnClickCloseClanMark ();
        return true;
    }
}

/*
 * While open, a back press calls the clan scene's level info close handler and returns true.
 */
using UnityEngine;
using sylefen;

public class Panel_ClanLevelInfo : PopupPanel
{
    public override bool OnBack()
    {
        if (isOpen == false)
            return false;

        Scene_Clan.Get().OnClickClanLevelInfoClose();
        return true;
    }

}

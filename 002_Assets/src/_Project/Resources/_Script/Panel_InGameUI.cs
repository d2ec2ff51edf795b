/// <summary>
/// When open, the back action closes the in-game panel through the settings scene and is reported
/// as handled.
/// </summary>
public class Panel_InGameUI : PopupPanel
{
    public override bool OnBack()
    {
        if (!isOpen)
        {
            return false;
        }
        Scene_Setting.Get().OnClickInGamePanelClose();
        return true;
    }
}

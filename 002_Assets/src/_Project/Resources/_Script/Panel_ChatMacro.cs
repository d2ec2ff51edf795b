/// <summary>
/// When open, hands the back action to the settings scene to close the chat macro panel and reports
/// it as handled.
/// </summary>
public class Panel_ChatMacro : PopupPanel
{
    public override bool OnBack()
    {
        if (!isOpen)
        {
            return false;
        }
        Scene_Setting.Get().OnCloseChatMacro();
        return true;
    }
}

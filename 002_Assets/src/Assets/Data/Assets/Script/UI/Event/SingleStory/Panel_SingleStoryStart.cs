/*
 * Start screen for a single-story episode, offering a new game or a load of saved progress.
 * Refresh fills the shared episode display and dims the load controls when no save exists. Each
 * click handler returns early while the single game dialog is open. Start and load read the room's
 * single-story mode info and open that dialog in a matching state. A start with no save skips the
 * dialog and sends a START_GAME packet directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class Panel_SingleStoryStart : Panel_SingleStoryWaitingUIBase
{
    [SerializeField]
    private Button _loadBtn;
    [SerializeField]
    private Image _loadIcon;
    [SerializeField]
    private Image _loadBg;
    [SerializeField]
    private Text _loadText;

    [SerializeField]
    private Sprite LOAD_ENABLED_ICON;
    [SerializeField]
    private Sprite LOAD_DISABLED_ICON;

    public void Refresh(SingleStoryConstants.Episode episode, bool hasSaveData)
    {
        // Calls the base one-argument overload, which fills the title, stars, best time and coins.
        Refresh(episode);

        _loadBtn.interactable = hasSaveData;
        _loadIcon.sprite = hasSaveData ? LOAD_ENABLED_ICON : LOAD_DISABLED_ICON;
        // Without save data, the text and icon drop to half opacity and the background becomes
        // fully transparent.
        var color = hasSaveData ? Color.white : new Color(1, 1, 1, 0.5f);
        _loadText.color = color;
        _loadIcon.color = color;
        _loadBg.color = hasSaveData ? Color.white : new Color(1, 1, 1, 0);
    }

    public void OnClickBook()
    {
        // Ignored while the single game dialog is active, so the episode book cannot open over it.
        if (Scene_Game.Get().SingleGamePanelPanel.isActiveAndEnabled) return;
        Scene_Game.Get().singleStoryModeSelectPanel.Open(false, true);
    }

    public void OnClickSingleStartGame()
    {
        if (Scene_Game.Get().SingleGamePanelPanel.isActiveAndEnabled) return;
        Room room = Scene_Game.Get().room;
        if (room != null && room.modeManager is Mode39Manager_SINGLE_STORY)
        {
            // When a save exists, starting goes through the dialog in START_BUT_HAS_LOAD state
            // instead of starting at once.
            if (((Mode39Manager_SINGLE_STORY) room.modeManager).GetModeInfo().hasSaveData)
            {
                Scene_Game.Get().SingleGamePanelPanel.OnShow(true, Panel_SingleGamePanel.PanelType.START_BUT_HAS_LOAD);
            }
            else
            {
                SendSingleGameStartCondition(true);
            }
        }
    }

    public void OnClickSingleLoadGame()
    {
        if (Scene_Game.Get().SingleGamePanelPanel.isActiveAndEnabled) return;
        Room room = Scene_Game.Get().room;
        if (room != null && room.modeManager is Mode39Manager_SINGLE_STORY)
        {
            Mode39Manager_SINGLE_STORY.ModeInfo modeInfo = ((Mode39Manager_SINGLE_STORY) room.modeManager).GetModeInfo();
            if (modeInfo != null && modeInfo.hasSaveData)
            {
                // normalQuit picks the NORMAL_QUIT_LOAD or COST_NEED_LOAD dialog state; without
                // save data the click does nothing.
                if (modeInfo.normalQuit)
                {
                    Scene_Game.Get().SingleGamePanelPanel.OnShow(true, Panel_SingleGamePanel.PanelType.NORMAL_QUIT_LOAD);
                }
                else
                {
                    Scene_Game.Get().SingleGamePanelPanel.OnShow(true, Panel_SingleGamePanel.PanelType.COST_NEED_LOAD);
                }
            }
        }
    }

    private void SendSingleGameStartCondition(bool isSingleStart)
    {
        var packet = new sylefen.Packet { type = sylefen.Packet.Type.START_GAME };
        var startGame = new sylefen.StartGame();
        // The StartGame payload is attached to the packet through Utility.AppendValue before
        // sending.
        startGame.isSingleStart = isSingleStart;
        Utility.AppendValue(packet, startGame);
        ClientManager.SendPacket(packet, true);
    }
}

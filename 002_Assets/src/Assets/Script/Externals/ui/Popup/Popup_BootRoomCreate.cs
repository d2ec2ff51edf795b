/*
 * Lets the player choose a password and a player limit for a new booth room and sends a
 * CREATE_BOOTHROOM packet for it. Initialize fills the limit list with the mode's limits in
 * reverse order. OK closes the booth lobby, restores the game controls, then sends the packet and
 * closes this popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using sylefen;

public class Popup_BoothRoomCreate : PopupBase
{
    [SerializeField] private InputField _passwordInputField;
    [SerializeField] private ScrollableListUGUI _playerLimit;

    private int _mode;

    public void Initialize(int mode)
    {
        _mode = mode;

        List<string> limits = new List<string>();
        int[] playerLimits = Constants.Mode.GetPlayerLimits(mode);
        for (int i = 0; i < playerLimits.Length; i++)
        {
            // Reversed, so limits {2, 4, 8} are listed as 8, 4, 2.
            limits.Add(string.Format("{0}", playerLimits[playerLimits.Length - 1 - i]));
        }
        _playerLimit.Initialize(limits);
    }

    public void OnClickOkButton()
    {
        Singleton<PopupManager>.Get().Close(PopupManager.Type.Popup_BoothLobby);

        Scene_Game.Get().SetController(true);
        Scene_Game.Get().SetSkillBtn(true);
        Scene_Game.Get().npcDialog.HideDialog();
        SendPostCreateRoom();
    }

    void SendPostCreateRoom()
    {
        Packet packet = new Packet();
        packet.type = Packet.Type.CREATE_BOOTHROOM;
        CreateBoothRoom createPacket = new CreateBoothRoom();
        createPacket.secret = _passwordInputField.text.Trim();
        createPacket.mode = _mode;

        int temp = 0;
        // If the selected text is not a number, playerLimit keeps whatever value CreateBoothRoom
        // starts with.
        if(int.TryParse(_playerLimit.GetSelectedText().text.Trim(), out temp))
        {
            createPacket.playerLimit = temp;
        }
        Utility.AppendValue(packet, createPacket);
        ClientManager.SendPacket(packet);
        Close();
    }
}

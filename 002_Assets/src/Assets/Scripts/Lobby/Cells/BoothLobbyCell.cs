/*
 * Shows one booth room in the booth lobby list and joins it when clicked. A room with a secret
 * shows a lock image and asks for a password before the join request is sent. After sending, the
 * booth lobby popup closes and game controls come back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using sylefen;


public class BoothLobbyCell : MonoBehaviour {
  [SerializeField]
  private Image _secretRoomImage;

  [SerializeField]
  private Text _roomInfoText;

  private TRoomStub _room;

  public void Initialize(TRoomStub room)
  {
    _room = room;

    // Hidden here because Refresh only ever turns it on, so a reused cell would otherwise keep the
    // icon from an earlier secret room.
    Utility.SetActive(_secretRoomImage, false);

    Refresh();
    
    gameObject.SetActive(true);
  }

  public void Refresh()
  {
    if (_room.hasSecret)
    {
      Utility.SetActive(_secretRoomImage, true);
    }

    // For example, room "Hall" with 3 of 8 players reads "Hall (3/8)".
    _roomInfoText.text = string.Format("{0} ({1}/{2})", _room.name, _room.players, _room.maxPlayers);
  }

  public void OnClick()
  {
    if (_room.hasSecret)
    {
      // The entered password goes into the join request as its secret.
      Popup_BoothInput.Show(LocalizerUtility.Localized("PasswordPlease"), (password) =>
      {
        SendJoinBoothRoom(password);
      });
    }
    else
    {
      SendJoinBoothRoom();
    }
  }

  private void SendJoinBoothRoom(string secret = null)
  {
    Packet packet = new Packet();
    packet.type = Packet.Type.C2S_JOIN_BOOTH_ROOM;

    JoinBoothRoom answer = new JoinBoothRoom();

    answer.roomID = _room.id;
    // These joins come from the list, never from an invite.
    answer.joinByInvite = false;
    answer.secret = secret;

    packet.AppendValue(answer);
    ClientManager.SendPacket(packet, true);

    // The request is sent before any reply arrives, so the popup closes and the controller, skill
    // button and NPC dialog are restored right away.
    Singleton<PopupManager>.Get().Close(PopupManager.Type.Popup_BoothLobby);

    Scene_Game.Get().SetController(true);
    Scene_Game.Get().SetSkillBtn(true);
    Scene_Game.Get().npcDialog.HideDialog();
  }
}

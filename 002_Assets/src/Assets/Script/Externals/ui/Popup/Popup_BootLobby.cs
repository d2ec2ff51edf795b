/*
 * Shows the booth rooms of one mode and asks the server for them every five seconds. Initialize
 * sets the title, turns off the player controller and skill button, and starts the polling
 * coroutine. The rooms property is public, and Refresh rebuilds one cell per room from it.
 * Quitting directly or through the back button closes the popup, restores those controls and hides
 * the NPC dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using sylefen;

public class Popup_BoothLobby : PopupBase
{
    [SerializeField]
    private Text _boothNameText;

    [SerializeField]
    private GridLayoutGroup _scrollLayout;

    [SerializeField]
    private BoothLobbyCell _BoothLobbyCell;

    private List<TRoomStub> _rooms;

    public List<TRoomStub> rooms
    {
        get { return _rooms; }
        set { _rooms = value; }
    }

    private int _mode;

    private RectTransform _scrollRT;

    public void Initialize(int mode)
    {
        this._mode = mode;
        this._boothNameText.text = Localizer.GetModeName(mode);
        Scene_Game.Get().SetController(false);
        Scene_Game.Get().SetSkillBtn(false);
        StartCoroutine(LobbyInfoUpdate());
    }


    public void Refresh()
    {
        foreach (Transform child in _scrollLayout.transform)
        {
            Destroy(child.gameObject);
        }

        if (_rooms == null)
        {
            return;
        }

        _scrollRT = _scrollLayout.GetComponent<RectTransform>();
        // Height is 55 units per room plus one extra row, e.g. 4 rooms gives (4 + 1) * 55 = 275.
        _scrollRT.sizeDelta = new Vector2(_scrollRT.sizeDelta.x, (_rooms.Count + 1) * 55);

        for (int i = 0; i < _rooms.Count; i++)
        {
            BoothLobbyCell cell = Instantiate(_BoothLobbyCell);
            cell.transform.SetParent(_scrollLayout.transform);
            cell.SetActive(true);
            cell.transform.localScale = Vector3.one;
            cell.gameObject.SetActive(true);
            cell.Initialize(_rooms[i]);
        }
    }

    /// <summary>
    /// Loops until the component's GameObject is deactivated or destroyed, since Unity stops
    /// coroutines then.
    /// </summary>
    IEnumerator LobbyInfoUpdate()
    {
        while (true)
        {
            SendGetBoothRoomsPacket();
            yield return new WaitForSeconds(5f);
        }
    }

    void SendGetBoothRoomsPacket()
    {
        Packet packet = new Packet();
        packet.type = Packet.Type.GET_ROOMS;
        GetRooms getPacket = new GetRooms();

        //to avoid duplicated room data copy
        if (_rooms != null)
            for (int i = 0; i < _rooms.Count; i++)
            {
                getPacket.oldRooms.Add((int)_rooms[i].id);
            }
        // speficMode limits the request to this popup's mode.
        getPacket.speficMode = _mode;
        Utility.AppendValue(packet, getPacket);
        ClientManager.SendPacket(packet);
    }

    public void OnClickCreateBoothRoom()
    {
        // The create popup opens on top of the lobby, and its OK handler closes the lobby by type.
        Popup_BoothRoomCreate popup = Singleton<PopupManager>.Get().OpenFromPrefab<Popup_BoothRoomCreate>(PopupManager.Type.Popup_BoothRoomCreate, false);
        popup.Initialize(_mode);
    }

    public void OnClickQuit()
    {
        Close();

        foreach (Transform child in _scrollLayout.transform)
        {
            Destroy(child.gameObject);
        }
        Scene_Game.Get().SetController(true);
        Scene_Game.Get().SetSkillBtn(true);
        Scene_Game.Get().npcDialog.HideDialog();
    }

    //for popup manager to handle back button
    public override bool OnBack()
    {
        OnClickQuit();
        return true;
    }
}

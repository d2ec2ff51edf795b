/*
 * Holds the widgets and room data for one lobby room entry. SetEvent shows and animates the event
 * marker or hides and stops it, and a click sends the room to the lobby scene.
 */
using UnityEngine;

public class RoomCell : MonoBehaviour
{
    public UILabel nameLabel;
    public UISprite background;
    public UILocalizedSprite localizedBackground;
    public UIDragScrollView dragScrollView;
    public UISprite locked;
    public UISprite vip;
    public UITexture modeImage;
    public UILabel voteLabel;
    public UISprite recommend;
    public GameObject eventSprite;
    public UISpriteController eventSpriteAnim;
    public UILabel ClanLabel;
    public GameObject ClanObject;
    public UILabel EventRoomCountLabel;
    public UILabel difficultyLabel;
    public Scene_Lobby scene;
    public long roomID;
    public int voteCount;
    public string roomName;
    public string masterName;
    public string customRoomMasterName;
    public int nowPlayers;
    public int maxPlayers;
    public bool isCustom;

    public void SetEvent(bool value)
    {
        if (value)
        {
            eventSprite.SetActive(value);
            eventSpriteAnim.Play("EventModeAnim");
        }
        else
        {
            eventSprite.SetActive(value);
            eventSpriteAnim.Stop();
        }
    }

    /// <summary>
    /// The report panel gets the custom master name for custom rooms and the master name otherwise.
    /// Only custom rooms fill the enter panel, and both panels are filled before onClickRoomCell
    /// runs.
    /// </summary>
    public void onClickCell()
    {
        scene.reportPanel.SetRoomInfo(roomID, roomName, isCustom ? customRoomMasterName : masterName);
        if (isCustom)
            scene.customRoomEnterPanel.SetRoomInfo(roomName, customRoomMasterName, nowPlayers, maxPlayers, voteCount);
        scene.onClickRoomCell(roomID, isCustom);
    }


}

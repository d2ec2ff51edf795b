/*
 * Popup that shows a custom room's details before joining it. SetRoomInfo must come before Show:
 * Show stores the scene, room id and invite flag, then Refresh either fills the labels or, with no
 * info yet, joins at once. OK sends the join through the lobby scene and hides the popup; Cancel
 * and Back only hide it.
 */
using UnityEngine;

public class Panel_CustomRoomEnter : PopupPanel
{
  #region VARIABLE
  [SerializeField]
  private UILabel roomInfo;

  [SerializeField]
  private UILabel roomName;

  [SerializeField]
  private UILabel likeLabel;

  [SerializeField]
  private UISprite likeIcon;

  /// <summary>
  /// Created by the first SetRoomInfo and then reused and overwritten on later calls, so it stays
  /// set after the first room.
  /// </summary>
  private CustomRoomInfo _customRoomInfo;

  private Scene_Lobby _scene;
  private long _roomID;
  private bool _byinvite;
  #endregion



  #region METHOD
  public void Show(Scene_Lobby scene, long roomID, bool byinvite)
  {
    _scene = scene;
    _roomID = roomID;
    this._byinvite = byinvite;
    gameObject.SetActive(true);
    Refresh();
  }

  private void Refresh()
  {
    // With no room info, the popup is skipped: the join request goes out and the popup is hidden.
    if (_customRoomInfo == null)
    {
      OnClickOK();
      return;
    }
    roomInfo.text = string.Format(LocalizerUtility.Localized(CUSTOM_ROOM_INFO),
                                  _customRoomInfo.masterName,
                                  _customRoomInfo.nowPlayers,
                                  _customRoomInfo.maxPlayers);
    roomName.text = _customRoomInfo.roomName;
    likeLabel.text = _customRoomInfo.like.ToString();
    // The icon moves 13 left for each digit of the like count: 5 likes gives -13, 120 likes gives
    // -39.
    likeIcon.transform.localPosition = new Vector3(-13 * likeLabel.text.Length, likeIcon.transform.localPosition.y,
                                                   likeIcon.transform.localPosition.z);
  }

  public void SetRoomInfo(string name, string masterName, int nowPlayers, int maxPlayers, int like)
  {
    if (_customRoomInfo == null)
    {
      _customRoomInfo = new CustomRoomInfo();
    }
    _customRoomInfo.roomName = name;
    _customRoomInfo.masterName = masterName;
    _customRoomInfo.nowPlayers = nowPlayers;
    _customRoomInfo.maxPlayers = maxPlayers;
    _customRoomInfo.like = like;
  }

  #region BUTTON_EVENT
  public void OnClickReportBtn()
  {
    if (_scene != null)
    {
      _scene.reportPanel.Show(Panel_Report.ReportType.ROOM_REPORT);
    }
  }

  public void OnClickOK()
  {
    if (_scene != null)
    {
      // Joins with the room id and invite flag saved in Show; nothing is sent if Show was never
      // given a scene.
      _scene.sendJoinRoom(_roomID, null ,_byinvite, null);
    }
    gameObject.SetActive(false);
  }

  public void OnClickCancel()
  {
    this.gameObject.SetActive(false);
  }

  public override bool OnBack()
  {
    // Returns false when closed so the back press goes to someone else; otherwise it closes and
    // consumes it.
    if (!isOpen)
      return false;

    OnClickCancel();

    return true;
  }
  #endregion
  #endregion
  
  

  #region LOCALIZED
  private static string CUSTOM_ROOM_INFO = "Custom_Room_Info";
  #endregion



  #region CUSTOM_CLASS
  public class CustomRoomInfo
  {
    public string roomName;
    public string masterName;
    public int nowPlayers;
    public int maxPlayers;
    public int like;
  }
  #endregion
}

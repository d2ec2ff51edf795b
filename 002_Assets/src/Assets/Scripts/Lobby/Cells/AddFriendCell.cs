/*
 * Shows one player in the add-friend popup list: name, level and a medal chosen by level.
 * Initialize stores the player and the owning Popup_AddFriend, then fills the widgets. The button
 * asks for confirmation first; only the confirm action sends the ADD_FRIEND request and reports
 * the player id back to the parent popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using sylefen;

public class AddFriendCell : MonoBehaviour
{
  [SerializeField]
  private Image _medal;

  [SerializeField]
  private Text _level;

  [SerializeField]
  private Text _name;

  [SerializeField]
  private Button _addFriendButton;

  private TPlayer _tPlayer;
  private Popup_AddFriend _parent;

  public void Initialize(TPlayer tPlayer, Popup_AddFriend parent)
  {
    _tPlayer = tPlayer;
    _parent = parent;
    Refresh();
  }

  public void Refresh()
  {
    _name.text = _tPlayer.@public.name;
    _level.text = string.Format("Lv.{0}", _tPlayer.@public.level);

    Sprite medalSprite = null;
    // The medal key is the level clamped to 1..100 as text, so level 0 looks up "1" and level 150
    // looks up "100".
    ResourceManager.Get().medalSprites.TryGetValue(Math.Min(100, Math.Max(1, _tPlayer.@public.level)).ToString(), out medalSprite);
    if (medalSprite != null)
    {
      _medal.sprite = medalSprite;
    }
    else
    {
      // With no sprite for that key, the medal is hidden rather than left showing an old sprite.
      _medal.gameObject.SetActive(false);
    }
  }

  public void OnClickAddFriend()
  {
    Popup_TwoBtn.Show(string.Format(LocalizerUtility.Localized(MESSAGE_ADD_FRIEND),
          _tPlayer.@public.name), () =>
          {
            // Runs only from the popup's action: it sends the request, then lets the parent react
            // to this player id.
            var packet = new sylefen.Packet();
            packet.type = Packet.Type.ADD_FRIEND;

            var addFriend = new sylefen.AddFriend();
            addFriend.playerID = _tPlayer.id;
            packet.AppendValue(addFriend);

            ClientManager.SendPacket(packet, true);

            _parent.OnClickAddFriend(_tPlayer.id);
          });
  }


  #region MESSAGE
  private const string MESSAGE_ADD_FRIEND = "MessageAddFriend";
  #endregion
}

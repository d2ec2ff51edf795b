/*
 * Alert listing the player's two-way friends so one can be invited to the room. initialize sets up
 * the base alert and then fills the scroll view. Each row gets this panel so it can close it after
 * an invite.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using sylefen;

public class Panel_FriendInvite : Panel_Alert
{
	public UIDraggablePanel2 scrollView;
	public GameObject friendInviteCell;

  private Scene_Base scene;

	public override void initialize(string message, ButtonType buttonType = ButtonType.OKAY, Callback callback = null, string okLabel = null, string noLabel = null)
	{
		base.initialize(message, buttonType, callback);
    reload();
	}

  public void setScene(Scene_Base scene)
  {
    this.scene = scene;
  }

	private void reload()
	{
    //친구가 없음
    if (GameManager.Get().myPlayer.mTFriends == null)
    {
      // With no friend list, the panel closes through onOK, which also reports 1 to the callback.
      onOK();
      return;
    }

    //친구를 얻는코드
    List<TPlayer> friends = GameManager.Get().myPlayer.mTFriends
      .FindAll((TPlayer tplayer) => { return tplayer.friend.biFriend; });
	  
    //스크롤뷰에 genreal하는 코드        
    scrollView.Init(friends.Count, (UIListItem item, int index) =>
    {                  
      // Rows are reused, so each bind resets the cell for the friend at this index.
      var instance = item.Target;
      TPlayer tplayer = friends[index];
      
      FriendInviteCell cell = instance.GetComponent<FriendInviteCell>();
      cell.init(scrollView, this, tplayer);                  
    }, false);
  }
}

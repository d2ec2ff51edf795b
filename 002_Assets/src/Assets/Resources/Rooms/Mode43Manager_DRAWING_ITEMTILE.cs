/*
 * Runs a drawing room mode. Begin state 3 zooms the camera out to size 400 and loads the mode's
 * BGM list, and every other begin state sets size 200. A started room reports 400 as its default
 * camera size and offers skills 500 and 502. Both exiting and placing item tiles depend on whether
 * the local player is the room master.
 */
using sylefen;

public class Mode43Manager_DRAWING_ITEMTILE : ModeManagerBase
{
	public readonly string[] CUR_BGM_LIST = new string[] { "BGM_XMAS_2017", "BGM_XMAS_NEW", "BGM_XMAS" };
	
	public Mode43Manager_DRAWING_ITEMTILE(Room room) : base(room) { }

	public override void HandleBeginState(int state)
	{
		base.HandleBeginState(state);
		if (state == 3)
		{
			this.scene.followCamera.GetCamera.orthographicSize = 400f;
			this.scene.BGMPanel.SetBGMList(CUR_BGM_LIST); 
		}
		else
		{
			this.scene.followCamera.GetCamera.orthographicSize = 200f;
		}
	}

	public override ResourceSkill[] GetSkills()
	{
		if (!this.room.isStarted)
		{
			return new ResourceSkill[2];
		}
		return new ResourceSkill[]
		{
			ResourceManager.Get().getSkillByID(500),
			ResourceManager.Get().getSkillByID(502)
		};
	}

	public override void GetMaskInfo(ref float range, ref CircleMask.Type maskType, ref bool showQuad, ref bool enableMask)
	{
		base.GetMaskInfo(ref range, ref maskType, ref showQuad, ref enableMask);
		range = -1f;
		showQuad = false;
	}

	public override bool OnClickIngameExit()
	{
		// The room master gets a popup that sends END_GAME for the whole room, and every other
		// player gets a popup that leaves the room. True is returned in both cases.
		if (GameManager.Get().myPlayer.id == this.room.troom.masterPlayerID)
		{
			Popup_TwoBtn.Show(LocalizerUtility.L("IngameReturnToWaiting"), delegate ()
			{
				ClientManager.SendPacket(Packet.Type.END_GAME, new EndGame());
			}, null, null, null, null);
		}
		else
		{
			Popup_TwoBtn.Show(LocalizerUtility.L("IngameExitAlert"), delegate ()
			{
				this.scene.OnClickLeaveRoom();
			}, null, null, null, null);
		}
		return true;
	}

	public override bool ItemtilePutable()
	{
		// A player who is not the master may place tiles only while the drawing panel's decorable
		// flag is on. Otherwise a center label is shown and false is returned.
		if (GameManager.Get().myPlayer.id != this.room.troom.masterPlayerID && !this.scene.DrawingPanel.decorable)
		{
			this.scene.ShowCenterLabel(LocalizerUtility.L("NeedMasterDecorableOn"), 37);
			return false;
		}
		return true;
	}

	public override float GetDefaultCameraSize()
	{
		if (this.room.isStarted) return 400f;
		return base.GetDefaultCameraSize();
	}
}

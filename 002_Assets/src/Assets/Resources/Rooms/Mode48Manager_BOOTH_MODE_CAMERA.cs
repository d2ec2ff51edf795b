/*
 * On the first successful action by the local player, turns the current player to face (0,1) and
 * follows them at camera size 150.
 */
using UnityEngine;

public class Mode48Manager_BOOTH_MODE_CAMERA : BoothModeManagerBase
{
	public Mode48Manager_BOOTH_MODE_CAMERA(Room room) : base(room) { }

	protected override void ShowSuccessAction()
	{
		if (this.actionCount == 1 && this.isMePlaying)
		{
			this._nowPlayingPlayer.gameDirection = new Vector2(0f, 1f);
			base.SetFollowCamera(this._nowPlayingPlayer.gameObject, 150f);
		}
	}
}

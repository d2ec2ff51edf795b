/*
 * On the first successful action by the local player, turns the current player to face (0,1).
 */
using UnityEngine;

public class Mode47Manager_BOOTH_MODE_SOCCER : BoothModeManagerBase
{
	public Mode47Manager_BOOTH_MODE_SOCCER(Room room) : base(room) { }

	protected override void ShowSuccessAction()
	{
		if (this.actionCount == 1 && this.isMePlaying)
		{
			this._nowPlayingPlayer.gameDirection = new Vector2(0f, 1f);
		}
	}
}

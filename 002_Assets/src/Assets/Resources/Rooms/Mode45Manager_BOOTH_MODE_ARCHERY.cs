/*
 * Runs an archery booth. When the game is ready, the local playing player's camera is fixed on the
 * terrain's CAM_POS object. When a unit with data id 2691 is hit, an effect is marked and the
 * camera follows that unit at size 150. After the result, skill effect 1084 is removed from the
 * current player.
 */
using UnityEngine;

public class Mode45Manager_BOOTH_MODE_ARCHERY : BoothModeManagerBase
{
	private const int ATTACKED_DATA = 2691;

	public Mode45Manager_BOOTH_MODE_ARCHERY(Room room) : base(room) { }

	public override void GameReady()
	{
		base.GameReady();
		if (this.isMePlaying)
		{
			Vector3 objectPos = this.scene.terrain.GetObjectPos("CAM_POS");
			this.scene.followCamera.SetFix(true, objectPos);
		}
	}

	public override bool HandleUnitAttacked(MovableUnit attacker, MovableUnit attacked, int skillId)
	{
		if (attacked.unitInfo.@base.dataID == ATTACKED_DATA && this.isMePlaying)
		{
			this.scene.isDuringEffect = true;
			base.SetFollowCamera(attacked.gameObject, 150f);
		}
		return base.HandleUnitAttacked(attacker, attacked, skillId);
	}

	public override void GameResultAction()
	{
		base.GameResultAction();
		this._nowPlayingPlayer.RemoveSkillEffect(1084);
	}

	protected override void ShowSuccessAction()
	{
		// Action 1 does nothing. On action 2, success and fail both turn the local player to face
		// (0,1).
		if (this.actionCount == 1)
        {
        }
		else if (this.actionCount == 2 && this.isMePlaying)
		{
			this._nowPlayingPlayer.gameDirection = new Vector2(0f, 1f);
		}
	}

	protected override void ShowFailAction()
	{
		if (this.actionCount == 1)
        {
        }
		else if (this.actionCount == 2 && this.isMePlaying)
		{
			this._nowPlayingPlayer.gameDirection = new Vector2(0f, 1f);
		}
	}
}

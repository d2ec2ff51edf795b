/*
 * Runs a baseball booth that keeps one bat effect from skill 1107 on the current player. The
 * effect is made when the game is ready and when a player joins in state 1 or 2, and it is
 * destroyed after the result. batEffect holds the live effect between these calls.
 */
using PathologicalGames;

public class Mode46Manager_BOOTH_MODE_BASEBALL : BoothModeManagerBase
{
	private SkillEffect batEffect;

	public Mode46Manager_BOOTH_MODE_BASEBALL(Room room) : base(room) { }

	public override void GameReady()
	{
		base.GameReady();
		if (this.isMePlaying)
		{
			this.scene.SetController(false);
		}
		this.MakeBatSkill();
	}

	public override void GameResultAction()
	{
		base.GameResultAction();
		this.ResetBatSkill();
	}

	private void ResetBatSkill()
	{
		if (this.batEffect != null)
		{
			SpawnPool skillPool = PoolManager.Pools["SkillEffect"];
			// Returns the effect's transform to the "SkillEffect" pool for the current player.
			Scene_Game.Get().DestroySkill(skillPool, this.batEffect.skillTransform, this._nowPlayingPlayer);
		}
		this.batEffect = null;
	}

	private void MakeBatSkill()
	{
		// Clearing first means a repeated call does not leave an old effect behind. If the player
		// already has the effect, none is created and batEffect stays null.
		this.ResetBatSkill();
		if (this._nowPlayingPlayer != null)
		{
			ResourceSkill skillByID = ResourceManager.Get().getSkillByID(1107);
			if (skillByID == null)
			{
				return;
			}
			if (!this._nowPlayingPlayer.HasSkillEffectByID(skillByID.id))
			{
				UnityEngine.Transform t = Scene_Game.Get().ShowEffect(skillByID, this._nowPlayingPlayer, null, null, true);
				this.batEffect = this._nowPlayingPlayer.GetSkillEffect(t);
			}
		}
	}

	public override void HandlePlayerJoined()
	{
		if (this.state == 1 || this.state == 2)
		{
			this.MakeBatSkill();
		}
	}
}

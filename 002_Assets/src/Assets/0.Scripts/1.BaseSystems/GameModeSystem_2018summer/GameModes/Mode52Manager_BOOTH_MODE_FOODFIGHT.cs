/*
 * Runs a food-fight booth mode on the playing client. During round 1's run, Update pushes the
 * player right every frame and fires skill 1133 on frames where the whole-number x position
 * changed. OnEat times each call against the previous one, and two calls under 0.1 s apart fire
 * skill 1119 and stun the player for 1.5 s.
 */
using UnityEngine;

/// <summary>
/// [자연스럽게]
/// </summary>
public class Mode52Manager_BOOTH_MODE_FOODFIGHT : BoothModeManagerBase
{
    private int lastXPos;
    /// <summary>
    /// Starts at -1 so the first OnEat measures a large gap and never stuns.
    /// </summary>
    private float last = -1;

    public Mode52Manager_BOOTH_MODE_FOODFIGHT(Room room) : base(room)
    {
    }

    public override void GameReady()
    {
        base.GameReady();
        if (isMePlaying)
        {
            Scene_Game.Get().SetController(false);
        }
    }

    public override void Update(float dt)
    {
        base.Update(dt);
        bool skill = false;
        if (isMePlaying)
        {
            // Truncation makes the skill fire once per whole unit crossed: x going from 10.9 to
            // 11.2 changes 10 to 11. lastXPos also updates outside the run.
            int xPos = (int)scene.player.gamePosition.x;
            if (xPos != lastXPos)
            {
                skill = true;
            }

            lastXPos = xPos;
        }

        if (_state == BoothStateType.State1Run && isMePlaying)
        {
            scene.player.go(new Vector2(1, 0));
            if (skill)
            {
                scene.player.ShootSkill(1133, scene.player.unitInfo.id, default(Vector2), default(Vector2));
            }
        }
    }

    public void OnEat()
    {
        if (_state != BoothStateType.State1Run) return;

        if (!isMePlaying)
            return;

        // Updated on every accepted call, so a quick third call is measured against the second.
        float time = Time.time;
        float t = time - last;
        last = time;

        if (t < 0.1f)
        {
            if (isMePlaying)
            {
                scene.player.ShootSkill(1119, scene.player.unitInfo.id, default(Vector2), default(Vector2));
            }

            scene.player.SelfStun(1.5f, true);
        }
    }

    protected override void ShowSuccessAction()
    {
        if (actionCount == BoothActiontType.Action1)
        {
            if (isMePlaying)
            {
                _nowPlayingPlayer.gameDirection = new Vector2(0, 1);
                SetFollowCamera(_nowPlayingPlayer.gameObject, 150);
            }
        }
    }
}

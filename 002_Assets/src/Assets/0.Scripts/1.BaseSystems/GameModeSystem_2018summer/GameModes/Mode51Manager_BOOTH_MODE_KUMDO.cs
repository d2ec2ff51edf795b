/*
 * Adjusts the local view for a two-step booth mode. On ready the playing client's controller is
 * turned off. In the base success and fail callbacks, chosen by the current actionCount, the
 * player is turned to face up and the camera is followed or reset.
 */
using UnityEngine;

/// <summary>
/// [응원하기] 1점
/// [머리내리기] 2점
/// </summary>
public class Mode51Manager_BOOTH_MODE_KUMDO : BoothModeManagerBase
{
    public Mode51Manager_BOOTH_MODE_KUMDO(Room room) : base(room)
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

    protected override void ShowFailAction()
    {
        if (actionCount == BoothActiontType.Action1)
        {
            if (isMePlaying)
            {
                _nowPlayingPlayer.gameDirection = new Vector2(0, 1);
                // A first-step failure follows the player at camera size 150, while a second-step
                // failure restores the default camera.
                SetFollowCamera(_nowPlayingPlayer.gameObject, 150);
            }
        }
        else if (actionCount == BoothActiontType.Action2)
        {
            if (isMePlaying)
            {
                SetFollowCameraDefault();
            }
        }
    }

    protected override void ShowSuccessAction()
    {
        if (actionCount == BoothActiontType.Action1)
        {
        }
        else if (actionCount == BoothActiontType.Action2)
        {
            if (isMePlaying)
            {
                _nowPlayingPlayer.gameDirection = new Vector2(0, 1);
            }
        }
    }
}

/*
 * Each LateUpdate writes the current room's clock or progress into one label. During game or
 * compensation, or while a booth mode manager is in its START state, it shows a countdown;
 * otherwise it shows a stage or round counter. The booth check also caches the mode manager, which
 * the countdown then reads for its timer.
 */
using UnityEngine;

public class RoundTimeBar : MonoBehaviour
{
    [SerializeField] private UILabel _label;

    private BoothModeManagerBase boothModeManager;

    void LateUpdate()
    {
        var room = Scene_Game.Get().room;

        if (room.state == Room.State.Game || room.state == Room.State.Compensation || IsCanShowBoothModeTimer(room.mode))
        {
            if (this.UseFloatTime(room.mode))
            {
                // The || above skips the booth check when the room state already matches, so this
                // field may hold the manager cached in an earlier frame.
                float timer = Constants.Mode.IsBoothMode(room.mode) && boothModeManager != null ? boothModeManager.gameTimer : room.timer;
                float value = Mathf.Max(0, timer);
                // Minutes, seconds and tenths, e.g. 75.5 gives "1:15:5".
                _label.text = string.Format("{0}:{1:00}:{2}", (int)(value / 60), (int)(value % 60), (int)((value - (int)value) * 10));
                _label.color = room.mode == (int)Constants.Room.Mode.Winter_Event ? Color.white : new Color(1, 0.25882354f, 0);
            }
            else
            {
                int value = (int)System.Math.Max(0, room.timer);
                _label.text = string.Format("{0}:{1:00}", value / 60, value % 60);
                // Turns red at five seconds or fewer.
                _label.color = value <= 5 ? Color.red : Color.white;
            }
        }
        else if (this.UseStage(room.mode))
        {
            // Shown one lower than the round, e.g. round 3 of 4 gives "STAGE 2 / 3".
            _label.text = string.Format("STAGE {0} / {1}", room.troom.round - 1, room.troom.maxRound - 1);
        }
        else
        {
            _label.text = string.Format("ROUND {0} / {1}", room.troom.round, room.troom.maxRound);
        }
    }

    private bool UseFloatTime(int mode)
    {
        return mode == (int)Constants.Room.Mode.Sportsmate
            || mode == (int)Constants.Room.Mode.Winter_Event
            || Constants.Mode.IsBoothMode(mode);
    }

    private bool UseStage(int mode)
    {
        return mode == (int)Constants.Room.Mode.Sportsmate;
    }

    private bool IsCanShowBoothModeTimer(int mode)
    {
        if (!Constants.Mode.IsBoothMode(mode))
        {
            return false;
        }

        var room = Scene_Game.Get().room;
        this.boothModeManager = room.modeManager as BoothModeManagerBase;
        if (this.boothModeManager == null)
        {
            return false;
        }

        return this.boothModeManager.state == BoothModeManagerBase.State.START;
    }
}

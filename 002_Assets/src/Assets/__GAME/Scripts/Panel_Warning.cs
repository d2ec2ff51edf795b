/*
 * Sends warning calls to one of two panels. When the room's mode manager is a
 * `Mode39Manager_SINGLE_STORY` on episode 1, `_sSEp2Warning` handles them; with any other manager,
 * `_normalWarning` does. For that story manager on other episodes, SetWarn and SetWarnDistance do
 * nothing, and IsWarnActive reads the normal panel. refresh stores the manager; until it runs,
 * `_modeManager` is null, the type check fails and the normal panel is used.
 */
using UnityEngine;

public class Panel_Warning : MonoBehaviour
{
    [SerializeField] private Panel_NormalWarning _normalWarning;
    [SerializeField] private Panel_SSEp2Warning _sSEp2Warning;
    
    private ModeManagerBase _modeManager;
    
    public void refresh(Room room) 
    {
        _modeManager = room.modeManager;
        // Both panels are switched off whenever the room is refreshed.
        _sSEp2Warning.SetWarn(false);
        _normalWarning.SetWarn(false, -1);
    }

    public void SetWarn(bool set, float distance = -1, bool outRangeDisabled = false)
    {
        if (_modeManager is Mode39Manager_SINGLE_STORY)
        {
            if ((_modeManager as Mode39Manager_SINGLE_STORY).GetModeInfo().episode == 1)
            {
                // The story panel gets the crow flag instead of a distance.
                _sSEp2Warning.SetWarn(set, (_modeManager as Mode39Manager_SINGLE_STORY).isExistCrow);
            }
        }
        else
        {
            _normalWarning.SetWarn(set, distance, outRangeDisabled);
        }
    }

    public void SetWarnDistance(float lv1, float lv2, float lv3)
    {
        if (_modeManager is Mode39Manager_SINGLE_STORY)
        {
            if ((_modeManager as Mode39Manager_SINGLE_STORY).GetModeInfo().episode == 1)
            {
                // The three distance levels are not passed on; the story panel is simply set to
                // danger.
                _sSEp2Warning.SetDanger(true);
            }
        }
        else
        {
            _normalWarning.SetWarnDistance(lv1, lv2, lv3);
        }
    }

    public bool IsWarnActive()
    {
        if (_modeManager is Mode39Manager_SINGLE_STORY)
        {
            if ((_modeManager as Mode39Manager_SINGLE_STORY).GetModeInfo().episode == 1)
            {
                return _sSEp2Warning.IsWarnActive();
            }
        }

        // Also reached by the story manager on episodes other than 1.
        return _normalWarning.IsWarnActive();
    }
}

/*
 * Runs a two-step pick for the rescue round: a role panel with one Panel_Rescue_Selection per
 * offered role, and for the non-human side a spawn-position panel. Initialize decides the side and
 * resets a countdown that Update displays. A human's role choice is sent at once. For the other
 * side, the chosen role is shown, spawn points whose names start with "PLG_" are loaded, and the
 * camera is pinned on the current one. OnClickSelectPos then sends the role together with that
 * point's number.
 */
using System.Collections.Generic;
using sylefen;
using UnityEngine;
using UnityEngine.UI;

public class Panel_RescueSelect : MonoBehaviour
{
    [SerializeField]
    private GameObject _rolePanel;

    [SerializeField]
    private Image _topLight;

    [SerializeField]
    private Text _title;

    [SerializeField]
    private Text _counter;

    [SerializeField]
    private Panel_Rescue_Selection[] _selections;

    [SerializeField]
    private GameObject _spawnPosPanel;

    [SerializeField]
    private Image _zombieIcon;

    [SerializeField]
    private Text _zombieName;

    [SerializeField]
    private Text _zombieDesc;

    private float _remainTime;

    private bool _isHumanTeam;

    private int _selectedRole;

    private int _spawnPosIdx;

    private List<MapData.MapObject> _spawnPosList;

    /// <summary>
    /// Counts down only while the role panel is shown; room state 3 hides the counter and stops the
    /// count.
    /// </summary>
    private void Update()
    {
        if (!Utility.IsActive(_rolePanel))
        {
            return;
        }
        if (Scene_Game.Get().room.state == 3)
        {
            Utility.SetActive(_counter, state: false);
            return;
        }
        _remainTime -= Time.deltaTime;
        if (_isHumanTeam)
        {
            // The seconds are truncated, so 10.7 remaining shows 10.
            _counter.text = string.Format(LocalizerUtility.L("AutoSelectedAfterSeconds"), (int)_remainTime);
        }
        else
        {
            _counter.text = string.Format(LocalizerUtility.L("StartAfterSeconds"), (int)_remainTime);
        }
    }

    /// <summary>
    /// Every enable starts again at the role step.
    /// </summary>
    private void OnEnable()
    {
        _rolePanel.SetActive(value: true);
        _spawnPosPanel.SetActive(value: false);
    }

    public void ResetSpawnPosIdx()
    {
        _spawnPosIdx = 0;
    }

    public void Initialize(List<int> roles)
    {
        // The human side is the team equal to (round + 1) % 2: round 0 makes team 1 human, and
        // round 1 makes team 0 human.
        _isHumanTeam = Scene_Game.Get().room.myTPlayer.game.team == (Scene_Game.Get().room.troom.round + 1) % 2;
        TPlayer myTPlayer = Scene_Game.Get().room.myTPlayer;
        _topLight.color = ((myTPlayer.game.team != 0) ? new Color(0f, 0.78f, 1f) : Color.red);
        // roles needs at least as many entries as _selections, because card i takes roles[i].
        for (int i = 0; i < _selections.Length; i++)
        {
            _selections[i].Initialize(this, roles[i]);
        }
        // Starting at 11 makes the first displayed value 10.
        _remainTime = 11f;
    }

    /// <summary>
    /// Greys out every card whose role matches.
    /// </summary>
    public void SetSelected(int role)
    {
        for (int i = 0; i < _selections.Length; i++)
        {
            if (_selections[i].role == role)
            {
                _selections[i].SetDisable();
            }
        }
    }

    public void SelectRole(int role)
    {
        _selectedRole = role;
        if (_isHumanTeam)
        {
            // A human pick sends parameters 1 and the role and stays on the role panel.
            ClientManager.SendPacket(Packet.Type.FIRE_CUSTOM_EVENT, new FireCustomEvent
            {
                type = 84,
                @params = { 1, role }
            });
            return;
        }
        _rolePanel.SetActive(value: false);
        _spawnPosPanel.SetActive(value: true);
        _zombieIcon.sprite = Utility.LoadResource<Sprite>($"Data/Sprites/RescueModeIcon/rescue_mode_{role}.png");
        _zombieName.text = LocalizerUtility.L($"Mode55_role_name_{role}");
        _zombieDesc.text = LocalizerUtility.L($"Mode55_role_desc_{role}");
        _spawnPosList = Scene_Game.Get().terrain.mapData.GetObjectsStartWith("PLG_");
        // The index carries over between picks and is reset only by ResetSpawnPosIdx, or to 0 here
        // when the new list is shorter.
        if (_spawnPosIdx >= _spawnPosList.Count)
        {
            _spawnPosIdx = 0;
        }
        SetCameraTargetToPos();
    }

    public void OnClickZombieChange()
    {
        _rolePanel.SetActive(value: true);
        _spawnPosPanel.SetActive(value: false);
    }

    public void OnClickNextSpawnPos()
    {
        // Wraps around; with 3 points, index 2 moves to 0.
        _spawnPosIdx = (_spawnPosIdx + 1) % _spawnPosList.Count;
        SetCameraTargetToPos();
    }

    private void SetCameraTargetToPos()
    {
        MapData.MapObject mapObject = _spawnPosList[_spawnPosIdx];
        Scene_Game.Get().followCamera.SetFix(set: true, Utility.ToClientPos(new Vector3(mapObject.x, mapObject.y)));
    }

    public void OnClickSelectPos()
    {
        // "PLG_12" gives 12; int.Parse throws if the rest of the name is not an integer.
        int zombieSpawnPos = int.Parse(_spawnPosList[_spawnPosIdx].name.Replace("PLG_", string.Empty));
        ClientManager.SendPacket(Packet.Type.FIRE_CUSTOM_EVENT, new FireCustomEvent
        {
            type = 84,
            @params = { 2, _selectedRole, zombieSpawnPos }
        });
    }
}

/*
 * Hides the playing player in a UFO booth mode. During round 1 the player is transparent, the
 * playing client sees through a small UFO_VIEW circle mask at camera size 50, and other clients
 * get a spotlight effect, skill 1128, on the player. The spotlight goes back to the SkillEffect
 * pool at the result or any state past State1Run. GameResult stores the player's ID so GameReset
 * can restore visibility even if _nowPlayingPlayer has changed, and a step-two success or a
 * step-one fail or timeout sends the camera to the GAME_IN marker.
 */
using UnityEngine;

/// <summary>
/// [찾아보기] 1점
/// [맞추기] 2점
/// </summary>
public class Mode53Manager_BOOTH_MODE_UFO : BoothModeManagerBase
{
    private SkillEffect spotLight;
    private string FIX_POS = "GAME_IN";
    /// <summary>
    /// Player ID waiting for transparency to be undone in GameReset; -1 means none.
    /// </summary>
    private long transPaerentID = -1;

    public Mode53Manager_BOOTH_MODE_UFO(Room room) : base(room)
    {
    }

    public override void GameReady()
    {
        if (_nowPlayingPlayer != null)
        {
            _nowPlayingPlayer.SetTransparent(true);

            // Only the local playing client aims its camera at the player's collider object.
            if (_nowPlayingPlayer.isMe && _nowPlayingPlayer.UnitColliderComponent != null)
                scene.followCamera.SetTarget(_nowPlayingPlayer.UnitColliderComponent.gameObject);

            MakeSpotLightSkill();
        }
    }

    public override void GameResult()
    {
        base.GameResult();

        if (_nowPlayingPlayer != null)
        {
            transPaerentID = _nowPlayingPlayer.unitInfo.playerID;
        }

        ResetSpotLight();
    }

    void ResetSpotLight()
    {
        if (spotLight != null)
        {
            // The spotlight is returned to the pool named SkillEffect through the scene rather
            // than destroyed directly.
            var skillPool = PathologicalGames.PoolManager.Pools["SkillEffect"];
            Scene_Game.Get().DestroySkill(skillPool, spotLight.skillTransform, _nowPlayingPlayer);
        }

        spotLight = null;
    }

    public override void GameReset()
    {
        base.GameReset();

        // The cast yields null when no unit has that ID or it is not a PlayerUnit, in which case
        // the ID stays stored.
        PlayerUnit player = scene.GetUnitByPlayerID(transPaerentID) as PlayerUnit;
        if (player != null)
        {
            player.SetTransparent(false);
            transPaerentID = -1;
        }
    }

    public override void GetMaskInfo(ref float range, ref CircleMask.Type maskType, ref bool showQuad,
        ref bool enableMask)
    {
        base.GetMaskInfo(ref range, ref maskType, ref showQuad, ref enableMask);

        // The mask is on only for the playing client during round 1; everyone else gets range -1
        // with the mask off.
        if (isMePlaying &&
            (state == BoothStateType.State1Start ||
             state == BoothStateType.State1Run))
        {
            range = 0.1f;
            enableMask = true;
            maskType = CircleMask.Type.UFO_VIEW;
        }
        else
        {
            range = -1;
            enableMask = false;
        }
    }

    public override bool ShowTransParentSprite()
    {
        return false;
    }

    /// <summary>
    /// Camera sizes: the playing client gets 50 in round 1 and 400 in the listed later states.
    /// Anyone else, or a playing client in other states, gets 300 from State1Start on and 200
    /// before it, so a spectator in State2Start sees 300.
    /// </summary>
    public override float GetDefaultCameraSize()
    {
        if (isMePlaying)
        {
            if (state == BoothStateType.State1Start ||
                     state == BoothStateType.State1Run)
            {
                return 50;
            }

            if (state == BoothStateType.State2Start ||
                state == BoothStateType.State3Start ||
                state == BoothStateType.GameResult ||
                state == BoothStateType.GameReset)
            {
                return 400;
            }
        }      


        if (state >= BoothStateType.State1Start)
        {
            return 300;
        }

        return 200;
    }

    public override void HandleBeginModeState(int state)
    {
        base.HandleBeginModeState(state);

        // Any state after round 1's run removes the spotlight.
        if (state > BoothStateType.State1Run)
        {
            ResetSpotLight();
        }
    }

    private void MakeSpotLightSkill()
    {
        // Clears any earlier spotlight first so only one is held.
        ResetSpotLight();


        // The spotlight is made only when the playing player is not the local unit, and only if
        // that effect is not already on the player.
        if (_nowPlayingPlayer != null &&
            !_nowPlayingPlayer.isMe)
        {
            var res = ResourceManager.Get().getSkillByID(1128);
            if (res == null)
            {
                return;
            }

            if (!_nowPlayingPlayer.HasSkillEffectByID(res.id))
            {
                var transform = Scene_Game.Get().ShowEffect(res, _nowPlayingPlayer, null);
                spotLight = _nowPlayingPlayer.GetSkillEffect(transform);
            }
        }
    }

    private void MakeTransParent()
    {
        if (_nowPlayingPlayer != null)
            _nowPlayingPlayer.SetTransparent(true);
    }

    public override void HandlePlayerJoined()
    {
        if (state == BoothStateType.State1Start ||
            state == BoothStateType.State1Run)
        {
            MakeTransParent();
            MakeSpotLightSkill();
            
            // In development mode a joining client's camera size is set at once from
            // GetDefaultCameraSize.
            if (Constants.DEVELOPMENT_MODE)
                scene.followCamera.GetCamera.orthographicSize = GetDefaultCameraSize();
        }
    }

    protected override void ShowSuccessAction()
    {
        if (isMePlaying)
        {
            if (actionCount == BoothActiontType.Action2)
            {
                Vector3 pos = scene.terrain.GetObjectPos(FIX_POS);
                SetFollowCamera(pos, GetDefaultCameraSize());
            }
        }
    }

    protected override void ShowFailAction()
    {
        if (isMePlaying)
        {
            if (actionCount == BoothActiontType.Action1)
            {
                Vector3 pos = scene.terrain.GetObjectPos(FIX_POS);
                SetFollowCamera(pos, GetDefaultCameraSize());
            }
        }
    }

    protected override void ShowTimeOutAction()
    {
        if (isMePlaying)
        {
            if (actionCount == BoothActiontType.Action1)
            {
                Vector3 pos = scene.terrain.GetObjectPos(FIX_POS);
                SetFollowCamera(pos, GetDefaultCameraSize());
            }
        }
    }
}

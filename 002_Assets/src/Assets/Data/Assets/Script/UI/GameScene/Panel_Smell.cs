/*
 * Draws direction markers toward units that lie beyond a distance from the view centre, and
 * smellMode decides which units count. Each Update walks the scene's units and filters them by
 * mode. For each unit that passes, it takes the offset from the fixed camera, or else from the
 * local player. It then places the next free sprite on an ellipse around the centre, turned to
 * face that unit, and hides the unused sprites. The target lists are filled and emptied through
 * the Add, Remove and Clear methods, which act only in the modes that read them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using sylefen;

public class Panel_Smell : MonoBehaviour
{
	/// <summary>
	/// Mode values compared against smellMode. A value without its own branch runs the last loop of
	/// Update with no per-mode filter.
	/// </summary>
	public const int SMELL_MODE_DEFAULT 	= 0;
    public const int SMELL_MODE_ICE         = 1;
    public const int SMELL_MODE_MEDIC       = 2;
    public const int SMELL_MODE_TARGET      = 3;
    public const int SMELL_MODE_HARIN       = 4;
    public const int SMELL_MODE_UNIT        = 5;
    public const int SMELL_MODE_SOCCER      = 6;
	public const int SMELL_MODE_FIX			= 7;

    public Scene_Game scene;
    public UISprite[] sprites;

	public int smellMode;
    public const int defaultSight = 300;

    /// <summary>
    /// Ids followed in TARGET and HARIN modes. Update also removes a player's playerID when that
    /// player is dead, shadowed or retired.
    /// </summary>
    private List<long> targetIds = new List<long>();
    /// <summary>
    /// Unit data ids followed in UNIT mode.
    /// </summary>
    private List<int> targetDataIds = new List<int>();

    public int TargetCounts() { return targetIds.Count; }

    public void OnEnable()
    {
        scene = Scene_Game.Get();

        // Fades the panel in from fully transparent over 0.3 seconds each time it is enabled.
        var tweenAlpha = TweenAlpha.Begin(gameObject, 0.3f, 1);
        tweenAlpha.from = 0;
    }

    public void OnDisable()
    {
        // Hides every marker so none from an earlier frame stay visible when the panel is enabled
        // again.
        for (var i = 0; i < sprites.Length; i++)
        {
            Utility.SetActive(sprites[i], false);
        }
    }

    private bool IsTargetMode()
    {
        return ((smellMode == SMELL_MODE_TARGET) || (smellMode == SMELL_MODE_HARIN) || (smellMode == SMELL_MODE_UNIT));
    }

    private bool IsTrackMovableUnitMode()
    {
        return (smellMode == SMELL_MODE_UNIT);
    }

    public void Update()
	{
		if (null == scene)
		{
			return ;
		}
		// controlCount is both the number of markers placed so far and the index of the next free
		// sprite.
		var controlCount = 0;
		var me = scene.player;

		if (IsTrackMovableUnitMode())
		{
			for (var i = 0; i < scene.units.Count; i++)
			{
				var movableUnit = scene.units[i];
				if ((null == movableUnit) || (false == Utility.IsActive(movableUnit))) 
				{ 
					continue;
				} 

				if (null == movableUnit.unitInfo)
				{
					continue;
				}

				var sight = defaultSight;
				// This branch is only reached in UNIT mode, so the check is always true there and
				// the hide radius is 75.
				if (SMELL_MODE_UNIT == smellMode)
				{
					if (false == targetDataIds.Contains(movableUnit.unitInfo.@base.dataID)) 
					{ 
						continue;
					}
					sight = 75;
				}
	            
				// Stops once every sprite is in use; further units get no marker.
				if (controlCount >= sprites.Length) 
				{
					break;
				}

				// Offset from the view centre: the camera's position when it is fixed, otherwise
				// the local player's.
				var position = movableUnit.transform.localPosition - (scene.followCamera.isFixed ? scene.followCamera.transform.localPosition : me.transform.localPosition);
	            // Units within the radius get no marker; comparing squared lengths avoids a square
	            // root.
	            if (position.sqrMagnitude < sight * sight) 
				{ 
					continue;
				}

				// Signed angle from the +x axis. Vector3.Angle returns 0 to 180, and a negative
				// cross-product z flips it for units below, giving -180 to 180.
				var angle = Vector3.Angle(Vector3.right, position) * (Vector3.Cross(Vector3.right, position).z < 0 ? -1 : 1);
	            sprites[controlCount].transform.localRotation = Quaternion.identity;
	            // Places the marker on an ellipse with x radius 300 and y radius 250. Example:
	            // angle 90 gives (0, 250).
	            sprites[controlCount].transform.localPosition = new Vector3((Mathf.Cos((angle / 180) * Mathf.PI) * 300f), (Mathf.Sin((angle / 180) * Mathf.PI) * 250f));
	            // Turns the sprite in place by angle + 180 degrees. The rotation was reset to
	            // identity just before, so turns do not add up across frames.
	            sprites[controlCount].transform.RotateAround(sprites[controlCount].transform.position, Vector3.forward, angle + 180);
	            Utility.SetActive(sprites[controlCount], true);
	            controlCount++;
			}
		}
		else if (SMELL_MODE_SOCCER == smellMode)
		{
			for (var i = 0; i < scene.units.Count; i++)
			{
				var movableUnit = scene.units[i];
				if ((null == movableUnit) || (false == Utility.IsActive(movableUnit))) 
				{ 
					continue;
				} 

				// A unit with data id 7020 goes straight on to marking. Any other unit needs buff
				// 26 and must not be an observer.
				if (7020 == movableUnit.unitInfo.@base.dataID)
				{
				}
				else if (movableUnit.HasBuff(26))
				{
					var playerUnit = movableUnit.GetComponent<PlayerUnit>();
					if ((null != playerUnit) && ObserverCheck(playerUnit)) 
					{ 
						continue;
					}
				}
				else
				{
					continue;
				}

                if (controlCount >= sprites.Length) 
				{
					break;
				}

				var position = movableUnit.transform.localPosition - (scene.followCamera.isFixed ? scene.followCamera.transform.localPosition : me.transform.localPosition);
	            // 90000 is 300 squared, the same radius as defaultSight.
	            if (position.sqrMagnitude < 90000) 
				{ 
					continue;
				}

	            var angle = Vector3.Angle(Vector3.right, position) * (Vector3.Cross(Vector3.right, position).z < 0 ? -1 : 1);
                sprites[controlCount].transform.localRotation = Quaternion.identity;
                sprites[controlCount].transform.localPosition = new Vector3((Mathf.Cos((angle / 180) * Mathf.PI) * 300f), (Mathf.Sin((angle / 180) * Mathf.PI) * 250f));
                sprites[controlCount].transform.RotateAround(sprites[controlCount].transform.position, Vector3.forward, angle + 180);
                Utility.SetActive(sprites[controlCount], true);
                controlCount++;
			}
		}
		else if (SMELL_MODE_FIX == smellMode)
		{
			for (var i = 0; i < scene.units.Count; i++)
			{
				var movableUnit = scene.units[i];
				if ((null == movableUnit) || (false == Utility.IsActive(movableUnit))) 
				{ 
					continue;
				} 

				// Only broken fix units with hp at 0 or below are marked.
				if (false == StoryModeConstants.IsBrokenFixUnit(movableUnit.resourceUnit) || (movableUnit.unitInfo.hp > 0))
				{
					continue;
				}

                if (controlCount >= sprites.Length) 
				{
					break;
				}

				var position = movableUnit.transform.localPosition - (scene.followCamera.isFixed ? scene.followCamera.transform.localPosition : me.transform.localPosition);
	            if (position.sqrMagnitude < 90000) 
				{ 
					continue;
				}

	            var angle = Vector3.Angle(Vector3.right, position) * (Vector3.Cross(Vector3.right, position).z < 0 ? -1 : 1);
                sprites[controlCount].transform.localRotation = Quaternion.identity;
                sprites[controlCount].transform.localPosition = new Vector3((Mathf.Cos((angle / 180) * Mathf.PI) * 300f), (Mathf.Sin((angle / 180) * Mathf.PI) * 250f));
                sprites[controlCount].transform.RotateAround(sprites[controlCount].transform.position, Vector3.forward, angle + 180);
                Utility.SetActive(sprites[controlCount], true);
                controlCount++;
			}
		}
		else
		{
			for (var i = 0; i < scene.units.Count; i++)
			{
				var movableUnit = scene.units[i];
				if ((null == movableUnit) || (false == Utility.IsActive(movableUnit))) 
				{ 
					continue;
				} 

				var playerUnit = movableUnit.GetComponent<PlayerUnit>();
				if (SMELL_MODE_DEFAULT == smellMode)
				{ 
					// Default mode marks other players tagged S_EnemyTag_SYLEFEN.
					if ((null == playerUnit) || (playerUnit == me) || (playerUnit.unitInfo.enemyTag != (int)sylefen.TPlayer.S_EnemyTag_SYLEFEN))
					{ 
						continue;
					}
				}
				else if (SMELL_MODE_ICE == smellMode)
				{ 
					// Ice mode adds a second condition: the player's state must have the ICE bit
					// set.
					if ((null == playerUnit) || (playerUnit == me) || (playerUnit.unitInfo.enemyTag != (int)TPlayer.S_EnemyTag_SYLEFEN) || (0 == (playerUnit.unitInfo.state & (int)sylefen.UnitState.state.ICE)))
					{ 
						continue;
					}
				}
				else if (SMELL_MODE_MEDIC == smellMode)
				{ 
					// Medic mode marks other dead players who are not tagged
					// S_EnemyTag_PSYCHOPATH.
					if ((null == playerUnit) || (playerUnit == me) || (false == playerUnit.Contains(UnitState.DEAD, true)) || (playerUnit.unitInfo.enemyTag == (int)sylefen.TPlayer.S_EnemyTag_PSYCHOPATH))
					{ 
						continue;
					}
				}
				else if (SMELL_MODE_TARGET == smellMode)
				{
					// Target mode marks other players whose playerID is in targetIds.
					if ((null == playerUnit) || (playerUnit == me) || (false == targetIds.Contains(playerUnit.unitInfo.playerID)))
					{ 
						continue;
					}
				}
				else if (SMELL_MODE_HARIN == smellMode)
				{
					// Harin mode matches the unit id rather than the playerID, and does not
					// exclude the local player.
					if ((null == playerUnit) || (false == targetIds.Contains(movableUnit.id))) 
					{ 
						continue;
					}
				}
				
				// Dead players (except in medic mode), shadowed players and retired players are
				// skipped, and their playerID is dropped from targetIds.
				if (((SMELL_MODE_MEDIC != smellMode) && playerUnit.Contains(UnitState.DEAD, true)) || playerUnit.Contains(UnitState.SHADOW, true) || playerUnit.Contains(UnitState.RETIRED, true)) 
				{
					targetIds.Remove(playerUnit.unitInfo.playerID);
					continue;
				}

				if (ObserverCheck(playerUnit))
				{
					continue;
				}
	            
				if (controlCount >= sprites.Length) 
				{
					break;
				}

				var position = movableUnit.transform.localPosition - (scene.followCamera.isFixed ? scene.followCamera.transform.localPosition : me.transform.localPosition);
                if (SMELL_MODE_MEDIC == smellMode)
                {
                    // Medic mode uses a smaller radius, since 45000 is about 212 squared.
                    if (position.sqrMagnitude < 45000)
                    {
                        continue;
                    }
                }
                else
                {
                    if (position.sqrMagnitude < 90000)
                    {
                        continue;
                    }
                }

				var angle = Vector3.Angle(Vector3.right, position) * (Vector3.Cross(Vector3.right, position).z < 0 ? -1 : 1);
	            sprites[controlCount].transform.localRotation = Quaternion.identity;
	            sprites[controlCount].transform.localPosition = new Vector3((Mathf.Cos((angle / 180) * Mathf.PI) * 300f), (Mathf.Sin((angle / 180) * Mathf.PI) * 250f));
	            sprites[controlCount].transform.RotateAround(sprites[controlCount].transform.position, Vector3.forward, angle + 180);
	            Utility.SetActive(sprites[controlCount], true);
	            controlCount++;
			}
		}

		// Continues from where placing stopped, hiding every sprite not used this frame.
		for (; controlCount < sprites.Length; controlCount++)
		{
			Utility.SetActive(sprites[controlCount], false);
		}
	}

	/// <summary>
	/// Returns true for units to skip: a null unit, a unit without info, or a player whose playerID
	/// matches an id in the room's observer list.
	/// </summary>
	private bool ObserverCheck(PlayerUnit unit)
	{
		if ((null == unit) || (null == unit.unitInfo))
		{
			return true;
		}
		var unitId = unit.unitInfo.playerID;
		var observerUnitList = Scene_Game.Get().room.observerList;
		for(var i = 0; i < observerUnitList.Count; i++)
		{
			if (observerUnitList[i].id == unitId)
			{
				return true;
			}
		}
		return false;
	}

    public void AddTargetDataID(int dataID)
    {
        // Ignored outside UNIT mode, so smellMode has to be set before ids are added.
        if (IsTrackMovableUnitMode() == false) return;
        targetDataIds.Add(dataID);
    }

    public void RemoveTargetDataID(int dataID)
    {
        if (IsTrackMovableUnitMode() == false) return;
        targetDataIds.Remove(dataID);
    }

    public void ClearTargetDataID()
    {
        if (IsTrackMovableUnitMode() == false) return;
        targetDataIds.Clear();
    }

	public void AddTarget(long targetId)
    {
		// Only TARGET, HARIN and UNIT modes accept targets; adding the same id twice stores it
		// twice.
		if (false == IsTargetMode())
		{
			return;
		}
        targetIds.Add(targetId);
    }

    public void RemoveTarget(long targetId)
    {
		if (false == IsTargetMode())
		{
			return;
		}
		// Remove drops only the first match, so an id added twice stays in the list once.
		if (targetIds.Contains(targetId))
		{
	        targetIds.Remove(targetId);
		}
    }

    public void ClearTarget()
    {
		if (false == IsTargetMode())
		{
			return;
		}
        targetIds.Clear();
    }
}

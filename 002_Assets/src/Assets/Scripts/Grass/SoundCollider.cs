/*
 * Plays an alert sound when another player's unit enters this object's 2D trigger box, with at
 * most one play per cooldown. The enter and exit triggers keep a list of the units currently
 * inside. LateUpdate advances the timer that MakeSound checks. OnEnable finds or adds the
 * BoxCollider2D, applies the stored size and arms the cooldown, so it must run before the triggers
 * can fire.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundCollider : MonoBehaviour
{
    private static SoundCollider _singleton = null;
    private BoxCollider2D soundCollider;
    /// <summary>
    /// Held here so Size can be set before a collider exists; OnEnable copies it onto the collider.
    /// </summary>
    private Vector2 size = new Vector2(576.0f, 368.0f);
    List<PlayerUnit> _units = new List<PlayerUnit>();
    private float elapsedTime = 0.0f;
    /// <summary>
    /// Seconds that must pass between two sounds.
    /// </summary>
    private float coolTime = 5.0f;

	[SerializeField]
	private FanShaped fanShaped;

    public static SoundCollider Get()
    {
        return _singleton;
    }

    public Vector2 Size
    {
        get
        {
            return size;
        }

        set
        {
            if (size != value)
            {
                size = value;
                // Before OnEnable has run there is no collider yet, so the new size is applied
                // there instead.
                if (soundCollider != null)
                {
                    soundCollider.size = size;
                }
            }
        }
    }

    void OnEnable()
    {
        soundCollider = GetComponent<BoxCollider2D>();
        if (soundCollider == null)
        {
            soundCollider = gameObject.AddComponent<BoxCollider2D>();
        }
        // Starting at coolTime counts the cooldown as already over, so the first qualifying entry
        // plays at once instead of waiting 5 seconds.
        elapsedTime = coolTime;
        soundCollider.size = size;
    }

    public void OnTriggerEnter2D(Collider2D c)
    {
        if (this.isActiveAndEnabled)
        {
            UnitColliderComponent comp = c.gameObject.GetComponent<UnitColliderComponent>();
            if (comp != null)
            {
                // The MyPlayerUnit test comes first, so such units are skipped even if they would
                // also pass the PlayerUnit test.
                if (comp.GetUnit() is MyPlayerUnit)
                {
                    // It is me.
                    return;
                }
                else if (comp.GetUnit() is PlayerUnit)
                {
                    PlayerUnit unit = (PlayerUnit)comp.GetUnit();
                    // The unit is recorded even when it is in a hide area, so later calls to
                    // MakeSound pass the membership check while it stays inside.
                    _units.Add(unit);
                    if (!unit.IsInHideArea())
                    {
                        this.MakeSound(unit);
                    }
                }
            }
        }
    }

    public void LateUpdate()
    {
        this.elapsedTime += Time.deltaTime;
    }

    public void OnTriggerExit2D(Collider2D c)
    {
        if (this.isActiveAndEnabled)
        {
            UnitColliderComponent comp = c.gameObject.GetComponent<UnitColliderComponent>();
            if (comp != null)
            {
                if (comp.GetUnit() is MyPlayerUnit)
                {
                    // It is me.
                    return;
                }
                else if (comp.GetUnit() is PlayerUnit)
                {
                    PlayerUnit unit = (PlayerUnit)comp.GetUnit();
                    _units.Remove(unit);
                }
            }
        }
    }

    public void MakeSound(PlayerUnit unit)
    {
        if (unit == null)
            return;
        // Example: 3.2 s after the last sound, 3.2 < 5 and nothing plays; from 5.0 s on, it goes
        // on to the checks below.
        if (this.elapsedTime < this.coolTime)
            return;
        Room room = GameManager.Get().room;
        if (room != null)
        {
            // Only mode 44 can play the sound; any other mode, or no room, does nothing.
            if (room.mode == 44)
            {
				if (!this.fanShaped.isActiveAndEnabled)
					return;
				if (this.fanShaped.HasUnit(unit))
					return;
                if( !_units.Contains(unit) )
                {
                    return;
                }
                // Only units whose enemyTag is not human trigger it; resetting elapsedTime starts
                // the next 5-second cooldown.
                if( !Constants.EnemyTag.IsHuman(unit.unitInfo.enemyTag) && _units.Contains(unit) )
                {
                    AudioController.Play("SE_FIND_SNEAK_ZOMBIE");
                    this.elapsedTime = 0.0f;
                }
            }
        }
    }
}  // End of class

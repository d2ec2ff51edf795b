/*
 * Wraps a spawned skill effect's transform and Animator, copies the skill's id and turning flag,
 * and turns movement directions into animator triggers.
 */
using System;
using UnityEngine;

public class SkillEffect
{
	private bool hasDirection = false;
	private Vector2 _lastDir = new Vector2();

	public const string TRG_UP      = "UP";
    public const string TRG_DOWN    = "DOWN";
    public const string TRG_LEFT    = "LEFT";
    public const string TRG_RIGHT   = "RIGHT";

	public Transform skillTransform;
	public int id;
	public Animator animator;


	public SkillEffect(Transform skillTransform, ResourceSkill skill)
	{
		this.skillTransform = skillTransform;
		this.animator       = this.skillTransform.GetComponent<Animator>();

		if (skill != null)
		{
			this.id = skill.id;
			this.hasDirection = skill.effectTurning;
		}
	}

	public void SetAnimatorTrigger(string trigger)
	{
		if (animator == null)
		{
			return;
		}
        this.animator.SetTrigger( trigger );
	}

	/// <summary>
	/// Returns early when there is no animator, when the skill does not turn, or when the direction
	/// equals the last one; _lastDir starts at zero, so the first cardinal direction always fires.
	/// Vector2.up maps to the DOWN trigger and Vector2.down to UP, while left and right map
	/// straight across.
	/// </summary>
	public void SetDirection(Vector2 direction)
	{
		if (this.animator == null)
		{
			return;
		}
        if (!hasDirection)
        {
            return;
        }
        if( _lastDir == direction )
            return;

        _lastDir = direction;

        string trg = String.Empty;

        if( direction == Vector2.up )
            trg = TRG_DOWN;
        else if( direction == Vector2.down )
            trg = TRG_UP;
        else if( direction == Vector2.left )
            trg = TRG_LEFT;
        else if( direction == Vector2.right )
            trg = TRG_RIGHT;

        animator.SetTrigger( trg );
	}
}

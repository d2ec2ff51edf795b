/*
 * Gives each buff type its own subclass of BuffBase. Each subclass changes a MovableUnit, a scene
 * UI element or the effect sprites when it is constructed or started, and most of them undo that
 * change in destroy. The base update counts down the remaining time, and two subclasses also
 * cancel themselves through unit.CancelBuff when the unit stands still and can no longer move.
 * Many effects run only for the local player, and several share single fields on Scene_Game, so
 * two buffs of the same kind act on the same panel or flag. SkillUnit pairs a skill resource,
 * looked up by ID, with a level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SkillUnit // it isnt unit-kind class... it just contains resourceskill. so SkillContainer would be proper name, perhaps
{
	public ResourceSkill resource;
	public int level;

	// 데이터 ID로 생성
	public SkillUnit( int dataID, int level )
	{
		// The resource is looked up once, here. getSkillByID can return null, as the null checks
		// in Buff26 show, and getDescription reads resource.desc without a check.
		resource 	= ResourceManager.Get().getSkillByID( dataID );
		this.level	= level;
	}

	public string getDescription()
	{
		return resource.desc;
	}

}

public class Buff10 : BuffBase // poisonous gas ㅅㅠ
{
	public Buff10( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
		// The panel exists only for the local player. Other units that get this buff change no UI.
		MyPlayerUnit myPlayerUnit = GameManager.Get().myPlayerUnit; 
		if( unit == myPlayerUnit )
		{
			Scene_Game.Get().panelSmell = UnityEngine.Object.Instantiate( Scene_Game.Get().panelSmellPrefab, Scene_Game.Get().inGamePanel.transform ) as Panel_Smell;
			Utility.SetActive( Scene_Game.Get().panelSmell, true );
		}
	}

	public override void destroy()
	{
		base.destroy();

		MyPlayerUnit myPlayerUnit = GameManager.Get().myPlayerUnit; 
		// Scene_Game holds a single panelSmell reference. Destroy removes whichever panel it
		// points to now, and the null check skips the case where none was made.
		if( unit == myPlayerUnit && Scene_Game.Get().panelSmell != null )
		{
			UnityEngine.Object.Destroy(Scene_Game.Get().panelSmell.gameObject);
		}
	}
}

public class Buff11 : BuffBase
{
	public ObscuredBool isValid = true;

	public Buff11( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
		MyPlayerUnit myPlayerUnit = GameManager.Get().myPlayerUnit; 
		// The flicker and the delayed light only start when the local player is on the human side.
		if( unit == myPlayerUnit && Constants.EnemyTag.IsHuman(myPlayerUnit.unitInfo.enemyTag) )
		{
			Scene_Game.Get().circleMask.flicker();
			// The coroutine runs on the unit's MonoBehaviour, so it keeps going after this buff
			// object is no longer in use.
			unit.StartCoroutine(WaitAndZombieLight() );
		}
	}

	System.Collections.IEnumerator WaitAndZombieLight()
	{
		yield return new WaitForSeconds(1.65f);
		// destroy sets isValid to false. If the buff ends during the 1.65 s wait, zombieLight is
		// not switched on afterwards.
		if( (bool)isValid )
			Scene_Game.Get().zombieLight = true;
	}

	public override void destroy()
	{
		base.destroy();
		isValid = false;
		// zombieLight is reset here for every unit that ends this buff, not only the local player.
		Scene_Game.Get().zombieLight = false;
	}
}

public class Buff12 : BuffBase
{
	public Buff12( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
		// Buff8 sets this same trailEnabled flag. Ending either buff turns the trail off, even
		// while the other is still active.
		unit.trailEnabled = true;
	}
		
	public override void destroy()
	{
		base.destroy();
		unit.trailEnabled = false;
	}
}

public class Buff13 : BuffBase
{
	/// <summary>
	/// Has no behaviour of its own. Only the timing and the destroyed flag from BuffBase apply.
	/// </summary>
	public Buff13( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
	}
}

public class Buff14 : BuffBase
{
	public Buff14( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
		MyPlayerUnit myPlayerUnit = GameManager.Get().myPlayerUnit; 
		if( unit == myPlayerUnit )
		{
			// The one-shot skill is equipped once, when the buff is built. destroy does not undo
			// it.
			Scene_Game.Get().equipOneshotSkill( 202, 1, 1 );
		}
	}
}

public class Buff15_SnowFight : BuffBase
{
	public GameObject shieldSprite;

	public Buff15_SnowFight( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
		// The sprite is a child of the unit, so it follows the unit. The local z of -50 sets its
		// depth relative to the unit.
		shieldSprite = new UnityEngine.GameObject( "ShieldSprite" );
		shieldSprite.transform.parent = unit.transform;
		shieldSprite.transform.localPosition = new Vector3( 0, 0, -50.0f );
		GameSprite unitSprite 	= shieldSprite.AddComponent<GameSprite>(); 
		unitSprite.atlas 		= DataManager.get().buffsAtlas;
		unitSprite.actionName 	= "shield";
		unitSprite.MakePixelPerfect();

		if( unit.unitInfo != null && unit.unitInfo.settings != null )
		{
			List<int> quickSkillIDs = unit.unitInfo.settings.quickSkillIDs;
			// Reads indexes 0 and 1, so the quick skill list needs at least two entries. If either
			// entry equals 810, the sprite moves down 10 units and uses the event shield action.
			if( quickSkillIDs[ 0 ] == 810 || quickSkillIDs[ 1 ] == 810 )
			{
				shieldSprite.transform.localPosition += new Vector3( 0, -10.0f );
				unitSprite.actionName 	= "shield_icon_event";
				unitSprite.MakePixelPerfect();
			}
		}
							
	}
	
	public override void destroy()
	{
		// Removes only the sprite. The unit's other state is not changed by this buff.
		if( shieldSprite != null ) 
		{
			UnityEngine.Object.Destroy(shieldSprite);
		}
	}
}

public class Buff2 : BuffBase
{
	public GameObject shieldSprite;

	public Buff2( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
		// Same child-sprite setup as Buff15_SnowFight, with a fixed vaccine action and no
		// quick-skill variant.
		shieldSprite = new UnityEngine.GameObject( "ShieldSprite" );
		shieldSprite.transform.parent = unit.transform;
		shieldSprite.transform.localPosition = new Vector3( 0, 0, -50.0f );
		GameSprite unitSprite 	= shieldSprite.AddComponent<GameSprite>(); 
		unitSprite.atlas 		= DataManager.get().buffsAtlas;
		unitSprite.actionName 	= "effect_vaccine";
		unitSprite.MakePixelPerfect();
	}
	
	public override void destroy()
	{
		if( shieldSprite != null ) 
		{
			UnityEngine.Object.Destroy(shieldSprite);
		}
	}
}

public class Buff22_AutoMove : BuffBase
{
	public Vector2 direction { get; private set; }
	
	public Buff22_AutoMove( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
	}
	
	public override void start()
	{
		base.start();
		// The direction is captured once, at start. update tests movability against this stored
		// value, not against later turns.
		direction = unit.gameDirection;
	}
	
	public override void update( float dt )
	{
		base.update( dt );

		// base.update has already counted the time down, so remote units expire only by time.
		if( !unit.isMe )
			return;
		
		// Ends the buff once the local unit is stopped, is not stunned, and the terrain blocks the
		// stored direction.
		if( !unit.isMoving && !unit.Contains( UnitState.STUN ) && !Scene_Game.Get().terrain.IsMovable( unit, direction ) )
			unit.CancelBuff( dataID );
	}
}

public class Buff23_ChangeSkin : BuffBase
{
	public Buff23_ChangeSkin( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
	}
	
	public override void start()
	{
		base.start();

		// The story-stage hook runs before the skin swap is scheduled.
		handleAfterBuffAdded();

		Utility.DoAfterFrame
		(
			() =>
			{
				// The lambda reads paramInt one frame later. A paramInt set right after start
				// still takes effect.
				unit.resourceUnit = paramInt;
			}
		);

		ShootEffect();
	}
	
	public override void destroy()
	{
		base.destroy();

		handleAfterBuffEnded();

		// Restores the skin from unitInfo's base dataID right away, without the one-frame delay
		// used in start.
		unit.resourceUnit = unit.unitInfo.@base.dataID;
		ShootEffect();
	}

	private void handleAfterBuffAdded()
	{
		// Acts only for the local player on that story stage and only when the room's mode manager
		// is Mode22Manager_DEFENSE_2. handleAfterBuffEnded makes the opposite call under the same
		// checks.
		if( unit is MyPlayerUnit )
		{
			if( Scene_Game.Get().terrain != null && StoryModeConstants.IsHeroesEP3Stage1( Scene_Game.Get().terrain.dataID ) )
			{
				Room room = GameManager.Get().room;
				if( room != null && room.modeManager is Mode22Manager_DEFENSE_2 )
				{
					( (Mode22Manager_DEFENSE_2) room.modeManager ).HarinTargetActive();
				}
			}
		}
	}

	private void handleAfterBuffEnded()
	{
		if( unit is MyPlayerUnit )
		{
			if( Scene_Game.Get().terrain != null && StoryModeConstants.IsHeroesEP3Stage1( Scene_Game.Get().terrain.dataID ) )
			{
				Room room = GameManager.Get().room;
				if( room != null && room.modeManager is Mode22Manager_DEFENSE_2 )
				{
					( (Mode22Manager_DEFENSE_2) room.modeManager ).HarinTargetInActive();
				}
			}
		}
	}
	
	private void ShootEffect()
	{
		if( !unit.isMe )
			return;
		
		// Only the local unit shoots skill 852, so the effect is started once rather than by every
		// client's copy of the unit.
		unit.ShootSkill( 852, unit.gamePosition, unit.gameDirection, -1, false );
	}
}

public class Buff24_ForceGoStraght : BuffBase
{
	public Buff24_ForceGoStraght( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
	}
	
	public override void start()
	{
		base.start();
		// Stops the unit at start. From then on update decides, based on the control direction,
		// whether the buff continues.
		unit.isMoving = false;
		unit.stop();
		if( unit.isMe )
			Scene_Game.Get().SetSkillBtn( false );
	}

	public override void update( float dt )
	{
		base.update( dt );
		
		if( !unit.isMe )
			return;

		MyPlayerUnit player = unit as MyPlayerUnit;
		// Unlike Buff22_AutoMove, this checks the player's current control direction. Steering
		// toward a blocked tile ends the buff.
		if( !unit.isMoving && !unit.Contains( UnitState.STUN ) && !Scene_Game.Get().terrain.IsMovable( unit, player.GetControlDir() ) )
			unit.CancelBuff( dataID );
	}

	public override void destroy()
	{
		base.destroy();
		// Re-enables the skill button that start disabled for the local unit.
		if( unit.isMe )
			Scene_Game.Get().SetSkillBtn( true );
	}
}

public class Buff25_Spin : BuffBase
{
	public Buff25_Spin( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
	}
	
	public override void start()
	{
		base.start();
		// time is the remaining duration at start, so the spin is meant to last as long as the
		// buff.
		unit.Spin( time );
	}
	
	public override void destroy()
	{
		base.destroy();
		unit.StopSpin();
	}
}

public class Buff26_AutoMoveHelper : BuffBase
{
	private Transform skillTransform;
	private Vector2 dir;
	private bool useAnimator;
	private Animator animator;

	public Buff26_AutoMoveHelper( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
	}

	public override void start()
	{
		base.start();

		ResourceSkill skill = null;
		// Room mode 47 uses skill 1134, mode 56 uses skill 1598, and both drive an Animator. Any
		// other mode uses skill 1529, mirrors the sprite by hand, and shows it only for the local
		// player. If the skill lookup fails, skillTransform stays null, and update and destroy
		// then do nothing.
		if( Scene_Game.Get().room.mode == 47 )
		{
			skill = ResourceManager.Get().getSkillByID( 1134 );
			if( skill == null )
				return;

			skillTransform = Scene_Game.Get().ShowEffect( skill, unit );
			useAnimator = true;
			animator = skillTransform.GetComponent<Animator>();
		}
		else if( Scene_Game.Get().room.mode == 56 )
		{
			skill = ResourceManager.Get().getSkillByID( 1598 );
			if( skill == null )
				return;
			
			skillTransform = Scene_Game.Get().ShowEffect( skill, unit );
			useAnimator = true;
			animator = skillTransform.GetComponent<Animator>();
		}
		else
		{
			skill = ResourceManager.Get().getSkillByID( 1529 );
			if( skill == null )
				return;
			
			if( unit is MyPlayerUnit )
				skillTransform = Scene_Game.Get().ShowEffect( skill, unit );
			
			useAnimator = false;
		}
	}
	
	public override void update( float dt )
	{
		if( skillTransform == null )
			return;

		// dir starts as the zero vector, so the first update with a non-zero gameDirection always
		// sets the orientation. After that, work happens only when the direction changes.
		if( dir != unit.gameDirection )
		{
			// Scale and rotation are reset first, so a turn from vertical to horizontal drops the
			// earlier rotation.
			skillTransform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			skillTransform.localRotation = Quaternion.Euler( new Vector3( 0.0f, 0.0f, 0.0f ) );

			if( useAnimator && animator != null )
			{
				// x is tested before y. A diagonal such as (1, 1) counts as RIGHT.
				if( unit.gameDirection.x > 0.0f )
				{
					animator.SetTrigger( "RIGHT" );
				}
				else if( unit.gameDirection.x < 0.0f )
				{
					animator.SetTrigger( "LEFT" );
				}
				else if( unit.gameDirection.y > 0.0f )
				{
					animator.SetTrigger( "DOWN" );
				}
				else if( unit.gameDirection.y < 0.0f )
				{
					animator.SetTrigger( "UP" );
				}
			}
			else
			{
				if( unit.gameDirection.x > 0.0f )
				{
					// Facing right mirrors the sprite on x and flips the sign of its local z.
					skillTransform.localScale = new Vector3( -1.0f, 1.0f, 1.0f );
					Vector3 p = skillTransform.localPosition;
					skillTransform.localPosition = new Vector3( p.x, p.y, -p.z );
				}
				else if( unit.gameDirection.x < 0.0f )
				{
					skillTransform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
				}
				else if( unit.gameDirection.y > 0.0f )
				{
					// Up and down rotate the effect 90° and 270° about z instead of mirroring it.
					skillTransform.localRotation = Quaternion.Euler( new Vector3( 0.0f, 0.0f, 90.0f ) );
					
				}
				else if( unit.gameDirection.y < 0.0f )
				{
					skillTransform.localRotation = Quaternion.Euler( new Vector3( 0.0f, 0.0f, 270.0f ) );
				}
			}

			dir = unit.gameDirection;
		}
	}
	
	public override void destroy()
	{
		base.destroy();

		if( skillTransform != null )
		{
			// The effect goes back to the "SkillEffect" pool rather than being destroyed outright.
			PathologicalGames.SpawnPool pool = PathologicalGames.PoolManager.Pools[ "SkillEffect" ];
			Scene_Game.Get().DestroySkill( pool, skillTransform, unit );
		}
	}
}

public class Buff27_DirectionFlip : BuffBase
{
	public Buff27_DirectionFlip( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
	}
	
	public override void start()
	{
		base.start();
		ShootEffect();
	}
	
	public override void destroy()
	{
		base.destroy();
		ShootEffect();
	}
	
	private void ShootEffect()
	{
		if( !unit.isMe )
			return;
		
		// The same effect, skill 853, is shot both when the buff starts and when it ends.
		unit.ShootSkill( 853, unit.gamePosition, unit.gameDirection, -1, false );
	}
}

public class Buff28_SizeChange : BuffBase
{
	public Buff28_SizeChange( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
	}
	
	public override void start()
	{
		base.start();

		// The cast to float comes before the division. For example, paramInt 50 gives addScale
		// 0.5, where integer division would give 0.
		unit.addScale = (float) paramInt / 100;
		ShootEffect();
	}
	
	public override void destroy()
	{
		base.destroy();
		// Resets addScale to 0 rather than to a saved earlier value.
		unit.addScale = 0.0f;
		ShootEffect();
	}
	
	private void ShootEffect()
	{
		if( !unit.isMe )
			return;
		
		unit.ShootSkill( 855, unit.gamePosition, unit.gameDirection, -1, false );
	}
}

public class Buff29_ChangeWing : BuffBase
{
    public Buff29_ChangeWing( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
	}
	
	public override void start()
	{
		base.start();

		// HandleTUnit is called with the same unitInfo at both start and end. Whatever differs
		// between the two calls comes from the unit's own state.
		unit.HandleTUnit(unit.unitInfo);
		ShootEffect();
	}
	
	public override void destroy()
	{
		base.destroy();

		unit.HandleTUnit(unit.unitInfo);
		ShootEffect();
	}
	
	private void ShootEffect()
	{
		if( !unit.isMe )
			return;
		
		unit.ShootSkill( 854, unit.gamePosition, unit.gameDirection, -1, false );
	}
}

public class Buff3 : BuffBase
{
	public Buff3( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
		MyPlayerUnit myPlayerUnit = GameManager.Get().myPlayerUnit; 
		if( unit == myPlayerUnit )
		{
			// Same one-shot equip as Buff14, with skill 301.
			Scene_Game.Get().equipOneshotSkill( 301, 1, 1 );
		}
	}
}

public class Buff30_UFO : BuffBase
{
	private const int UFO_FAIL_UNIT = 2713;
	private const int UFO_SUCCESS_UNIT = 2714;
	public Buff30_UFO( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
		MyPlayerUnit myPlayerUnit = GameManager.Get().myPlayerUnit; 
		if( unit == myPlayerUnit )
		{
			Scene_Game scene_Game = Scene_Game.Get();
			// An existing panel is reused. Its target list is cleared first, so only the two UFO
			// unit IDs stay.
			if( scene_Game.panelUnit == null )
			{
				scene_Game.panelUnit = UnityEngine.Object.Instantiate( scene_Game.panelUnitPrefab, scene_Game.inGamePanel.transform ) as Panel_Smell;
			}
			
			scene_Game.panelUnit.ClearTargetDataID();
			scene_Game.panelUnit.AddTargetDataID( UFO_FAIL_UNIT );
			scene_Game.panelUnit.AddTargetDataID( UFO_SUCCESS_UNIT );
			Utility.SetActive( scene_Game.panelUnit, true );
		}
	}
	
	public override void destroy()
	{
		base.destroy();
		
		MyPlayerUnit myPlayerUnit = GameManager.Get().myPlayerUnit;
		if( unit == myPlayerUnit )
		{
			Scene_Game scene_Game = Scene_Game.Get();
			// The field is not cleared. A later creation check relies on a destroyed Unity object
			// comparing equal to null.
			if( scene_Game.panelUnit != null )
				UnityEngine.Object.Destroy(scene_Game.panelUnit.gameObject);
		}
	}
}

public class Buff31_FashionCurtain : BuffBase
{
	private Transform skillTransform;
	private Animator animator;
	
	public Buff31_FashionCurtain( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
	}
	
	public override void start()
	{
		base.start();
		
		ResourceSkill skill = ResourceManager.Get().getSkillByID( 1149 );
		if( skill == null )
			return;

		skillTransform = Scene_Game.Get().ShowEffect( skill, unit );
		animator = skillTransform.GetComponent<Animator>();
		// The offset moves the curtain down 28 and forward by 360 in local z, relative to where
		// ShowEffect placed it.
		skillTransform.localPosition += new Vector3(0f, -28f, -360f);
	}
	
	public override void destroy()
	{
		// Closing is deferred. base.destroy runs only at the end of the coroutine, so isValid()
		// keeps returning true for about 2 s after this call, as long as time remains.
		unit.StartCoroutine( OpenAndDestroy() );
	}
	
	System.Collections.IEnumerator OpenAndDestroy()
	{
		// Plays READY, waits 1 s, plays OFF, and waits 1 s more before marking the buff destroyed
		// and pooling the effect.
		animator.SetTrigger( "READY" );
		yield return new WaitForSeconds(1f);
		animator.SetTrigger( "OFF" );
		yield return new WaitForSeconds(1f);

		base.destroy();

		if( skillTransform != null )
		{
			PathologicalGames.SpawnPool pool = PathologicalGames.PoolManager.Pools[ "SkillEffect" ];
			Scene_Game.Get().DestroySkill( pool, skillTransform, unit );
		}
	}
}

public class Buff4 : BuffBase
{
	public Buff4( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
		MyPlayerUnit myPlayerUnit = GameManager.Get().myPlayerUnit; 
		if( unit == myPlayerUnit ) // right check. only for me
		{
			Scene_Game.Get().equipOneshotSkill( 302, 1, 1 );
		}
	}
}

public class Buff5 : BuffBase
{
	private ResourceSkill shotSkill;
	
	public Buff5( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
		if( GameManager.Get().myPlayerUnit == unit ) // right check. only for me
		{
			shotSkill = ResourceManager.Get().getSkillByID( 100 );
			// Sets the shot delay to 0.2 s for the local player. destroy restores it to the
			// cooldown of skill 100, which is cached here.
			Scene_Game.Get().shotDelay = 0.2f; // not server object but buff we can use fastshot
			Scene_Game.Get().animateSkillButton( 0 );
		}
	}

	/// <summary>
	/// Left empty on purpose, because all setup happens in the constructor.
	/// </summary>
	public override void start()
	{
	}
	
	public override void destroy()
	{
		if( GameManager.Get().myPlayerUnit == unit )
		{
			Scene_Game.Get().shotDelay = shotSkill.coolTime;
		}
	}
}

public class Buff6 : BuffBase
{
	public Buff6( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
		if( GameManager.Get().myPlayerUnit == unit ) // right check. only for me
		{
			// Animates skill button 0 for the local player only. Nothing is undone when the buff
			// ends.
			Scene_Game.Get().animateSkillButton( 0 );
		}
	}
	
	public override void start()
	{
	}
}

public class Buff8 : BuffBase
{
	public Buff8( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
		unit.trailEnabled = true;
	}
	
	public override void destroy()
	{
		base.destroy();
		unit.trailEnabled = false;
	}
}

public class Buff9 : BuffBase // VACCINE ㅅㅠ
{
	private GameObject effectObject;
	
	public Buff9( MovableUnit unit, int dataID, float time ) : base( unit, dataID, time )
	{
		// Assigns both the field and a local variable. The coroutine reads the field.
		GameObject effectObject = this.effectObject = new UnityEngine.GameObject( "Effect");
		effectObject.transform.parent = unit.transform; // effect as child
		// Copies the hp bar's local position, so the potion effect shows at the bar's height, with
		// z pulled forward to -155.
		Vector3 localPos = unit.hpBar.transform.localPosition;
		localPos.z = -155.0f;
		effectObject.transform.localPosition = localPos;
		GameSprite sprite = effectObject.AddComponent<GameSprite>();
		sprite.atlas = DataManager.get().buffsAtlas;
		sprite.actionName = "effect_potion";
		sprite.GetComponent<Renderer>().sortingOrder = 1;

		// effect blink loop
		TweenAlpha ta = TweenAlpha.Begin( effectObject, 0.5f, 1f );
		// Fades alpha between 0.5 and 1.0, ping-ponging every 0.4 s, until the object is
		// destroyed.
		ta.from = 0.5f;
		ta.to = 1.0f;
		ta.duration = 0.4f;
		ta.style = UITweener.Style.PingPong;
		ta.PlayForward();

		unit.StartCoroutine(WaitAndDestroySprite());
	}
	
	System.Collections.IEnumerator WaitAndDestroySprite()
	{ // the effects are destroyed after given secs.
		// The effect is removed after a fixed 3 s, whatever the buff's own time. There is no
		// destroy override.
		yield return new WaitForSeconds(3f);
		if( effectObject != null )
		{
			UnityEngine.Object.Destroy(effectObject);
		}
	}
}

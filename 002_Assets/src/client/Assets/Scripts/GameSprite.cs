/*
 * Animates a sprite from named actions, each a list of timed shots, drawn through a UI2DSprite
 * when the object has one and otherwise through a SpriteRenderer. Actions come from one of two
 * exclusive sources: a ResourceSprite, or a UIAtlas whose sprites each become a single-shot action
 * in actionMap. Setting either source clears the other and selects its first action. Choosing an
 * action resets the play clock and raises _changed, and Update then draws the shot picked by
 * elapsed time, applying that shot's flips and offsets relative to _originPos. A static list keeps
 * one name entry for each live instance holding a ResourceSprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;

public class GameSprite : UIRect
{
	/// <summary>
	/// Holds one entry per GameSprite holding a ResourceSprite, so a name shared by two instances
	/// appears twice, and List.Remove drops only one occurrence.
	/// </summary>
	public static List<string> refResourceSprites = new List<string>();
	/// <summary>
	/// Filled only in atlas mode, with one single-shot action per atlas sprite name; it is cleared
	/// whenever the source changes.
	/// </summary>
	private Dictionary<string, ResourceSprite.Action> actionMap = new Dictionary<string, ResourceSprite.Action>();
	
	private Transform _transform;
	
	private ResourceSprite _resourceSprite;
	private UIAtlas _atlas;
	
	/// <summary>
	/// Both stay -1 until an action is first set; after that they hold the first shot's bounds
	/// size, or 0 when there is no action.
	/// </summary>
	private int _width = -1;
	private int _height = -1;
	/// <summary>
	/// Signed vertical scale written by Update, negative when the current shot is flipped
	/// vertically, and also written by SetFixedScale.
	/// </summary>
	private float _scaleY = 1.0f;
	
	private string _actionName;

	private bool _playing;
	private bool _playOnce;
	/// <summary>
	/// Seconds played in the current action; dividing this by delayTime gives the frame index.
	/// </summary>
	private float _playingDelta;
	
	/// <summary>
	/// Forces Update to redraw even when the frame index has not moved.
	/// </summary>
	private bool _changed;
	
	private ResourceSprite.Action _currentAction;
	/// <summary>
	/// Remaining passes; any value not above zero repeats forever, because Update only counts down
	/// positive values.
	/// </summary>
	private int _loops = -1;
	
	private bool _isIdle;

	/// <summary>
	/// Set by ReserveResetFXRGB and consumed on the next Update.
	/// </summary>
	private bool resetFXRGB;
	private _2dxFX_ColorRGB _fxRGB;
	
	public bool removeOnFinish;
	
	private SpriteRenderer _renderer;
	public UI2DSprite ngui2DSprite;

	
	//~ For Designer
	public UIAtlas embededAtlas;
	public string initActionName;
	
	public Vector2 pivot = new Vector2(0.5f, 0.5f);
	
	//---------------------------------------------
    public Transform transform
    {
        get
        {
            if (_transform == null)
            {
                _transform = GetComponent<Transform>();
            }
            return _transform;
        }
    }

	/// <summary>
	/// The setter also refreshes width and height, so assigning null here reports a 0 by 0 size.
	/// </summary>
	private ResourceSprite.Action currentAction
	{
		get
		{
			return _currentAction;
		}
		set
		{
			_currentAction = value;
			SetSizeToFirstSpriteOfAction();
		}
	}

	public _2dxFX_ColorRGB fxRGB
	{
		get
		{
			if (_fxRGB == null)
			{
				_fxRGB = this.GetComponent<_2dxFX_ColorRGB>();
			}
			return _fxRGB;
		}
	}

	public Rect bounds
	{
		get
		{
			return new Rect(0, 0, width, height);
		}
	}
	
	/// <summary>
	/// Reads and writes go to the SpriteRenderer when present, otherwise to the UI2DSprite; with
	/// neither, reads return white and writes are dropped.
	/// </summary>
	public Color color
	{
		get
		{
			if (_renderer != null)
			{
				return _renderer.color;
			}
			else if (ngui2DSprite != null)
			{
				return ngui2DSprite.color;
			}
			return Color.white;
		}
		
		set
		{
			if (_renderer != null)
			{
				_renderer.color = value;
			}
			else if (ngui2DSprite != null)
			{
				ngui2DSprite.color = value;
			}
		}
	}
	
	public Sprite sprite
	{
		get
		{
			return _renderer.sprite;
		}
	}
	
	private int _renderQueue = -1;
	/// <summary>
	/// Stored even without a SpriteRenderer, so CheckSpriteRenderer can apply it once one exists;
	/// -1 leaves the material's queue untouched.
	/// </summary>
	public int renderQueue
	{
		get
		{
			return _renderQueue;
		}
		
		set
		{
			_renderQueue = value;
			if (_renderer != null)
			{
				_renderer.material.renderQueue = _renderQueue;
			}
		}
	}
	
	public SpriteRenderer spriteRenderer
	{
		get
		{
			CheckSpriteRenderer();
			return _renderer;
		}
	}
	
	public static void DeleteReference(ResourceSprite resSprite)
	{
		if (resSprite != null)
		{
			refResourceSprites.Remove(resSprite.name);
		}
	}

	public static void AddRefernece(ResourceSprite resSprite)
	{
		if (resSprite != null)
		{
			refResourceSprites.Add(resSprite.name);
		}
	}

    /// <summary>
    /// Switching source releases the old reference, registers the new one and drops any atlas
    /// actions. It then picks the first key of actions in the dictionary's enumeration order.
    /// Assigning the same object does nothing.
    /// </summary>
    public ResourceSprite resourceSprite
    {
        get
        {
            return _resourceSprite;
        }
        set
        {
			if (_resourceSprite == value) return;
			_atlas = null;
            _actionName = null;
			
			DeleteReference(_resourceSprite);
			
			_resourceSprite = value;
			
			AddRefernece(_resourceSprite);
			
            _actionName = null;
            currentAction = null;
			
			actionMap.Clear();
            if (value != null && _resourceSprite.actions.Count > 0)
			{
				actionName = _resourceSprite.actions.Keys.First();
			}
        }
    }

	/// <summary>
	/// Write-only. Turns every atlas sprite into a one-shot action keyed by its name, detaches any
	/// ResourceSprite, then selects the first entry.
	/// </summary>
	public UIAtlas atlas
	{
		set
		{
			if (_atlas == value) return;
			_atlas = value;
			
			DeleteReference(_resourceSprite);
			_resourceSprite = null;
			
			_actionName = null;
			currentAction = null;
			
			actionMap.Clear();
			if (value != null)
			{
				for (int i = 0; i < value.spriteList.Count; ++i)
				{	
					var actSprite = value.spriteList[i];
					var action = new ResourceSprite.Action();
					actionMap[actSprite.name] = action;

					if (actSprite.cachedSprite != null)
					{
						action.shots.Add(new ResourceSprite.Shot(new Rect(actSprite.x, actSprite.y, actSprite.width, actSprite.height), 
							actSprite.cachedSprite));
					}
					else
					{
						// The atlas y is converted for Sprite.Create as texture height minus y
						// minus sprite height: a 50-high sprite at y 100 on a 512-high texture
						// starts at 362.
						Sprite sprite = Sprite.Create(value.texture as Texture2D, new Rect(actSprite.x, value.texture.height - 
							actSprite.y - actSprite.height, actSprite.width, actSprite.height), pivot);

						action.shots.Add(new ResourceSprite.Shot(new Rect(actSprite.x, actSprite.y, actSprite.width, actSprite.height), 
							sprite));
						
						// The Sprite is cached on the atlas entry, so later assignments of the
						// same atlas reuse it instead of creating another.
						actSprite.cachedSprite = sprite;
					}
				}
				if (actionMap.Count > 0)
				{
					actionName = actionMap.Keys.First();
				}
			}
		}
	}
	
    public string actionName
    {
        get
        {
            return _actionName;
        }
        set
        {
			if (_actionName == value) return;
			_actionName = value;
            if (value != null)
			{
				if (_resourceSprite == null)	//~ From use atlas
				{
					// In atlas mode an unknown name leaves the action null through TryGetValue's
					// default, so nothing is drawn.
					actionMap.TryGetValue(value, out _currentAction);
				}
				else
				{
					_resourceSprite.TryGetAction(value, out _currentAction);
				}
				// Any name containing "idle" counts, for example "run_idle" as well as "idle".
				_isIdle = _actionName.Contains("idle");
				// The size has to be refreshed here because _currentAction was written directly,
				// bypassing the currentAction setter.
				SetSizeToFirstSpriteOfAction();
			}
			else
			{
				currentAction = null;
			}
			MarkAsChanged();
        }
    }
	
	public bool isIdle
	{
		get
		{
			return _isIdle;
		}
	}

    public int width
    {
        get
        {
            return _width;
        }
    }

	public int height
	{
		get
		{
			return _height;
		}
	}
	
	public float scaleY
	{
		get
		{
			return _scaleY;
		}
	}
	
	public bool playing
	{
		get
		{
			return _playing;
		}
	}

	public bool playOnce
	{
		get
		{
			return _playOnce;
		}
		set
		{
			_playOnce = value;
		}
	}
	
    private void MarkAsChanged()
    {
		_playingDelta = 0;
        _changed = true;
    }
	
	/// <summary>
	/// Does not reset the clock, so playback continues from the current elapsed time; the default
	/// of -1 loops forever.
	/// </summary>
	public void Play(int loops = -1)
	{
		_loops = loops;
		_playing = true;
	}
    
	/// <summary>
	/// The next Update shows shot 0. With removeOnFinish set, the whole GameObject is destroyed,
	/// which also releases the ResourceSprite reference through OnDestroy.
	/// </summary>
	public void Stop()
	{
		if (!_playing) return;
		_playing = false;
		
		_playingDelta = 0;
		_playOnce = false;
		
		MarkAsChanged();

		if (removeOnFinish)
		{
			Destroy(this.gameObject);
		}
	}

	public void Awake()
	{
		_transform = _transform == null ? GetComponent<Transform>() : _transform;
		// An origin set through SetOriginPosition before Awake is kept; only a zero origin is
		// replaced by the current local position.
		_originPos = _originPos == Vector3.zero ? transform.localPosition : _originPos;

		CheckSpriteRenderer();
		
		// The designer fields go through the setters, so a null embededAtlas changes nothing and
		// initActionName selects from whatever source is set.
		atlas = embededAtlas;
		actionName = initActionName;
	}
	
	private void CheckSpriteRenderer()
	{
		// A UI2DSprite on the object takes priority; a SpriteRenderer is reused or added only when
		// there is none.
		ngui2DSprite = ngui2DSprite == null ? GetComponent<UI2DSprite>() : ngui2DSprite;
		if (ngui2DSprite == null)
		{
			SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
			if (renderer == null)
			{
				_renderer = gameObject.AddComponent<SpriteRenderer>();
			}
			else
			{
				_renderer = renderer;
			}
		}
		
		if (_renderQueue != -1 && _renderer != null)
		{
			_renderer.material.renderQueue = _renderQueue;
		}
	}
	
	public void MakePixelPerfect()
	{
	}
	
	public void Update()
	{
		if (resetFXRGB)
		{
			ResetFXRGB();
			resetFXRGB = false;
		}

		// Single-shot actions never advance. The index is compared before and after adding this
		// frame's time, so a redraw happens only when a frame boundary is crossed.
		if (_playing && _currentAction != null && _currentAction.shots.Count> 1)
		{
			//~ previous idx
			var prevIdx = (int)(_playingDelta / _currentAction.delayTime) % _currentAction.shots.Count;
			
			_playingDelta += Time.deltaTime;

			//~ current idx
			var curIdx = (int)(_playingDelta / _currentAction.delayTime) % _currentAction.shots.Count;
			
			if (curIdx != prevIdx)
			{
				_changed = true;
			}
		}
		if (_changed)
		{
			_changed = false;
			
			if (_currentAction == null || _currentAction.shots.Count == 0)
			{
				if (_renderer != null)
				{
					_renderer.sprite = null;
				}
				else if (ngui2DSprite != null)
				{
					ngui2DSprite.sprite2D = null;
				}
				return;
			}
			int idx = 0;
			if (_playing)
			{
				// Example: a delayTime of 0.1 with four shots and 0.35 seconds elapsed gives index
				// 3, the last shot.
				idx = (int)(_playingDelta / _currentAction.delayTime) % _currentAction.shots.Count;
				// Loops are counted on reaching the last shot. Play(2) over four shots drops
				// _loops to 1 at the end of the first pass and stops at the end of the second.
				// Stop then resets the clock, so the next Update shows shot 0.
				if (_currentAction.shots.Count != 1 && _loops > 0 && idx == _currentAction.shots.Count - 1)
				{
					if (--_loops == 0)
					{
						Stop();
					}
				}
			}
			else
			{
				idx = 0;
			}
			
			var shot = _currentAction.shots[idx];
			var s = shot.sprite;
			
			if (_renderer != null)
			{
				_renderer.sprite = s;
			}
			else if (ngui2DSprite != null)
			{
				ngui2DSprite.sprite2D = s;
				// The widget is resized to the shot's texture rect whenever the frame changes.
				ngui2DSprite.width = (int)s.textureRect.size.x;
				ngui2DSprite.height = (int)s.textureRect.size.y;
			}

			// Scale magnitudes are kept and only their signs follow the shot's flip flags, so
			// flipping never changes the size.
			_scaleY = Mathf.Abs(_transform.localScale.y) * (shot.yFlip ? -1 : 1);
			
			//~ Flip Support
			_transform.localScale = new Vector3(Mathf.Abs(_transform.localScale.x) * (shot.xFlip ? -1 : 1), _scaleY, _transform.localScale.z);
			// Offsets are applied relative to _originPos each time, not accumulated.
			_transform.localPosition = _originPos + new Vector3(shot.xOffset, shot.yOffset);
		}
	}

	//~ UIRect Override
	public override float alpha
	{
		get
		{
			return color.a;
		}
		set
		{
			Color color = this.color;
			color.a = value;
			this.color = color;
		}
	}

	/// <summary>
	/// Ignores frameID and any parent alpha; the result is just the alpha of the current colour.
	/// </summary>
	public override float CalculateFinalAlpha(int frameID)
	{
		return color.a;
	}

	//~ UIRect Override
	public override Vector3[] localCorners
	{
		get
		{
			return null;
		}
	}

	//~ UIRect Override
	public override Vector3[] worldCorners
	{
		get
		{
			return null;
		}
	}

	protected override void OnAnchor()
	{
	}
	
	protected override void OnStart()
	{
	}

	private bool _isFixedScale;
	private Vector2 _fixedScale;
	/// <summary>
	/// Replaces the local scale outright; the next frame change in Update reapplies flip signs to
	/// this scale's magnitudes.
	/// </summary>
	public void SetFixedScale(bool set, Vector2 scale = new Vector2())
	{
		_isFixedScale = set;
		_fixedScale = scale;
		this.transform.localScale = scale;
		
		_scaleY = scale.y;
	}

	public bool HasAction(string actionName)
	{
		if (actionName == null) return false;
		
		if (_resourceSprite != null)
		{
			return _resourceSprite.actions.ContainsKey(actionName);
		}
		else
		{
			return actionMap.ContainsKey(actionName);
		}
	}

	public ResourceSprite.Shadow GetShadow()
	{
		return currentAction == null ? null : currentAction.shadow;
	}

	private Vector3 _originPos = Vector3.zero;
	public void SetOriginPosition(Vector3 pos)
	{
		_originPos = pos;
	}

	/// <summary>
	/// Size is the first shot's bounds in world units, truncated to an int: 1.9 units becomes 1.
	/// </summary>
	private void SetSizeToFirstSpriteOfAction()
	{
		if (_currentAction != null && _currentAction.shots.Count > 0)
		{
			Vector3 size = _currentAction.shots[0].sprite.bounds.size;
			_width = (int) size.x;
			_height = (int) size.y;
		}
		else
		{
			_width = 0;
			_height = 0;
		}
	}

	public void ReserveResetFXRGB()
	{
		resetFXRGB = true;
	}

	/// <summary>
	/// The coroutine starts only while the component is active and enabled; otherwise the reset is
	/// dropped.
	/// </summary>
	private void ResetFXRGB()
	{
		if (!isActiveAndEnabled) return;
		StartCoroutine(ResetFXRGBInner());
	}

	/// <summary>
	/// Turns RGB on at the end of one frame and off at the end of the next. It uses the cached
	/// _fxRGB, so it only acts after the fxRGB property has fetched the component.
	/// </summary>
	private IEnumerator ResetFXRGBInner()
	{
		yield return new WaitForEndOfFrame();
		if (_fxRGB != null)
		{
			_fxRGB.SetRGB(true, 0, 0, 0);
		}
		yield return new WaitForEndOfFrame();
		if (_fxRGB != null)
		{
			_fxRGB.SetRGB(false, 0, 0, 0);
		}
	}

	/// <summary>
	/// Balances the registration made when the ResourceSprite was assigned.
	/// </summary>
	private void OnDestroy()
	{
		DeleteReference(_resourceSprite);
	}
}

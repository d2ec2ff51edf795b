/*
 * Moves the camera every LateUpdate using the first mode that applies: fixed point, flow scroll,
 * following a target, or free/touch position. Each mode adds a pivot offset that eases toward
 * pivotTo. Unless fixed, the result is clamped to terrain.mapBounds, or centred on the map along
 * any axis where the map is smaller than the view. The target getter falls back to the local
 * player and drops targets no longer spawned in the pools. In observer mode it may advance to the
 * next observed player. The ortho properties compute the view size and rect at most once per
 * frame.
 */
using System;
using UnityEngine;
using DG.Tweening;
using PathologicalGames; //삭제하면 안됨

public class FollowCamera : CachedTransform
{


	const string POOL_MOVABLEUNIT = "MovableUnit";
	const string POOL_STORYMODEUNIT = "StoryModePrefab";
	const string POOL_TINYSTORYMODEUNIT = "TinyStoryModePrefab";
	
	public Terrain2D terrain;
	
	bool _fix = false;
	bool _flow;
	private bool _isTargetMovableUnit;
	public const string CAM_POS = "CAM_POS";

	Camera _camera;
	GameObject _target;
	
	/// <summary>
	/// Horizontal scroll speed in flow mode, applied per second and scaled by MoveRatio.
	/// </summary>
	int _moveSpeed;
	float _moveRatio = 1f;
	
	private Vector3 _fixPosition;
	public bool isFixed { get { return _fix; } }
	/// <summary>
	/// pivotTo is a fraction of the view size. _nowPivot is the world offset actually applied, and
	/// LateUpdate moves it toward pivotTo × view size.
	/// </summary>
	Vector3 pivotTo = Vector3.zero;
	Vector3 _nowPivot = Vector3.zero;
	public Vector3 nowPivot { get { return _nowPivot; } }

	private bool _touchMode;
	public bool IsFlow { get { return _flow; } }

	public float MoveRatio
	{
		get { return _moveRatio; }
		set { _moveRatio = value; }
	}
	public bool TouchMode { get { return _touchMode; } }

	public Camera GetCamera { get { if(_camera == null) _camera = GetComponent<Camera>(); return _camera; } }

	/// <summary>
	/// A pooled target that is no longer spawned in either pool is released and the local player is
	/// returned instead. In observer mode with no target, it asks the scene for the next player
	/// and, if none is set and no effect is playing, fixes the camera at the origin via SetFix's
	/// default position.
	/// </summary>
	public GameObject target
	{
		get
		{
			GameObject myPlayerUnit = !Scene_Game.Get().ObserverMode && GameManager.Get().myPlayerUnit != null ? GameManager.Get().myPlayerUnit.gameObject : null;
			
			if (_target)
			{
				if(_isTargetMovableUnit && !PoolManager.Pools[POOL_MOVABLEUNIT].IsSpawned(_target.transform) && !PoolManager.Pools[POOL_STORYMODEUNIT].IsSpawned(_target.transform))
				{
					_target = null;

					return myPlayerUnit;
				}

				return _target;
			}

			if(Scene_Game.Get().ObserverMode)
			{
				Scene_Game.Get().OnClickNextObserve();
				
				if(_target == null && Scene_Game.Get().isDuringEffect == false)
					SetFix(true);
			}
			
			return myPlayerUnit;
		}
	}

	public float orthoWidth
	{
		get
		{
			// Caches by Time.frameCount, so repeated reads in one frame reuse the same value. It
			// uses _camera assigned in Awake.
			int frameCount = Time.frameCount;

			if (_orthoWidthFrameCounter == frameCount) {
				return _orthoWidth;
			}

			_orthoWidthFrameCounter = frameCount;

			float screenAspectRatio = _camera.pixelRect.width / _camera.pixelRect.height;
			float cameraHeight = _camera.orthographicSize * 2;
			float cameraWidth = cameraHeight * screenAspectRatio;

			return _orthoWidth = cameraWidth;
		}
	}

	public float orthoHeight
	{
		get
		{
			int frameCount = Time.frameCount;
			
			if (_orthoHeightFrameCounter == frameCount) {
				return _orthoHeight;
			}
			
			_orthoHeightFrameCounter = frameCount;

			float cameraHeight = _camera.orthographicSize * 2;

			return _orthoHeight = cameraHeight;
		}
	}

	public Rect orthoRect
	{
		get
		{
			int frameCount = Time.frameCount;
			
			if (_orthoRectFrameCounter == frameCount) {
				return _orthoRect;
			}
			
			_orthoRectFrameCounter = frameCount;

			// Predicts where the camera will sit using the same mode order as LateUpdate. Unlike
			// LateUpdate, it clamps in every mode and has no centring fallback for a map smaller
			// than the view. It also writes the shared field p.
			if(_fix)
				p = _fixPosition + nowPivot;
			else if(_flow)
				p = transform.position + nowPivot;
			else if(TouchMode == false && target != null)
				p = target.transform.position + nowPivot;
			else
				p = transform.position + nowPivot;

			var mapBounds = terrain.mapBounds;

			var screenAspectRatio = _camera.pixelRect.width / _camera.pixelRect.height;
			var cameraHeight = _camera.orthographicSize * 2;
			var cameraWidth = cameraHeight * screenAspectRatio;
			
			p.x = Math.Max(p.x, mapBounds.xMin + cameraWidth / 2);
			p.y = Math.Max(p.y, mapBounds.yMin + cameraHeight / 2);
			
			p.x = Math.Min(p.x, mapBounds.xMax - cameraWidth / 2);
			p.y = Math.Min(p.y, mapBounds.yMax - cameraHeight / 2);

			Rect orthoRect = new Rect(p.x - cameraWidth / 2, p.y - cameraHeight / 2, cameraWidth, cameraHeight);

			return _orthoRect = orthoRect;
		}
	}

	int _orthoWidthFrameCounter;
	float _orthoWidth;
	int _orthoHeightFrameCounter;
	float _orthoHeight;
	int _orthoRectFrameCounter;
	Rect _orthoRect;

	void Awake()
	{
		_camera = GetComponent<Camera>();
	}

	void Start()
	{
	}

	FixedSizeList<Vector2> _moveSpeedList = new FixedSizeList<Vector2>(5);

	/// <summary>
	/// A field, so when no branch below assigns it (flow before a target exists), the previous
	/// frame's position is reused.
	/// </summary>
	Vector3 p;
	public void LateUpdate()

	{

		if (_touchMode == false && target == null && _flow == false && _fix == false)
			return;


		var orthoWidth = this.orthoWidth;
		var orthoHeight = this.orthoHeight;

		var nowPivotTo = new Vector3(pivotTo.x * orthoWidth,pivotTo.y * orthoHeight);

		// The pivot moves 200 units per second and snaps once the remaining gap is smaller than
		// one step. At deltaTime 0.02 the step is 4, so a gap of 10 becomes 6, then snaps.
		if (nowPivot != nowPivotTo)
		{
			var diff = nowPivotTo - nowPivot;
			var dist = Time.deltaTime * 200f;
			
			_nowPivot += (diff.normalized * dist);
			
			if ((nowPivotTo - nowPivot).magnitude < dist)
			{
				_nowPivot = nowPivotTo;
			}
		}

		if (_fix)
		{
			p = _fixPosition + nowPivot;
		}
		else if (_flow) {
			// The first flow frame starts from the target plus _flowSpeed. Later frames scroll
			// right from the current position by _moveSpeed × deltaTime × MoveRatio.
			if (_first) {
				p  = transform.position + new Vector3(_moveSpeed * Time.deltaTime * MoveRatio, 0, 0);		
			} else if (target != null)
			{
				p = target.transform.position + _flowSpeed;

				_first = true;
			}
		} else if (_touchMode == false) {
			p = target.transform.position + nowPivot;
		} else {		
			p = transform.position + nowPivot;
		}

		if (Scene_Game.Get().ObserverMode)
		{
			Vector3 mp = Input.mousePosition;
			
			// In observer mode, a press switches to touch mode and records the world point. While
			// the button is held, the camera shifts opposite to the drag offset. Presses are
			// ignored in RECORD rooms.
			if(Input.GetMouseButtonDown(0) && GameManager.Get().room.mode != RoomMode.RECORD)
			{
				if(_touchMode == false)
				{
					_touchMode = true;
					Scene_Game.Get().RefreshPlayerList(false);
				}

				_touchPos = Camera.main.ScreenToWorldPoint(new Vector3(mp.x, mp.y, 10 - transform.position.z));
			}
			else if(_touchMode && Input.GetMouseButton(0))
			{
				Vector3 tp = Camera.main.ScreenToWorldPoint(new Vector3(mp.x, mp.y, 10 - transform.position.z));
				
				Vector3 diffPos = tp - _touchPos;

				p.x -= diffPos.x;
				p.y -= diffPos.y;
			}
		}
		
		var mapBounds = terrain.mapBounds;

		if(_fix == false)
		{
			var screenAspectRatio = _camera.pixelRect.width / _camera.pixelRect.height;
			var cameraHeight = _camera.orthographicSize * 2;
			var cameraWidth = cameraHeight * screenAspectRatio;
			
			// Example: for a map spanning 0–100 on x and a view 20 wide, the centre x is held
			// within 10–90.
			if(mapBounds.width > cameraWidth)
			{
				p.x = Math.Max(p.x, mapBounds.xMin + cameraWidth / 2);
				p.x = Math.Min(p.x, mapBounds.xMax - cameraWidth / 2);
			}
			else
			{
				p.x = mapBounds.center.x;
			}
			
			if(mapBounds.height > cameraHeight)
			{
				p.y = Math.Max(p.y, mapBounds.yMin + cameraHeight / 2);
				p.y = Math.Min(p.y, mapBounds.yMax - cameraHeight / 2);
			}
			else
			{
				p.y = mapBounds.center.y;
			}
		}

		// Only x and y change. z keeps the camera's depth.
		transform.position = new Vector3 (p.x, p.y, transform.position.z);
	}


	/// <summary>
	/// While fixed, LateUpdate uses pos plus the pivot and skips map clamping.
	/// </summary>
	public void SetFix(bool set, Vector3 pos = new Vector3())
	{
		_fix = set;
		_fixPosition = pos;
	}

	/// <summary>
	/// Clears fixed and touch modes. A null target in observer mode moves to the next observed
	/// player unless _observeAtDead is set. The MovableUnit flag decides whether the getter checks
	/// pool spawn status.
	/// </summary>
	public void SetTarget(GameObject target)
	{
		_fix = false;
		_target = target;
		
		if(target == null && Scene_Game.Get().ObserverMode && Scene_Game.Get()._observeAtDead == false)
		{
			Scene_Game.Get().OnClickNextObserve();
		}

		_isTargetMovableUnit = target != null && target.GetComponent<MovableUnit>() != null;
		_touchMode = false;
	}
	
	public void SetTouchMode(bool mode)
	{
		_fix = false;
		_touchMode = mode;
	}

	/// <summary>
	/// Needs at least one sample. Below the list limit of 5 it returns the latest entry, and once
	/// full it returns the mean of all entries.
	/// </summary>
	Vector2 ExpectMovePos()
	{
		if(_moveSpeedList.Count < _moveSpeedList.limit)
		{
			return _moveSpeedList[_moveSpeedList.Count - 1];
		}

		Vector2 sum = Vector2.zero;

		for(int i = 0; i < _moveSpeedList.Count; ++i)
		{
			sum += _moveSpeedList[i];
		}

		sum /= (float)_moveSpeedList.Count;

		return sum;
	}
	
	Vector3 _flowSpeed;
	Vector3 _touchPos;
	bool _first;
	/// <summary>
	/// Resets the speed history and the first-frame flag, so the next flow frame starts from the
	/// target again.
	/// </summary>
	public void SetFlow(bool mode, Vector3 speed = new Vector3())
	{
		_flow = mode;
		if (mode) 
			_flowSpeed = speed;
		else
			_flowSpeed = Vector3.zero;
		
		_moveSpeedList.Clear();

		_first = false;
	}

	/// <summary>
	/// Stores the negated offset. With tween false it also jumps _nowPivot at once; for example, x
	/// 0.25 with a view width of 16 gives -4.
	/// </summary>
	public void SetPivot(float x, float y, bool tween = true)
	{
		if (tween) {
			pivotTo.x = -x;
			pivotTo.y = -y;
		}
		else 
		{
			pivotTo.x = -x;
			pivotTo.y = -y;

			_nowPivot.x = -x * orthoWidth;
			_nowPivot.y = -y * orthoHeight;
		}
	}

	public void SetSpeed(int moveSpeed)
	{
		_moveSpeed = moveSpeed;
	}

	/// <summary>
	/// Clears only the current target, so a stale call for another object has no effect. The target
	/// getter then falls back to the local player.
	/// </summary>
	public void TryFreeTarget(GameObject t)
	{
		if (_target == t) {
			_target = null;
		}
	}
}

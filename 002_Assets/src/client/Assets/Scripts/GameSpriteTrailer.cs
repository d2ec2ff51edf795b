/*
 * Leaves a fading afterimage trail behind a moving unit. While enabled, it records positions and
 * current sprites as the object moves, capped at 30. The oldest record is dropped whenever the
 * unit stands still or the trail is disabled. Every frame, all ghost renderers from the previous
 * frame go back to the pool and fresh ones are spawned from the records, newest first, so pool and
 * sprite must be set before Update runs.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class GameSpriteTrailer: CachedTransform
{
	internal struct TrailRecord
	{
		public Sprite sprite;
		public Vector3 position;
		public bool reverse;
		public TrailRecord(Vector2 position, Sprite sprite, bool reverse)
		{
			this.position = position;
			this.position.z = 0;
			this.sprite = sprite;
			this.reverse = reverse;
		}
	}
	
	private const int MAX_TRAIL_RECORD_COUNT = 30;

	public GameSprite sprite;
	
	[HideInInspector]
	public SpawnPool pool;
	
	private List<TrailRecord> _trails = new List<TrailRecord>();
	private List<SpriteRenderer> _trailSprites = new List<SpriteRenderer>();

	private MovableUnit _unit;
	private bool _trailEnabled;
	public bool trailEnabled
	{
		get
		{
			return _trailEnabled;
		}
		set
		{
			// While the unit rides a vehicle, the change is ignored and the current trail state is
			// kept.
			PlayerUnit playerUnit = _unit as PlayerUnit;
			if (playerUnit != null && playerUnit.vehicle != null) return; //~ ignore vehicle
			
			_trailEnabled = value;
		}
	}

	private void Awake()
	{
		_unit = GetComponent<MovableUnit>();
	}
    public void Update()
    {
		UpdateTrail();
    }
	
	private void UpdateTrail()
	{
		if (!_trailEnabled)
		{
			if (_trails.Count > 0)
			{
				_trails.RemoveAt(0);
			}
		}
		else
		{
			bool pop = false;
			if (sprite.sprite != null)
			{
				var pos = transform.position;
				if (_trails.Count == 0)
				{
					_trails.Add(new TrailRecord(pos, sprite.sprite, 
					                            _unit.makeSpriteFlip && _unit.gameDirection.x > 0.5f));
				}
				else
				{
					TrailRecord rec = _trails[_trails.Count - 1];
					var dir = rec.position - pos;
					dir.z = 0;
					// A record is added after a move of more than about 3.16 units (squared
					// distance over 10); smaller moves shrink the trail from its oldest end.
					if (dir.sqrMagnitude > 100 * 0.1f)
					{
						_trails.Add(new TrailRecord(pos, sprite.sprite, 
						                            _unit.makeSpriteFlip && _unit.gameDirection.x > 0.5f));
					}
					else
					{
						pop = true;
					}
				}
			}
			if (pop && _trails.Count > 0)
			{
				_trails.RemoveAt(0);
			}

			while (_trails.Count > MAX_TRAIL_RECORD_COUNT)
			{
				_trails.RemoveAt(0);
			}
		}
		
		// Ghosts are rebuilt from scratch every frame rather than moved.
		if (_trailSprites.Count > 0)
		{
			for (int i = 0; i < _trailSprites.Count; ++i)
			{
				SpriteRenderer sr = _trailSprites[i];
				pool.Despawn(sr.transform, true);
			}
			_trailSprites.Clear();
		}
		
		if (_trails.Count > 0)
		{
			Vector3 lastPos = transform.position;
			lastPos.z = 0;
			
			float alpha = 0.3f;
			for (int i = 0; i < _trails.Count; ++i)
			{
				TrailRecord rec = _trails[_trails.Count - i - 1];
				// A ghost is drawn only where a record is more than about 7.07 units (squared
				// distance over 50) from the last drawn one, starting from the current position,
				// so close records are skipped.
				if ((lastPos - rec.position).sqrMagnitude > 100 * 0.5f)
				{
					GameObject spObject = pool.Spawn("Sprite").gameObject;
					
					SpriteRenderer sr = spObject.GetComponent<SpriteRenderer>();
					_trailSprites.Add(sr);
					
					spObject.SetActive(true);
					
					Transform t = sr.transform;
						
					t.parent = transform;
					// Z equals the ghost's index, so older ghosts sit further back.
					t.position = new Vector3(rec.position.x, rec.position.y, i);
					t.localScale = sprite.transform.localScale;
					sr.sprite = rec.sprite;

					if (rec.reverse)
					{
						// A 180-degree turn about y mirrors ghosts recorded with makeSpriteFlip
						// set and gameDirection.x above 0.5.
						t.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
					}

					lastPos = rec.position;
					// The newest ghost gets alpha 0.29, and each further ghost is 0.01 lower.
					alpha -= 0.01f;
					sr.material.color = new Color(1, 1, 1, alpha);
					if (alpha <= 0) break;
				}
			}
		}
	}

	/// <summary>
	/// Each ghost is detached from this object before being returned to the pool, or is destroyed
	/// when no pool is set.
	/// </summary>
	private void ClearTrail()
	{
		_trails.Clear();
		for (int i = 0; i < _trailSprites.Count; ++i)
		{
			SpriteRenderer sr = _trailSprites[i];
			sr.transform.SetParent(null);
			
			if (pool != null)
			{
				pool.Despawn(sr.transform, true);
			}
			else if (sr != null)
			{
				Destroy(sr);
			}
		}
		_trailSprites.Clear();
	}
	
	public void OnDestroy()
	{
		ClearTrail();
	}
}

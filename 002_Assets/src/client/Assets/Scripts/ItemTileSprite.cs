/*
 * Animates an item tile's sprites and plays each shot's sound. Initialize copies frame timing,
 * scale, rotation, flips and offset from the tile's data. Update then picks a frame from elapsed
 * time, using either its own clock or the shared room time. Play-once tiles stop after one pass
 * and can request the tile's action once.
 */
using UnityEngine;

public class ItemTileSprite : MonoBehaviour
{
	public float delay = 0.05f;
	
	private int oldIdx = -1;
	
	private Sprite[] playSprites;
	private bool playing;
	private float time;
	
	private SpriteRenderer spriteRenderer;
	
	private bool playIndependence;
	
	private ItemTile _itemTile;
	private ResourceItemTile _data;
	
	private bool isSendPacket;
	
	public void Awake()
	{
		spriteRenderer = GetComponentInChildren<SpriteRenderer>();
	}
	
	public void Initialize(ItemTile itemTile, int scaleX = -1, int scaleY = -1)
	{
		_itemTile = itemTile;
		_data = itemTile.data;
		
		spriteRenderer.enabled = itemTile.data.sprites.Length > 0;
		playSprites = itemTile.data.sprites;
		
		oldIdx = -1;
		
		// A single sprite never advances; with no sprites the renderer is disabled and setup stops
		// here.
		playing = playSprites.Length > 1;

		if (itemTile.data.sprites.Length == 0)
		{
			return;
		}
		
		delay = _data.shotDelay;
		playIndependence = _data.playIndependence;
		// Independent tiles run their own clock from zero, while the rest read room time, so all
		// of those share one timeline.
		if (playIndependence)
		{
			spriteRenderer.sprite = itemTile.data.sprites[0];
			spriteRenderer.material.mainTexture = spriteRenderer.sprite.texture;
			time = 0;
		}
		
		// A value of -1 means the data's scale is used.
		transform.localScale = new Vector3(
			scaleX == -1 ? _data.scaleX : scaleX, scaleY == -1 ? _data.scaleY : scaleY, 1);
		transform.localRotation = Quaternion.Euler(new Vector3(0, 0, _data.rotationAngle));
		
		spriteRenderer.flipX = _data.reverse;
		spriteRenderer.flipY = _data.reverseY;
		// When flipped vertically, the sprite is raised by the first sprite's rect height.
		spriteRenderer.transform.localPosition = new Vector3(_data.offsetX, 
			_data.offsetY + (_data.reverseY ? itemTile.data.sprites[0].rect.height : 0));
		
		isSendPacket = false;
	}
	
	// Update is called once per frame
	public void Update()
	{
		if (playSprites == null || playSprites.Length <= 0)
		{
			return;
		}
		
		if (playing)
		{
			if (playIndependence)
			{
				time += Time.deltaTime;
			}
			else
			{
				time = Scene_Game.Get().room.roomTime;
			}
		}
		
		// Example: a delay of 0.05 with six sprites ends a play-once pass after 0.3 seconds; the
		// last frame stays, and the request is sent at most once per Initialize.
		if (_data != null && _data.playOnce && time > delay * playSprites.Length)
		{
			if (isSendPacket == false && _data.callActionAfterAllPlay)
			{
				Scene_Game.Get().player.SendRequestItemTileAction(_itemTile);
				isSendPacket = true;
			}
			
			return;
		}
		
		int idx = (int) (time / delay) % playSprites.Length;
		// Frames are drawn and sounds played only when the time-based index changes.
		if (oldIdx == idx)
		{
			return;
		}
		oldIdx = idx;
		
		// oldIdx keeps the time-based index, so a random frame pick does not affect change
		// detection or which shot's sound GetCurShot returns.
		if (_data.isRandomAnimation)
		{
			idx = UnityEngine.Random.Range(0, playSprites.Length);
		}
		
		Sprite s = playSprites[idx];
		if (s != null)
		{
			spriteRenderer.sprite = s;
		}
		
		
		PlayerCurShotSound();
	}
	
	private void PlayerCurShotSound()
	{
		if (Scene_Game.Get().isDuringEffect == true)
		{
			return;
		}
		
		var shot = GetCurShot();
		if (shot != null)
		{
			string sound = shot.Value.sound;
			if (sound == null)
			{
				return;
			}
			
			if (_data.playIndependence)
			{
				AudioController.Play(sound);
			}
			else
			{
				// Shared-clock tiles skip a sound that is already playing, so many tiles running
				// in step do not stack it.
				if (AudioController.IsPlaying(sound) == false)
				{
					AudioController.Play(sound);
				}
			}
		}
	}
	
	public ResourceItemTile.AnimationShot? GetCurShot()
	{
		if (_data == null || oldIdx < 0 || oldIdx >= _data.shots.Count)
		{
			return null;
		}
		return _data.shots[oldIdx];
	}
}

/*
 * Each frame, scales and places the _shadow object from the current action's shadow data,
 * multiplying its offsets and scales by the GameSprite's y scale; when the action has no shadow,
 * the last placement is kept.
 */
using UnityEngine;

public class GameSpriteShadow: MonoBehaviour
{
	[SerializeField]
	private GameObject _shadow;
	
	private bool _inited;
	private GameSprite _gameSprite;

	public float scale
	{
		get
		{
			if (_inited && _gameSprite != null)
			{
				return _gameSprite.transform.localScale.y;
			}
			return 0.0f;
		}
	}

	public int scaledHeight
	{
		get
		{
			if (_inited && _gameSprite != null)
			{
				return (int) (_gameSprite.height * scale);
			}
			return 0;
		}
	}
	
	private void Start()
	{
		_gameSprite = GetComponent<GameSprite>();
		
		if (_gameSprite != null)
		{
			_inited = true;
		}
	}
	
	private void Update()
	{
		if (_inited)
		{
			AdjustShadow();
		}
	}
	
	private void AdjustShadow()
	{
		if (!_inited) return;
		
		ResourceSprite.Shadow shadow = _gameSprite.GetShadow();
		if (shadow == null) return;

		_shadow.transform.localScale = new Vector3(shadow.scaleX * scale, shadow.scaleY * scale);
		// Y sits below the sprite by half its scaled height plus the scaled offset: height 100,
		// scale 2 and offsetY 5 put it at the sprite's y minus 110.
		_shadow.transform.localPosition = new Vector3(
			shadow.offsetX * scale, 
			_gameSprite.transform.localPosition.y - scaledHeight / 2 - shadow.offsetY * scale);
	}
}

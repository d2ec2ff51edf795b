/*
 * Each frame, places this object at the serialized base position raised by half the GameSprite's
 * height times its y scale; if no GameSprite is found at Start, the object stays where it is.
 */
using UnityEngine;

public class GameSpritePlayerTransform: MonoBehaviour
{
	[SerializeField]
	private float _baseX;
	[SerializeField]
	private float _baseY;
	[SerializeField]
	private float _baseZ;

	private bool _inited;
	private GameSprite _gameSprite;

	public int scaledHeight
	{
		get
		{
			if (_inited && _gameSprite != null)
			{
				// Example: a height of 100 at y scale 0.5 gives 50, which lifts the object by 25.
				return (int) (_gameSprite.height * _gameSprite.transform.localScale.y);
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
			AdjustTransform();
		}
	}
	
	private void AdjustTransform()
	{
		if (!_inited) return;
		
		transform.localPosition = new Vector3(_baseX, _baseY + scaledHeight / 2.0f, _baseZ);
	}
}

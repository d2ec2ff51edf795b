/*
 * Shows a floating text label and restarts its animation from the beginning. The int overload
 * hides the object for non-positive values and prefixes gains with a plus, so 15 becomes "+15" but
 * stays "15" as damage. Dispose hides the label and returns it to the "Defense2" pool when it was
 * spawned there.
 */
using UnityEngine;
using PathologicalGames;

public class GetTextUnit : MonoBehaviour
{
    [SerializeField]
    private Animation _animation;

	[SerializeField]
	private UnityEngine.UI.Text _text;
    
    public void Init(string text)
    {
		if (_text != null)
		{
			_text.text = text;
			_text.color = Color.white;
		}
        
		_animation.Stop();
		_animation.Rewind();
		_animation.Play();
    }
    
	// if value < 0 or value = 0, don't show.
	public void Init(int value, bool isDamagePoint = false)
	{
		if (value <= 0)
		{
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);
		
		string text;
		if (isDamagePoint)
		{
			text = value.ToString();
		}
		else
		{
			text = string.Format("+{0}", value);
		}

		Init(text);
	}

	public void Dispose()
	{
		gameObject.SetActive(false);
		
		var pool = PoolManager.Pools["Defense2"];
		if (pool != null && pool.IsSpawned(transform))
		{
			pool.Despawn(transform, true);
		}
	}
}

/*
 * Counts down a number of seconds on four digit sprites, showing minutes and seconds below one
 * hour and hours and minutes from 3600 seconds up, with a localized day label once hours reach a
 * day; a callback fires when the count reaches zero.
 */
using UnityEngine;

public class DigitalTimer : MonoBehaviour 
{
	private string[] SPRITE_NAMES = new string[] {
		"lab_number_0"
		, "lab_number_1"
		, "lab_number_2"
		, "lab_number_3"
		, "lab_number_4"
		, "lab_number_5"
		, "lab_number_6"
		, "lab_number_7"
		, "lab_number_8"
		, "lab_number_9"
	};

	[SerializeField]
	private UISprite _L_H;
	[SerializeField]
	private UISprite _L_L;
	[SerializeField]
	private UISprite _R_H;
	[SerializeField]
	private UISprite _R_L;
	[SerializeField]
	private UISprite
	_colon;
	[SerializeField]
	private UILabel _day;

	private float _tick;
	private int _sec;
	private Callback _callback;

	/// <summary>
	/// Seconds between decrements.
	/// </summary>
	public float tick = 1.0f;

	void Start () 
	{
		Clear();
	}
	
	void Update () 
	{
		// A negative count stops all ticking; at zero the display keeps refreshing.
		if (_sec >= 0)
		{
			_tick += Time.deltaTime;

			if (_tick >= tick)
			{
				_tick = 0;

				if (_sec > 0)
				{
					--_sec;
				}

				Refresh();

				// The callback runs once, then is cleared.
				if (_sec == 0 && _callback != null)
				{
					_callback();
					_callback = null;
				}
			}
		}
	}

	public delegate void Callback();

	public void Play(int sec, Callback callback = null)
	{
		_sec = sec;
		_callback = callback;

		_tick = 0;

		Refresh();
	}

	private void Refresh()
	{
		bool isHour = 3600 <= _sec;

		int s = _sec % 60;
		int m = ((_sec - s) % 3600) / 60;

		if (isHour)
		{
			// E.g. 90061 s: s = 1, m = 1, h = 25, so d = 1 and h = 1, shown as 01:01 with a
			// one-day label.
			int h = (_sec - s - m * 60) / 3600;

			int d = h / 24;
			h = h - (d * 24);


			_L_H.spriteName = SPRITE_NAMES[h/10];
			_L_L.spriteName = SPRITE_NAMES[h%10];

			_R_H.spriteName = SPRITE_NAMES[m/10];
			_R_L.spriteName = SPRITE_NAMES[m%10];

			if (d > 0)
			{
				_day.text = string.Format(LocalizerUtility.Localized("Scene_Lab_Left_Day"), d);
				Utility.SetActive(_day, true);
			}
			else
			{
				Utility.SetActive(_day, false);
			}
		}
		else
		{
			_L_H.spriteName = SPRITE_NAMES[m/10];
			_L_L.spriteName = SPRITE_NAMES[m%10];

			_R_H.spriteName = SPRITE_NAMES[s/10];
			_R_L.spriteName = SPRITE_NAMES[s%10];
		}
	}

	public void Clear()
	{		
		Play(0);
	}
}

/*
 * Runs a timed tap challenge on a heart for a dead unit. StartTouch records the unit id, time
 * limit and required taps and looks up the unit; Update counts down and animates the sprites, and
 * OnTouchUI counts taps. Reaching the target while the unit can survive sends a custom event with
 * the unit id at once. StopTouch hides the panel and reports whether the target was met. The aid
 * flag switches every sprite to its "_aid" variant and changes the caption.
 */
using sylefen;
using UnityEngine;

public class Panel_RespawnAooni : MonoBehaviour
{
	[SerializeField]
	private UISprite _heart;

	[SerializeField]
	private UISprite _timeSprite;

	[SerializeField]
	private UISprite _txt;

	private const string TXT = "count_txt";

	private const string TXT_AID = "count2_txt";

	private const string HEART_TOUCHED = "heart_p";

	private const string HEART_NOT_TOUCHED_01 = "heart_ani_01";

	private const string HEART_NOT_TOUCHED_02 = "heart_ani_02";

	private const string AID = "_aid";

	private const string COUNT_PREFIX = "count_";

	private bool _aid;

	private int _id;

	private int _successTouch = 10;

	private float _timeLimit = 5f;

	private float _fTime;

	/// <summary>
	/// Clock for the idle heart animation; OnReleaseUI resets it.
	/// </summary>
	private float _fHeartTime;

	private bool _isPlaying;

	private int _touchCount;

	private bool _bigHeart;

	private MovableUnit _targetUnit;

	private string _heartTouchedSprite;

	private string _heartNotTouchedSprite1;

	private string _heartNotTouchedSprite2;

	public bool isPlaying => _isPlaying;

	private void Update()
	{
		if (_isPlaying)
		{
			float deltaTime = Time.deltaTime;
			_fTime -= deltaTime;
			_fHeartTime += deltaTime;
			if (_fTime >= 0f)
			{
				// Ceiling means 4.2 seconds left shows "count_5"; with aid it shows "count_5_aid".
				int num = Mathf.CeilToInt(_fTime);
				_timeSprite.spriteName = "count_" + num + ((!_aid) ? string.Empty : "_aid");
				// While pressed, the heart holds the touched sprite. Otherwise it shows frame 1
				// below 0.25 s and frame 2 below 0.5 s, then the clock resets and the cycle
				// repeats.
				if (_bigHeart)
				{
					_heart.spriteName = _heartTouchedSprite;
					_heart.MakePixelPerfect();
				}
				else if (_fHeartTime < 0.25f)
				{
					_heart.spriteName = _heartNotTouchedSprite1;
					_heart.MakePixelPerfect();
				}
				else if (_fHeartTime < 0.5f)
				{
					_heart.spriteName = _heartNotTouchedSprite2;
					_heart.MakePixelPerfect();
				}
				else
				{
					_fHeartTime = 0f;
					_heart.spriteName = _heartNotTouchedSprite1;
					_heart.MakePixelPerfect();
				}
			}
		}
		// These checks run every frame even when not playing, and each one can end the challenge:
		// the unit is no longer dead, cannot survive, is retired, or a scene effect is running.
		if (!_targetUnit.Contains(UnitState.DEAD))
		{
			StopTouch();
		}
		if (_targetUnit != null && (_targetUnit.CannotSurvive || _targetUnit.Contains(UnitState.RETIRED)))
		{
			StopTouch();
		}
		if (Scene_Game.Get().isDuringEffect)
		{
			StopTouch();
		}
		// _fTime keeps falling past zero with the last countdown sprite left in place, which gives
		// a 5-second grace period before stopping.
		if (_fTime < -5f)
		{
			StopTouch();
		}
	}

	public void StartTouch(int id, float timeLimit, int successTouch, bool aid = false)
	{
		_aid = aid;
		_id = id;
		_successTouch = successTouch;
		_timeLimit = timeLimit;
		_fTime = _timeLimit;
		_touchCount = 0;
		_isPlaying = true;
		_heartTouchedSprite = "heart_p" + ((!_aid) ? string.Empty : "_aid");
		_heartNotTouchedSprite1 = "heart_ani_01" + ((!_aid) ? string.Empty : "_aid");
		_heartNotTouchedSprite2 = "heart_ani_02" + ((!_aid) ? string.Empty : "_aid");
		_heart.spriteName = _heartNotTouchedSprite1;
		_heart.MakePixelPerfect();
		// The countdown sprite starts at "count_5" whatever timeLimit is.
		_timeSprite.spriteName = "count_5";
		Utility.SetActive(_heart);
		Utility.SetActive(_timeSprite);
		_txt.atlas = DataManager.get().imageTextAtlas;
		_txt.spriteName = ((!_aid) ? "count_txt" : "count2_txt");
		_targetUnit = Scene_Game.Get().GetUnitByID(id);
	}

	/// <summary>
	/// Deactivates the whole object; returns true only when the tap target was reached and the unit
	/// can survive.
	/// </summary>
	public bool StopTouch()
	{
		_isPlaying = false;
		Utility.SetActive(_heart, state: false);
		Utility.SetActive(_timeSprite, state: false);
		base.gameObject.SetActive(value: false);
		return !_targetUnit.CannotSurvive && _touchCount >= _successTouch;
	}

	public void OnTouchUI()
	{
		if (_isPlaying)
		{
			_touchCount++;
			// Uses equality so the event fires once, on exactly the target tap, and not on later
			// taps.
			if (_touchCount == _successTouch && !_targetUnit.CannotSurvive)
			{
				OnRespawnSuccess();
			}
		}
	}

	public void OnPressUI()
	{
		_bigHeart = true;
		AudioController.Play("SE_TOUCH_HEART");
	}

	public void OnReleaseUI()
	{
		// Restarts the idle animation from frame 1.
		_fHeartTime = 0f;
		_bigHeart = false;
	}

	private void OnRespawnSuccess()
	{
		Packet packet = new Packet();
		packet.type = Packet.Type.FIRE_CUSTOM_EVENT;
		FireCustomEvent obj = new FireCustomEvent
		{
			type = 16
		};
		obj.@params.Add(_id);
		packet.AppendValue(obj);
		// Sent with forceSend set, as soon as the target tap lands rather than when the challenge
		// stops.
		ClientManager.SendPacket(packet, forceSend: true);
	}
}

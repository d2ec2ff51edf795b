/*
 * Lays out one row of a results display: either an icon loaded by name or a name text, then a
 * value placed _interval after it, and optionally a "/goal" text right after the value. Awake
 * hides every part, so a row shows only what Init or InitGoal enables. GetWidth adds up the
 * visible parts. For example, with a name 80 wide, a value 30 wide and a goal 25 wide, the value
 * sits at x 90, the goal at x 120, and the width is 145.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameResultData : MonoBehaviour
{
	[SerializeField]
	private	Image			_dataLine;
	[SerializeField]
	private	Image			_dataImage;
	[SerializeField]
	private	Text			_dataName;
	[SerializeField]
	private	Text			_dataValue;
	[SerializeField]
	private	Text			_dataGoal;

	const float				_interval = 10f;

	public void Awake()
	{
		Utility.SetActive(_dataLine, false);
		Utility.SetActive(_dataImage, false);
		Utility.SetActive(_dataName, false);
		Utility.SetActive(_dataValue, false);
		Utility.SetActive(_dataGoal, false);
	}

	public void Init(string str, string value, bool isImage, Color color)
	{
		if (isImage == true)
		{
			_dataImage.sprite = Utility.LoadResource<Sprite>(string.Format("Data/Sprites/ResultIcons/{0}.png", str));
			_dataImage.SetNativeSize();
			Utility.SetActive(_dataImage, true);

			// The icon is sized to its native sprite size first, so its width sets where the value
			// starts.
			_dataValue.transform.localPosition = new Vector3(_dataImage.rectTransform.sizeDelta.x + _interval, 0f, 0f);
		}
		else
		{
			_dataName.text = str;
			Utility.SetActive(_dataName, true);
			
			_dataValue.transform.localPosition = new Vector3(_dataName.preferredWidth + _interval, 0f, 0f);
		}

		_dataValue.text = value;
		_dataValue.color = color;
		Utility.SetActive(_dataValue, true);
	}

	public void InitGoal(string str, string value, string goal, bool isImage)
	{
		Init(str, value, isImage, Color.white);

		// Placed after Init so the value's position and text are final before the goal's x is
		// taken from them.
		_dataGoal.transform.localPosition = new Vector3(_dataValue.transform.localPosition.x + _dataValue.preferredWidth, 0f, 0f);
		_dataGoal.text = string.Format("/{0}", goal);
		Utility.SetActive(_dataGoal, true);
	}

	public void SetDataLineActive(bool active)
	{
		Utility.SetActive(_dataLine, active);
	}

	public void SetDataValueFontSize(int size)
	{
		_dataValue.fontSize = size;
	}

	/// <summary>
	/// Chooses between the icon and name widths by whichever is active, and adds the goal's width
	/// only when it is shown.
	/// </summary>
	public float GetWidth()
	{
		float width = _dataValue.preferredWidth + _interval;

		if (_dataImage.IsActive() == true)
			width += _dataImage.rectTransform.sizeDelta.x;
		else
			width += _dataName.preferredWidth;

		if (_dataGoal.IsActive() == true)
			width += _dataGoal.preferredWidth;

		return width;
	}
}

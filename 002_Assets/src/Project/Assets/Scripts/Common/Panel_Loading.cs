/*
 * Drives a loading screen. SetPercent moves a slider and a whole-number percent label, and
 * SetStatusText sets a base message. An optional coroutine can append one to three cycling dots to
 * that message every second. DoAutoFade pulses the slider fill image's alpha between 0.8 and 1 by
 * chaining tweens endlessly.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class Panel_Loading : MonoBehaviour 
{
	[SerializeField]
	private Text	        _percentage;
	[SerializeField]
	private Text	        _statusText;
	[SerializeField]
	private Slider 	        _progressSlider;
	
	private Image 	        _progressbarImage;
	private int                     _dotCount;
	private Coroutine               _autoDotCoroutine;
    private string                  _curText = string.Empty;

	void Awake()
	{
		if (_progressSlider != null)
			_progressbarImage = _progressSlider.fillRect.GetComponent<Image>();
	}
	
	public void SetPercent(float percent)
	{
		if (_progressSlider != null)
			_progressSlider.value = percent;

		if (_percentage != null)
			_percentage.text = string.Format("{0}%", (int)(percent * 100)); 
	}

	public void SetStatusText(string text, bool doAutoDot = false)
	{
		if (_statusText != null)
		{
			// Null is stored as empty so the dot coroutine always has a base string to append to.
			var fixedText = _curText = text == null ? string.Empty : text;
			_statusText.text = fixedText;

			SetAutoTextDot(doAutoDot);
		}
	}

	public void DoAutoFade()
	{
		if (_progressbarImage == null)
			return;
		
		_progressbarImage.DOFade(0.8f, 0.5f).OnComplete(() =>
		                                                {
			// Each finished half of the pulse starts the whole cycle again, so the fade never ends
			// by itself.
			_progressbarImage.DOFade(1f, 0.5f).OnComplete(DoAutoFade);
		});
	}

	public void SetAutoTextDot(bool set)
	{
		// Stops any running dot loop first, so at most one loop writes to the label.
		if (_autoDotCoroutine != null)
		{
			StopCoroutine(_autoDotCoroutine);
			_autoDotCoroutine = null;
		}

		if (set)
			_autoDotCoroutine = StartCoroutine(AutoTextDot());
	}

	private IEnumerator AutoTextDot()
	{
		// Ends when there is no slider or it has reached exactly 1, leaving the last dotted text
		// on screen.
		if ((_progressSlider != null && _progressSlider.value == 1) || _progressSlider == null)
			yield break;

		_dotCount++;

		// _dotCount runs 1, 2, 3, 1 and is kept across restarts, so the dots resume where they
		// stopped.
		if (_dotCount > 3)
			_dotCount = 1;

		var dotText = string.Empty;

		for (int i = 0; i < _dotCount; i++)
			dotText += ".";

		_statusText.text = string.Format("{0}{1}", _curText, dotText);
		yield return new WaitForSeconds(1f);
		// Each pass starts a new coroutine and stores it instead of looping, so SetAutoTextDot
		// always holds the latest one to stop.
		_autoDotCoroutine = StartCoroutine(AutoTextDot());
	}
}

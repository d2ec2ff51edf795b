/*
 * Fades a CanvasGroup's alpha linearly between two clamped values over a duration, adding a
 * CanvasGroup if the object has none.
 */
using UnityEngine;
using System.Collections;

public class CanvasGroupAlphaTween : MonoBehaviour {

	private Coroutine _coroutine;
	private CanvasGroup _target;

	private float PERIOD = 0.05f; // Seconds

	private float _from;
	private float _to;
	private float _duration;

	public void DoAlpha(float from, float to, float duration) {

		// A new call cancels a running fade, so the latest request wins.
		if (_coroutine != null) {
			StopCoroutine (_coroutine);
		}

		if (from < 0) {
			from = 0;
		}

		if (from > 1) {
			from = 1;
		}

		if (to < 0) {
			to = 0;
		}

		if (to > 1) {
			to = 1;
		}

		if (duration < 0) {
			duration = 0;
		}

		_from = from;
		_to = to;
		_duration = duration;

		if (_target == null) {
			_target = GetComponent<CanvasGroup> ();
		}

		if (_target == null) {
			_target = gameObject.AddComponent<CanvasGroup> ();
		}

		_coroutine = StartCoroutine (DoAlphaInner());
	}

	private IEnumerator DoAlphaInner() {

		float curAlpha = _from;
		float diff = _to - _from;
		float elapsed = 0;

		_target.alpha = curAlpha;

		while (elapsed < _duration) {
			elapsed += Time.deltaTime;
			// Linear by elapsed time: from 0 to 1 over 0.5 s, 0.25 s elapsed gives 0.5.
			curAlpha = _from + (diff * (elapsed / _duration));
			_target.alpha = curAlpha;

			yield return new WaitForSeconds(0);
		}

		// Snaps to the end value because the last step can overshoot; a zero duration skips the
		// loop and lands here at once.
		curAlpha = _to;
		_target.alpha = _to;

		_coroutine = null;

		yield return null;
	}
	
}

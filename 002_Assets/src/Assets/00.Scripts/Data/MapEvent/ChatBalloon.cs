/*
 * Shows a speech balloon above a unit for five seconds, wrapping long text by hand and sizing the
 * background to fit, then hands itself back to the unit through DespawnChatBalloon.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;


public class ChatBalloon : MonoBehaviour {

	public const int DEFAULT_BALLOON_ID = 0;

	public Text chat;
	public Image background;
	public Image tail;
	public Image acc;
	public Image acc2;

	private MovableUnit _unit;
	private int _id;

	private Coroutine _coroutine;

	[SerializeField]
	private float minWidth;
	/// <summary>
	/// -1 marks that the background's original height is not yet captured, so Initialize records it
	/// only once.
	/// </summary>
	private float originHeight = -1;

	[SerializeField]
	private float horizontalMargin = 16.0f;

	public void Initialize(MovableUnit unit, int id) {
		_id = id;
		_unit = unit;

		if (originHeight == -1) {
			originHeight = background.rectTransform.sizeDelta.y;
		}

		gameObject.SetActive(false);
	}


	public void Show(string text) {
		if (_coroutine != null) {
			StopCoroutine (_coroutine);
		}

		gameObject.SetActive(true);

		// Skips starting when a parent keeps the object inactive in the hierarchy.
		if (gameObject.activeInHierarchy) {
			_coroutine = StartCoroutine ("ShowInner", text);	
		}	
	}


	private IEnumerator ShowInner(string text) {

		gameObject.SetActive (true);

		chat.text = text;

		RectTransform bgRect = background.rectTransform;

		TextGenerationSettings tgs = chat.GetGenerationSettings (chat.rectTransform.rect.size);
		float maxWidth = chat.cachedTextGeneratorForLayout.GetPreferredWidth (chat.text, tgs);

		float rectWidth = chat.rectTransform.rect.width;

		if (maxWidth > rectWidth) {
			float w = 0;
			int i = 0;
			int charOffset = 0;

			UICharInfo[] charInfos = chat.cachedTextGeneratorForLayout.GetCharactersArray ();
			// Walks the layout generator's character widths and inserts a newline before the
			// character that pushes the running width past the text rect; charOffset shifts later
			// indices by the newlines already inserted, and the running width restarts at that
			// character's width.
			for(i=0; i<charInfos.Length-1; i++) {
				w += charInfos [i].charWidth;
				if (w > rectWidth) {
					text = text.Insert (i + charOffset, "\n");
					charOffset++;
					w = charInfos [i].charWidth;
				}
			}

			chat.text = text;
			maxWidth = chat.cachedTextGeneratorForLayout.GetPreferredWidth (chat.text, tgs);
		}

		// E.g. preferred width 100, margin 16 and minWidth 80 give a 116-wide background; the
		// height is the original height less 21 plus the text's preferred height.
		maxWidth = Mathf.Max (maxWidth + horizontalMargin, minWidth);
		bgRect.sizeDelta = new Vector2 (maxWidth, originHeight - 21 + chat.preferredHeight);

		yield return new WaitForSeconds (5);

		Hide ();
	}

	public void Hide() {
		gameObject.SetActive(false);
		if (_unit != null) {
			_unit.DespawnChatBalloon (transform);
		}
	}

}

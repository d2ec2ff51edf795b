/*
 * Keeps a persistent singleton that swaps fonts to match the global language, alternating each
 * frame between UILabel and uGUI Text components.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontManager : MonoBehaviour 
{
	private static FontManager _singleton;

	[SerializeField]
	private Font _droidsans;

	[SerializeField]
	private Font _notosansjp;

	private bool ugui = false;

	public static FontManager Get()
	{
		return _singleton;
	}

	public void Refresh()
	{
		Font font = _droidsans;

		// Japanese and Thai use the _notosansjp font; every other language uses _droidsans.
		if (Global.GlobalManager.Get().language == Global.Language.JAPANESE
			|| Global.GlobalManager.Get().language == Global.Language.THAI
			)
		{
			font = _notosansjp;
		} 

		if (!ugui)
		{

			UILabel[] labels = FindObjectsOfType<UILabel>();

			foreach (var label in labels)
			{
				// Labels without a TrueType font are left alone.
				if (label != null && label.trueTypeFont != null && !label.trueTypeFont.name.Equals(font.name))
				{
					label.trueTypeFont = font;
				}
			}

			// Flips the flag so the next call, one frame later via Update, handles Text components
			// instead.
			ugui = true;

			return;

		} 
		else if (ugui)
		{
			Text[] texts = FindObjectsOfType<Text>();

			foreach (var text in texts)
			{
				if (text != null && !text.font.name.Equals(font.name))
				{
					text.font = font;
				}
			}

			ugui = false;
			return;
		}
	}

	public void Update ()
	{
		Refresh();
	}

	public void Awake()
	{
		_singleton = this;

		DontDestroyOnLoad(this.gameObject);
	}
	
}

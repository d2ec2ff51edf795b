/*
 * Base alert popup for NGUI: a message, up to three buttons and a callback that gets an int
 * result. initialize resets state, plays the scale tween in and shows only the buttons the
 * ButtonType needs. Every button handler runs the callback once and then calls hide, which shrinks
 * and fades the panel and destroys it when the fade ends. Subclasses override initialize and the
 * handlers to add options.
 */
using UnityEngine;

[RequireComponent(typeof(TweenScale))]
[RequireComponent(typeof(UIPanel))]
public class Panel_Alert : MonoBehaviour
{
	/// <summary>
	/// Names for the ints passed to Callback; the handlers here pass 1 and 0 directly.
	/// </summary>
	public static class Result
	{
		public const int NO = 0;
		public const int YES = 1;
	}

	public enum ButtonType
	{
		OKAY,
		YES_NO,
		NONE,
		INPUT,
	}

	public UILabel titleLabel;
	public UILabel messageLabel;
	public UIImageButton confirmButton;
	public UIImageButton okayButton;
	public UIImageButton cancelButton;

	public delegate void Callback(Panel_Alert alert, int result);
	public delegate void OnSelect();
	protected Callback callback;

	/// <summary>
	/// Set by hide, so a click that lands during the closing tween does not run the callback again.
	/// </summary>
	private bool _buttonClicked = false;
	private ButtonType _buttonType = ButtonType.OKAY;

  private void Awake()
  {
    // Registers the popup with GameManager while it exists; OnDestroy removes it.
    GameManager.Get().addPopup(gameObject);
  }

  private void OnDestroy()
  {
    GameManager.Get().removePopup(gameObject);
  }

	public bool IsLoading
	{
		// An alert with no buttons is a loading indicator.
		get { return _buttonType == ButtonType.NONE; }
	}

	public virtual void initialize(string message, ButtonType buttonType = ButtonType.OKAY, Callback callback = null, string okLabel = null, string noLabel = null)
	{
		this.messageLabel.text = message;
		this.callback = callback;
		this._buttonClicked = false;
		this._buttonType = buttonType;

		Utility.SetActive(this, true);
		this.GetComponent<TweenScale>().enabled = true;
		GetComponent<TweenScale>().PlayForward();

		// All buttons start hidden; the switch below shows only the ones this type uses.
		if (confirmButton != null)
		{
			Utility.SetActive(confirmButton, false);
		}

		if (okayButton != null)
		{
			Utility.SetActive(okayButton, false);
		}

		if (cancelButton != null)
		{
			Utility.SetActive(cancelButton, false);
		}

		switch (buttonType)
		{
		case ButtonType.OKAY:
			if (confirmButton != null)
			{
				Utility.SetActive(confirmButton, true);

				if (okLabel != null)
				{
					// The localizing component is turned off first so it does not replace the
					// custom text.
					confirmButton.textLabel.GetComponent<UILocalizedLabel>().enabled = false;
					confirmButton.textLabel.text = okLabel;
				}
			}
			break;

		case ButtonType.NONE:
			break;

		case ButtonType.YES_NO:
			if (okayButton != null)
			{
				Utility.SetActive(okayButton, true);

				if (okLabel != null)
				{
					okayButton.textLabel.GetComponent<UILocalizedLabel>().enabled = false;
					okayButton.textLabel.text = okLabel;
				}
			}

			if (cancelButton != null)
			{
				Utility.SetActive(cancelButton, true);

				if (noLabel != null)
				{
					cancelButton.textLabel.GetComponent<UILocalizedLabel>().enabled = false;
					cancelButton.textLabel.text = noLabel;
				}
			}
			break;	
			
		// Input alerts show only the okay button and keep its default label.
		case ButtonType.INPUT:
			if (okayButton != null)
			{
				Utility.SetActive(okayButton, true);
			}

			break;
		};
	}

	public string title
	{
		get 
		{ 
			return titleLabel.text; 
		}
		set
		{
			titleLabel.text = value;
		}
	}

	public virtual void onClickConfirm()
	{
		if (!_buttonClicked)
		{
			if (callback != null)
			{
				callback(this, 1);
			}
		}

		hide();
	}

	public virtual void onOK()
	{
		if (!_buttonClicked)
		{
			if (callback != null)
			{
				callback(this, 1);
			}
		}

		this.hide();
	}

	public virtual void onCancel()
	{
		if (!_buttonClicked)
		{
			if (callback != null)
			{
				callback(this, 0);
			}
		}

		hide();
	}
	
	public void onHideFinished()
	{
		Destroy(this.gameObject);
	}

	public virtual void hide()
	{
		_buttonClicked = true;
		// Stops the component while it closes. The scale tween runs 0.3 s, but the 0.15 s alpha
		// fade finishes first and its end destroys the object.
		enabled = false;
		TweenScale.Begin(gameObject, 0.3f, Vector3.zero);
		TweenAlpha.Begin(gameObject, 0.15f, 0.0f).onFinished.Add(new EventDelegate(this, "onHideFinished"));
	}


	/// <summary>
	/// Moves the panel and every widget in it to the front layer, then marks each widget changed so
	/// NGUI redraws it.
	/// </summary>
	public void SetFrontLayer()
	{
		Utility.SetFrontLayer(gameObject);

		BetterList<UIWidget> widgets = GetComponent<UIPanel>().widgets;
		for (int i = 0; i < widgets.size; i++)
		{
			Utility.SetFrontLayer(widgets[i].gameObject);
			widgets[i].MarkAsChanged();
		}
	}
}

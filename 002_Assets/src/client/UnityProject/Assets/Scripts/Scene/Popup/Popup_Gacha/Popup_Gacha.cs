/*
 * Reveals gacha results one per tap. Initialize loads an effect sprite from Data/Sprites/
 * (awesome.png unless another name is given) and shows the first result. Each OnClickButton shows
 * the next result and closes the popup once the list is empty. Consume removes each entry before
 * drawing it, so _results.Count during Refresh is the number still waiting. Refresh is virtual so
 * that subclasses can change how one result is drawn.
 */
using sylefen;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Popup_Gacha : PopupBase
{
    [SerializeField]
    protected Animator _animator;
    [SerializeField]
    protected GameSprite _sprite;
    [SerializeField]
    protected Text _name;
    [SerializeField]
    protected Text _countRemainingText;
	[SerializeField] protected Image _fx;
	[SerializeField] protected Animator[] _lightAnimators;


	protected const string DOWN = "down";
	protected const string INFINITE_FORMAT = "{0} ({1})";
	protected const string MINERAL_FORMAT = "{0} {1}";
	protected const string INFINITE = "Infinite";
	protected const string DAY_FORMAT = "{0} ({1}{2})";
	protected const string DAY = "Day";
	protected const string COUNT_FORMAT = "{0} {1}{2}";
	protected const string COUNT = "Count";
    protected const string NEXT = "NEXT";

	protected const string SPRITE_PATH = "Data/Sprites/{0}";
	protected const string SPRITE_NAME = "awesome.png";

    protected const string COUNT_REMAINING = "CountRemainingWithNumber";
    
    protected static readonly Vector2 TWO = new Vector2(2.0f, 2.0f);
    protected static readonly Vector2 THREE = new Vector2(3.0f, 3.0f);
	protected static readonly Vector2 POSITION = new Vector2(0f, -30f);

    /// <summary>
    /// Holds the results not yet shown. This is the caller's own list object, which this popup
    /// empties as it goes.
    /// </summary>
    protected List<GainedItems> _results;

    public void Initialize(List<GainedItems> results, string spriteName = SPRITE_NAME)
    {
        _results = results;

		string path = string.Format (SPRITE_PATH, spriteName);
		Sprite sprite = Utility.LoadResource<Sprite> (path, true);
		_fx.sprite = sprite;
		_fx.SetNativeSize ();
		
        Consume(true);
    }

    protected bool Consume(bool first)
    {
        if (_results.Count == 0)
        {
            return false;
        }
        if (!first)
        {
            _animator.SetTrigger(NEXT);
        }
        GainedItems result = _results[0];
        // Removed before Refresh, so the remaining-count text does not include the entry being
        // shown.
        _results.RemoveAt(0);
        Refresh(result);
        return true;
    }

    protected virtual void Refresh(GainedItems result)
    {
        var item = ResourceManager.Get().getItemByID(result.itemIDs[0]);

        // Skin items draw their unit's sprite, where a unitID of -1 means the item ID is itself
        // the unit ID. Other items use their own sprite.
        if (ResourceItem.Type.IsSkin((int)item.type))
        {
            var unit = item.unitID == -1 ? ResourceManager.Get().getUnitByID(result.itemIDs[0]) : ResourceManager.Get().getUnitByID(item.unitID);
            _sprite.resourceSprite = unit.sprite;
        }
        else
        {
            _sprite.resourceSprite = item.sprite;
        }

		_sprite.actionName = DOWN;
		_sprite.SetOriginPosition (POSITION);
        _sprite.Play ();
        _sprite.MakePixelPerfect();

        if (result.itemIDs[0] == 1053)
        {
            _name.text = string.Format(MINERAL_FORMAT, result.dayCounts[0], Utility.ToUguiFormat(item.name));
        }
        else if (item.countable)
        {
            _name.text = string.Format(COUNT_FORMAT, Utility.ToUguiFormat(item.name), result.dayCounts[0], LocalizerUtility.Localized(COUNT));
        }
        else if (Utility.IsInfiniteInDays(result.dayCounts[0]))
        {
            _name.text = string.Format(INFINITE_FORMAT, Utility.ToUguiFormat(item.fullName), LocalizerUtility.Localized(INFINITE));
        }
        else
        {
            _name.text = string.Format(DAY_FORMAT, Utility.ToUguiFormat(item.fullName), result.dayCounts[0], LocalizerUtility.Localized(DAY));
        }

        // Blank for the last result. With two entries still waiting, the localized text is
        // formatted with 2.
        _countRemainingText.text = (_results.Count == 0) ? string.Empty : string.Format(LocalizerUtility.Localized(COUNT_REMAINING), _results.Count);

        if (item.type == ResourceItem.Type.SKIN_3D)
        {
            _sprite.SetFixedScale(true, THREE);
        }
        else
        {
            _sprite.SetFixedScale(true, TWO);
        }

		// Only one light effect stays active: all are hidden first, then the one picked below is
		// shown.
		for (int i = 0; i < _lightAnimators.Length; i++) {
			_lightAnimators [i].gameObject.SetActive (false);
		}

		// Picks index 2 for an unlimited duration, 1 for exactly 30 days and 0 for anything else,
		// so at least three light animators are needed.
		int lightIndex = Utility.IsInfiniteInDays(result.dayCounts[0]) ? 2 : ( result.dayCounts[0] == 30 ? 1 : 0 );
		_lightAnimators [lightIndex].gameObject.SetActive (true);

		// The name colour follows the light: magenta, orange or yellow for indices 2, 1 and 0.
		Color32 color = lightIndex == 2 ? new Color32(255,0,255,255) : (lightIndex == 1 ? new Color32(255,120,0,255) : new Color32(255,255,0,255) );
		_name.color = color;
    }

    public void OnClickButton()
    {
        if (!Consume(false))
        {
            Close();
        }
    }
}

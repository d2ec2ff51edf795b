/*
 * Shows cube results one at a time, and each result offers three candidate skins side by side.
 * _results acts as a queue. Initialize displays its head. OnClickButton asks for confirmation and
 * then sends a select request for the tapped slot's item. ClosePopup drops the head and shows the
 * next entry, closing once none remain. An entry stays in the list while it is shown, so the
 * button handler can still read _results[0].
 */
using sylefen;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Popup_Cube : PopupBase
{
	[SerializeField] private Animator _animator;
	[SerializeField] private GameSprite[] _sprite;
	[SerializeField] private Text[] _name;

	private const string DOWN = "down";
	private const string INFINITE_FORMAT = "{0} ({1})";
	private const string MINERAL_FORMAT = "{0} {1}";
	private const string INFINITE = "Infinite";
	private const string DAY_FORMAT = "{0} ({1}{2})";
	private const string DAY = "Day";
	private const string COUNT_FORMAT = "{0} {1}{2}";
	private const string COUNT = "Count";
    private const string NEXT = "NEXT";
	private static readonly Vector2 TWO = new Vector2(2.0f,2.0f);
	private static readonly Vector2 THREE = new Vector2(3.0f, 3.0f);

	private List<GainedItems> _results;

	public void Initialize(List<GainedItems> results) {
		_results = results;
		Consume(true);
	}

	/// <summary>
	/// Returns false on an empty list without touching the view. The NEXT trigger fires only for
	/// entries after the first.
	/// </summary>
	private bool Consume(bool first) {
		if (_results.Count == 0) {
			return false;
		}
		if (!first) {
			_animator.SetTrigger(NEXT);
		}
		GainedItems result = _results[0];
		Refresh (result);
		return true;
	}

	private void Refresh(GainedItems result) {
		// Reads exactly three slots from itemIDs and dayCounts, to fill the three sprites and
		// labels.
		for (int i = 0; i < 3; i++) {
			var item = ResourceManager.Get ().getItemByID (result.itemIDs [i]);
            // A unitID of -1 means the item ID itself is looked up as a unit ID.
            var unit = item.unitID == -1 ? ResourceManager.Get().getUnitByID(result.itemIDs[i]) : ResourceManager.Get().getUnitByID(item.unitID);

            _sprite [i].resourceSprite = unit.sprite;
			_sprite [i].actionName = DOWN;
			_sprite [i].Play ();
			_sprite [i].MakePixelPerfect ();

			// The first matching rule sets the label. Item 1053 puts the amount before the name.
			// Countable items show the name, the amount and the Count word. Other items show
			// Infinite or a day count.
			if (result.itemIDs [i] == 1053) {
				_name [i].text = string.Format (MINERAL_FORMAT, result.dayCounts [i], Utility.ToUguiFormat(item.name));
			} else if (item.countable) {
				_name [i].text = string.Format (COUNT_FORMAT, Utility.ToUguiFormat(item.name), result.dayCounts [i], LocalizerUtility.Localized (COUNT));
			} else if (Utility.IsInfiniteInDays (result.dayCounts [i])) {
				_name [i].text = string.Format (INFINITE_FORMAT, Utility.ToUguiFormat(item.fullName), LocalizerUtility.Localized (INFINITE));
			} else {
				_name [i].text = string.Format (DAY_FORMAT, Utility.ToUguiFormat(item.fullName), result.dayCounts [i], LocalizerUtility.Localized (DAY));
			}
			if (item.type == ResourceItem.Type.SKIN_3D) {
				_sprite [i].SetFixedScale (true, THREE);
			} else {
				_sprite [i].SetFixedScale (true, TWO);
			}
		}
	}

    public void OnClickButton(int idx) {
        int itemID = _results [0].itemIDs [idx];
        Popup_TwoBtn.Show(string.Format(LocalizerUtility.Localized("AlertSelectCubeSkin"), ResourceManager.Get().getItemByID(itemID).fullName), () => {
            Popup_Loading.Show();

            ClientManager.SendPacket(sylefen.Packet.Type.REQ_CUBESKIN_SELECT, new RequestSelectCubeSkin() {
                itemID = itemID
            });
        });
    }

	public void ClosePopup() {
		_results.RemoveAt (0);
		if (!Consume (false)) {
			Close ();
		}
	}
}

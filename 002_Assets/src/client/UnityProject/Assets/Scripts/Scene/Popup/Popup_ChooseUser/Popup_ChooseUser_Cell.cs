/*
 * Shows one player as a selectable row in Popup_ChooseUser and forwards taps to that popup, which
 * marks the selection by calling RefreshNormal or RefreshSelected to swap the background sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_ChooseUser_Cell : MonoBehaviour {
	
	[SerializeField] private Image _background;
	[SerializeField] private Sprite _normalSprite;
    [SerializeField] private Sprite _selectedSprite;
	[SerializeField] private Text _user;			// User Name

	private Popup_ChooseUser _parent;
    private sylefen.TPlayer _tPlayer;

    public sylefen.TPlayer tPlayer { get { return _tPlayer; } }

    /// <summary>
    /// Call this before any click, because OnClickCell forwards to the parent set here.
    /// </summary>
    public void Initialize(sylefen.TPlayer tPlayer, Popup_ChooseUser parent) {
		_tPlayer = tPlayer;
		_parent = parent;
		_user.text = Utility.UserLevelAndNick (_tPlayer.@public);
	}

    public void OnClickCell() {
        _parent.OnClickCell(this);
    }

    public void RefreshNormal() {
        _background.sprite = _normalSprite;
    }

    public void RefreshSelected() {
        _background.sprite = _selectedSprite;
    }
}

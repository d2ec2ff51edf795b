/*
 * A toggle button that mutes or unmutes one chat channel on a ChattingManager, showing the channel
 * name and a check sprite while that channel is listened to.
 */
using UnityEngine;

public class ChattingModeEnableButton : MonoBehaviour {

    [SerializeField] int _type;
    [SerializeField] UISprite _sprite;
    [SerializeField] UILabel _label;
    [SerializeField] ChattingManager _chattingManager;

    public ChattingManager.Type type { get { return (ChattingManager.Type)_type; } }

    void Start() {
        Refresh();
    }

    void Refresh()
    {
        if (null != _label) {
            _label.text = ChattingManager.GetTypeText(type);
        }
        
		RefreshSprite ();
    }

    public void OnTouchBtn() {
        // Flips the channel's current listening state.
        SetListen( !_chattingManager.IsListening(type) );
    }

    public void SetListen(bool set) {
        _chattingManager.SetListen( type, set );
		RefreshSprite ();
	}

	/// <summary>
	/// The sprite name is built from the type index plus one; for example, Team (1) gives
	/// "chat_check_on_02".
	/// </summary>
	public void RefreshSprite() {
		if (_chattingManager.IsListening (type) == false) {
            Utility.SetActive(_sprite, false);
		}
		else {
            Utility.SetActive(_sprite, true);
            string temp = "chat_check_on_0" + (_type + 1);
            _sprite.spriteName = temp;
		}
	}

    public void SetType(ChattingManager.Type type) {
        this._type = (int)type;
        Refresh();
    }
}

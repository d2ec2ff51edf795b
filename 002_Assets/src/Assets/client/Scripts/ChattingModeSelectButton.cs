/*
 * A button that switches ChattingManager's sending mode to one channel, then notifies subscribers
 * through OnSelectButtonFunc.
 */
using UnityEngine;

public class ChattingModeSelectButton : MonoBehaviour {

	[SerializeField] UILabel _label;

	int _type;

	ChattingManager.Type type { get { return (ChattingManager.Type)_type; } }

    public event System.Action<ChattingManager.Type> OnSelectButtonFunc;
	
	void Start() {
		Refresh ();
	}

	void Refresh() {
		_label.text = ChattingManager.GetTypeText (type);
	}
	
	/// <summary>
	/// Sets the mode first, then posts the remaining-gas line for the megaphone, and invokes
	/// subscribers last.
	/// </summary>
	public void OnSelectBtn() {
		ChattingManager.Get().SetChattingMode( type );

		if (type == ChattingManager.Type.Megaphone) {
			ChattingManager.Get().CheckLeftGas();
        }
        
        if (OnSelectButtonFunc != null)
        {
            OnSelectButtonFunc(type);
        }
    }

    public void SetType(ChattingManager.Type typeToSet) {
        _type = (int)typeToSet;
        Refresh();
    }
}

/*
 * Drawing-mode controls: the toggle only sends a request, and the shown state changes only when
 * SetDecoratable is called.
 */
using sylefen;
using UnityEngine;


public class Panel_Drawing : MonoBehaviour
{
	#region Properties

	public bool decorable { get; private set; }

	#endregion

	[SerializeField] private GameObject _onSprite;
	[SerializeField] private Panel_SubmitDrawing prefab;
	[SerializeField] private Panel_SubmitDrawing submitDrawingPanel;

	#region Callbacks

	public void OnClickTogleDecoratable()
	{
		ClientManager.SendPacket(Packet.Type.DRAWING_MODE_REQUEST, new DrawingModeRequest() { type = 1 });
	}

	public void OnClickSubmit()
	{
		if (submitDrawingPanel == null)
		{
			// The panel is created on the first submit and reused afterwards, so later clicks only
			// reactivate it.
			submitDrawingPanel = Instantiate(prefab);
			submitDrawingPanel.transform.SetParent(Scene_Game.Get().canvas.transform);
			submitDrawingPanel.transform.localScale = Vector3.one * .8f;
			submitDrawingPanel.transform.localPosition = Vector3.zero;
		}

		Utility.SetActive(submitDrawingPanel, true);
	}

	#endregion	
	
	#region Methods

	public void SetDecoratable(bool set)
	{
		decorable = set;

		// Keeps the on-indicator in step with decorable.
		_onSprite.SetActive(set);
	}
	#endregion

}

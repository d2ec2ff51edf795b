using UnityEngine;

/// <summary>
/// Start and Update are empty, so it adds no behaviour.
/// </summary>
public class Panel_LobbyChat_Default : MonoBehaviour
{
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

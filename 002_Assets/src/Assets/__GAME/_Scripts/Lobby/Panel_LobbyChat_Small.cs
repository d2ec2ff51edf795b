using UnityEngine;
using NGUI_Extension;
using NGUI_Extension.Particles;

public class Panel_LobbyChat_Small : MonoBehaviour
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

/*
 * Turns itself on or off at Awake according to Constants.DEVELOPMENT_MODE.
 */
using UnityEngine;

public class Development : MonoBehaviour 
{
	private void Awake()
	{
		Utility.SetActive (this, Constants.DEVELOPMENT_MODE);
	}

	void Start () {
		
	}
	
	void Update () {
		
	}

}

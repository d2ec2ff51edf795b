/*
 * Holds a sprite and label for one item cell, and buffID starts at -1.
 */
using UnityEngine;

public class Cell_Item : MonoBehaviour {
	public UISprite sprite;
	public UILabel label;
	public int buffID = -1;
}

/*
 * Stores a clan scene, an item ID and a direction, then sends them to the scene when the arrow is
 * clicked.
 */
using UnityEngine;

public class ClanMarkSelectCell : MonoBehaviour
{
    public Scene_Clan scene;
    public int itemID, way;

    public void init(Scene_Clan scene, int itemID, int way)
    {
        this.scene = scene;
        this.itemID = itemID;
        this.way = way;
    }
	
	public void OnClickArrow()
	{
		scene.OnClickClanMarkChange (itemID, way);
	}
}

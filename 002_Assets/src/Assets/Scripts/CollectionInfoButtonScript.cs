/*
 * Forwards a click on a skin area to the panel's ShowSkinInfo.
 */
using UnityEngine;

public class CollectionInfoButtonScript : MonoBehaviour {
    public Panel_CollectionInfo panel;  
    public int skinID;

    public void OnClickSkin() {
        panel.ShowSkinInfo(skinID);
    }
}

/*
 * Drives one cell of the collection scroll list. Scene_Collection calls Init each time the cell is
 * filled, then adds blinder sprites for skins the player does not own to the blinders list. A
 * click forwards the cell's collection ID back to the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionCell : MonoBehaviour {

    public GameObject thisCell;
    public UITexture completeMark;
    public GameObject sprites;
    public UI2DSprite originImage;
    public UISprite frame;
    public UILabel title;

    Scene_Collection _scene;    
    public int collectionID;

    public List<UISprite> blinders = new List<UISprite>();

    // Use this for initialization
    public void Init(Scene_Collection scene, int collectionID, UIDraggablePanel2 scrollView) {
        _scene = scene;
        this.collectionID = collectionID;
        GetComponent<UIDragScrollView>().scrollView = scrollView;
        
        var path = Localizer.LocalizingPath() + "ETC/badge.png";
        completeMark.mainTexture = Utility.LoadResource<Texture2D>(path, true);
        
        if (collectionID == -1) {
            thisCell.SetActive(false);
        } else {
            thisCell.SetActive(true);
        }

        for (int i = 0; i < blinders.Count; i++) {
            NGUITools.Destroy(blinders[i].gameObject);
        }
        blinders.Clear();
    }

    public void OnClickCell() {
        _scene.ShowInfo(collectionID);
    }
}

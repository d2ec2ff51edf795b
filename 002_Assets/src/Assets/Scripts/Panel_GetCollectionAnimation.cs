/*
 * Reveal shown when a collection is opened for the first time after being completed. Init fills
 * the image and text and hides the visual parts. ObjectActivate shows them all at once,
 * InfoPanelCall opens the regular info panel for the same collection, and Close hides this panel.
 */
using UnityEngine;

public class Panel_GetCollectionAnimation : MonoBehaviour {
    [SerializeField]
    UI2DSprite _collectionImage;
    [SerializeField]
    UILabel _bigEffectLabel;
    [SerializeField]
    UILabel _effectLabel;
    [SerializeField]    
    UILabel _collectionTitle;
    [SerializeField]
    UILabel _collectionDesc;
    
    [SerializeField]
    GameObject _sprites;
    [SerializeField]
    GameObject _effect2;
    [SerializeField]
    GameObject _effect;
    [SerializeField]    
    GameObject _desc;    
    [SerializeField]
    GameObject _closeBtn;

    Scene_Collection _scene;
    ResourceCollection _collection;

    /// <summary>
    /// Both effect labels show the same reward text. The five objects start hidden and stay so
    /// until ObjectActivate runs.
    /// </summary>
    public void Init(Scene_Collection scene, ResourceCollection collection) {
        _collectionImage.sprite2D = scene.GetSprite(collection.spriteName);
        _bigEffectLabel.text = collection.rewardDesc;
        _effectLabel.text = collection.rewardDesc;
        _collectionTitle.text = collection.name;
        _collectionDesc.text = collection.desc;
        _scene = scene;
        _collection = collection;

        _sprites.SetActive(false);
        _effect2.SetActive(false);
        _effect.SetActive(false);
        _desc.SetActive(false);
        _closeBtn.SetActive(false);
    }

    public void ObjectActivate() {
        _sprites.SetActive(true);
        _effect2.SetActive(true);
        _effect.SetActive(true);
        _desc.SetActive(true);
        _closeBtn.SetActive(true);
    }

    /// <summary>
    /// Uses the collection stored by Init, so Init must have run first.
    /// </summary>
    public void InfoPanelCall() {
        _scene.ShowInfoPost(_collection.id);
    }

    public void Close() {
        Utility.SetActive(this, false);        
    }
}

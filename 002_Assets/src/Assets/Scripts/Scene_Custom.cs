/*
 * Scene that runs base setup and hides the Android banner ad.
 */
using UnityEngine;

public class Scene_Custom : Scene_Base {
    public override void Awake() {
        base.Awake();
        
        AndroidManager.ShowBannerAd(false);
    }

    public override void Start() {
        base.Start();
    }
}

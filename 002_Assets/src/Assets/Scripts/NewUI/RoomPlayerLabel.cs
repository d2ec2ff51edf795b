using UnityEngine;

/// <summary>
/// 대기실에서 플레이어 닉네임 라벨
/// </summary>
public class RoomPlayerLabel : MonoBehaviour
{
    public UILabel label;
    public UISprite medal;
    public UISprite role;	// Dual Position일때만 사용
    public UISprite kickButtonSprite;
    public UISprite ping;
    public UISprite observeIcon;

    public UnityEngine.Animation anim;

    public GameObject kickButton
    {
        get { return kickButtonSprite.gameObject; }
    }

    // Use this for initialization
    public void Start()
    {
        // Replaces any serialized anim with the Animation on the object named ObserveIcon found
        // under the kick button.
        this.anim = Utility.Search(this.kickButton, "ObserveIcon").GetComponent<UnityEngine.Animation>();
    }
}

/*
 * Hides the banner ad on start and loads Scene_Init once the logo animation calls OnAnimationEnd.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scene_Logo : MonoBehaviour
{
	void Start () 
	{
        AndroidManager.ShowBannerAd( false );
    }

	public void OnAnimationEnd()
	{
        SceneManager.LoadScene("Scene_Init");
    }
}

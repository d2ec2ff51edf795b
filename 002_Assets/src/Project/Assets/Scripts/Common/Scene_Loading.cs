/*
 * A loading scene that reloads the asset bundles named by the scene manager while showing
 * progress. Awake sends the player to the init scene if initialization has not happened. Start
 * sends the player to login when no load is pending, and otherwise unloads the listed bundles and
 * starts loading them. On success, control goes back to the scene manager. On failure, a retry
 * button appears along with an error balloon, which changes to a second message after the first
 * failure. OnRetry starts the same load again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Global;
using UnityEngine.UI;

public class Scene_Loading : MonoBehaviour
{	
    public Image            background;
    [SerializeField]
    private Panel_Loading 	_panelLoading;
	public AnimatedUGUISprite	animSprite;
	public TextAsset	        spriteData;
	public Texture2D	        spriteTexture;
    public LoadingChatBalloon       chatBalloon;
    /// <summary>
    /// Set after the first failure, so that every later failure shows the second error message.
    /// </summary>
    private bool                    _loadingErrorAgain;
    public GameObject               retryButton;
	private int		                _beforeProgressValue;

    private readonly int[] loadingTerms = new int[] { 20, 40, 60, 80, 100 };

    void Awake()
    {
        if (!GameManager.Get().isSceneInitLoaded)
        {
            SceneManager.LoadScene("Scene_Init");
            // Returns early so the sleep setting is not applied on a scene that is being left.
            return;
        }

        // Keeps the device screen on during a possibly long bundle load.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void Start()
    {
        AndroidManager.ShowBannerAd(false);

        if (AwesomeSceneManager.Get() != null && AwesomeSceneManager.Get().isLoading)
        {
            background.color = new Color(1f, 1f, 1f, 0.9f);
            animSprite.Show(spriteData, spriteTexture, "down_idle");
            // The listed bundles are unloaded first, and StartLoad then loads the same list again.
            AssetBundleManager.get().UnloadAll(AwesomeSceneManager.Get().listAssetBundles, false, false);
            StartLoad(AwesomeSceneManager.Get().listAssetBundles);
        }
        else
        {
            SceneManager.LoadScene("Scene_Login");
            return;
        }
    }

    private void StartLoad(List<string> assets)
    {
        _panelLoading.SetStatusText(LocalizerUtility.L("LoadingAfterDownload"));
        chatBalloon.Show(LocalizerUtility.L("LoadingWait"));
        AssetBundleManager.get().LoadAssets(this, Load_OnProgress, Load_OnFinish, assets);
    }
	
	void Load_OnProgress(float v)
	{
		_panelLoading.SetPercent(v);
	}

    void Load_OnFinish(bool success)
    {
        GlobalManager.Get().loadGlobalAssetOnly = false;
        // Stops the dot animation before showing either outcome.
        _panelLoading.SetAutoTextDot(false);

        if (success)
        {
			if (AwesomeSceneManager.Get() != null && AwesomeSceneManager.Get().isLoading)
				AwesomeSceneManager.Get().OnLoadAssetsComplete();
		}
		else
		{
            retryButton.SetActive(true);
			_panelLoading.SetStatusText(LocalizerUtility.L("LoadingFailed"));

            if (_loadingErrorAgain)
                chatBalloon.Show(LocalizerUtility.L("Loading_Error2"));
            else
            {
                chatBalloon.Show(LocalizerUtility.L("Loading_Error"));
                _loadingErrorAgain = true;
            }
        }
    }

    public void OnRetry()
    {
        // Reuses the same bundle list, and does nothing once the scene manager is no longer
        // loading.
        if (AwesomeSceneManager.Get() != null && AwesomeSceneManager.Get().isLoading)
            StartLoad(AwesomeSceneManager.Get().listAssetBundles);
    }

    void OnGUI()
    {
        // The button that clears all PlayerPrefs is drawn only in development mode.
        if (Constants.DEVELOPMENT_MODE)
        {
            if (GUI.Button(new Rect(0, 0, 150, 50), "Delete PlayerPrefs"))
            {
                PlayerPrefs.DeleteAll();
            }
        }
    }
}

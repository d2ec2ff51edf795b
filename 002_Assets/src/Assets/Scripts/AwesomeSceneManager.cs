/*
 * Moves between scenes through one shared singleton. Each Load* method builds the list of asset
 * bundles its target scene needs. The private Load then stores that list and the target name, and
 * either opens the scene at once or opens Scene_Loading with isLoading set. OnLoadAssetsComplete
 * later clears isLoading and opens the stored target. InitData and LoadLogin reset this shared
 * state. LoadLobby can go to Scene_Login instead when a restart is pending.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Global;

// 씬 이동. 씬에 필요한 에셋 번들이 다 읽혀 있지 않으면 Scene_Loading 에서 읽은 뒤 (OnLoadAssetsComplete) 옮긴다.
public class AwesomeSceneManager
{
    private const string LOADING_SCENE = "Scene_Loading";

    /// <summary>
    /// Created once when the type loads and always returned by Get, so every field here acts as
    /// global state.
    /// </summary>
    private static readonly AwesomeSceneManager _singleton = new AwesomeSceneManager();

    // 옮겨 갈 씬이 쓰는 에셋 번들. 그 씬이 뜨면 (Scene_Base.Awake) 나머지를 내리고 비운다.
    public List<string> listAssetBundles = new List<string>();
    public bool isLoading = false;
    // 설정을 바꿔 다시 시작해야 한다.
    public bool needToRestart = false;

    /// <summary>
    /// The scene OnLoadAssetsComplete opens after a deferred load; InitData resets it to null.
    /// </summary>
    private string _targetScene = null;

    public static AwesomeSceneManager Get()
    {
        return _singleton;
    }

    public void InitData(bool restart)
    {
        needToRestart = restart;
        isLoading = false;
        _targetScene = null;
        listAssetBundles.Clear();
    }

    // 로그인 때 모든 에셋을 읽어 두었으면 (에셋 번들을 안 쓰거나 고사양) 로딩 화면 없이 옮긴다.
    public bool IsSkipLoad()
    {
        return !Constants.USE_ONLY_ASSETBUNDLE || GameManager.Get().HighEnd;
    }

    public List<string> GetLobbyAssets(int channelType)
    {
        List<string> assets = new List<string>();
        assets.Add("sprites/lobby_shop");
        assets.Add("sprites/lobby_notgame");
        assets.Add("sprites/lobby_game");
        assets.Add("sprites/mode_images");
        assets.Add(GlobalUtility.GlobalAssetFullName("mode_image"));
        // Plaza channels also need the plaza map bundle. Any other type, including 0 when there is
        // no channel, gets only the five base bundles.
        if (channelType == Constants.ChannelType.PLAZA)
            assets.Add("maps/plaza");
        return assets;
    }

    public void Load(string sceneName)
    {
        Load(sceneName, new List<string>());
    }

    // 다른 씬에서 로비로 돌아갈 때 (fromLogin == false) 다시 시작할 일이 있으면 로그인부터 다시 읽는다.
    public void LoadLobby(bool fromLogin = true)
    {
        // Restart path: it resets bundle loading and goes back to login instead of the lobby. The
        // flag is cleared so this happens once.
        if (!fromLogin && needToRestart)
        {
            AssetBundleManager.get().ResetLoad(true);
            needToRestart = false;
            SceneManager.LoadScene("Scene_Login");
            return;
        }

        // With no current channel the type falls back to 0, which never equals PLAZA (2).
        int channelType = GameManager.Get().channel != null ? GameManager.Get().channel.type : 0;
        Load("Scene_Lobby", GetLobbyAssets(channelType));
    }

    public void LoadLogin(bool logout)
    {
        if (logout)
            GameManager.Get().clear();

        GameManager.Get().useGameServer = false;
        InitData(false);
        SceneManager.LoadScene("Scene_Login");
    }

    public void LoadShop(int tab, int subTab)
    {
        // A negative tab keeps the earlier saved shop position; e.g. LoadShop(-1, 0) leaves
        // savedShopPos unchanged.
        if (tab >= 0)
            GameManager.Get().savedShopPos = new int[] { tab, subTab };

        List<string> assets = new List<string>();
        assets.Add("sprites/lobby_shop");
        assets.Add(GlobalUtility.GlobalAssetFullName("shopitem_new"));
        assets.Add(GlobalUtility.GlobalAssetFullName("cash_item"));
        Load("Scene_Shop", assets);
    }

    public void LoadCollection()
    {
        List<string> assets = new List<string>();
        assets.Add("sprites/collections");
        Load("Scene_Collection", assets);
    }

    public void LoadClan()
    {
        List<string> assets = new List<string>();
        assets.Add(GlobalUtility.GlobalAssetFullName("clan_level_chart"));
        Load("Scene_Clan", assets);
    }

    public void LoadGame()
    {
        Load("Scene_Game", GetGameAssets());
    }

    // 로그인 화면에서 바로 방으로 (싱글 모드).
    public void LoadGameFromLogin()
    {
        Load("Scene_Game", GetGameAssets());
    }

    public void OnLoadAssetsComplete()
    {
        isLoading = false;
        SceneManager.LoadScene(_targetScene);
    }

    private List<string> GetGameAssets()
    {
        List<string> assets = new List<string>();
        assets.Add("maps/etc");
        assets.Add("maps/pvp_mode_etc");
        assets.Add("maps/pve_mode");
        assets.Add(GlobalUtility.GlobalAssetFullName("image_text"));
        return assets;
    }

    private void Load(string sceneName, List<string> assets)
    {
        // The list is replaced, not appended to, so only the latest target's bundles remain.
        listAssetBundles.Clear();
        listAssetBundles.AddRange(assets);
        _targetScene = sceneName;

        // The loading scene is skipped when IsSkipLoad is true or the bundle manager reports every
        // bundle loaded.
        if (IsSkipLoad() || AssetBundleManager.get().loadedAll)
        {
            isLoading = false;
            SceneManager.LoadScene(sceneName);
            return;
        }

        isLoading = true;
        SceneManager.LoadScene(LOADING_SCENE);
    }
}

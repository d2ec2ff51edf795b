/*
 * Downloads asset bundles from a patch server into persistentDataPath and keeps each bundle's hash
 * in PlayerPrefs, so an unchanged bundle can be skipped next time. It then loads the saved files
 * into three lists (necessary, common, localized), and GetAsset searches those lists.
 * StartDownload deletes old top-level .unity3d files and runs StartDownloadAll. That waits for
 * UpdatePatchsetList, which fetches the manifest and version and fills the static common and
 * localized name lists, and then runs Download. GetNecAssetNames fills the static necessary list
 * from the cached manifest; Load reads that list to sort each bundle it loads. Coroutines run on a
 * caller-supplied MonoBehaviour, and one shared instance is reached through get().
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.IO;


using UnityEngine;

using Global;

public class AssetBundleManager
{
    /// <summary>
    /// Server file with one "name:hash" line per bundle, read by ParseAssetHashFile during
    /// Download.
    /// </summary>
    public const string ASSET_HASH_FILE_NAME = "AssetHash.txt";
    public const string PATCH_VERSION_NAME = "PatchVersion.txt";
    /// <summary>
    /// Prefix for the PlayerPrefs key that stores a bundle's "hash_length" value, e.g.
    /// "NewAssetHash_common".
    /// </summary>
    public const string CONFIGURE_KEY_PREFIX = "NewAssetHash_";

    public delegate void ProgressCallback(float v);
    public delegate void Callback(bool success);

    /// <summary>
    /// Set from the first manifest download that succeeds and reused after that. While it is null,
    /// Load tries every requested name and GetNecAssetNames adds nothing.
    /// </summary>
    private AssetBundleManifest patchsetManifest;
    /// <summary>
    /// The name lists are static and shared by all instances. UpdatePatchsetList refills the common
    /// and localized lists, and GetNecAssetNames fills the necessary list.
    /// </summary>
    public static List<string> necAssetBundleNames = new List<string>();
    public static List<string> commonAssetBundleNames = new List<string>();
    public static List<string> localizedAssetBundleNames = new List<string>();
    /// <summary>
    /// Loaded bundles, sorted by Load: a bundle goes to the necessary list if its name is there,
    /// else to common, else to localized.
    /// </summary>
    List<AssetBundle> _necAssetBundles = new List<AssetBundle>();
    List<AssetBundle> _commonAssetBundles = new List<AssetBundle>();
    List<AssetBundle> _localizedAssetBundles = new List<AssetBundle>();

    public bool loadedAll = false;
    public bool necAssetLoaded = false;

    static private AssetBundleManager singleton = new AssetBundleManager();
    public Dictionary<string, object> assetCache = new Dictionary<string, object>();

    public AssetBundleManager() { }

    public static AssetBundleManager get()
    {
        return singleton;
    }

    string PLATFORM
    {
        get
        {
            return Utility.CurrentPlatformToString();
        }
    }

    public string PATCH_SERVER_FOLDER
    {
        get
        { 
            // For a platform string P, this gives "P_beta/" in development mode and "P/"
            // otherwise. Every server URL puts it after UPDATE_URL_PREFIX.
            return Constants.DEVELOPMENT_MODE ? PLATFORM + "_beta/" : PLATFORM + "/";
		}
    }

    /// <summary>
    /// 해당 게임의 persistentDataPath를 반환, 폴더명은 수정을 허용하지 않는다.
    /// </summary>
    public string persistentDataPath
    {
        get
        {
            return Application.persistentDataPath;
        }
    }

    /// <summary>
    /// 로비로 돌아가기 직전에 수행되는 함수. (에셋번들 타입으로 바뀌면서 캐싱 처리를 locaizationAssetbundles로 하다보니 생긴 현상.)
    /// 로비로 돌아가면서 강제적으로 Localization을 호출시키는데 이 지점에서 강제적으로 다시 로드하도록 함.
    /// </summary>
    public void ResetLoad(bool unloadAll)
    {
        // Caches and scene data are reset first. The pre-strings for the current language are then
        // loaded from Resources, and the localizer is rebuilt from them before anything else reads
        // text.
        Utility.ClearCached();

		AwesomeSceneManager.Get ().InitData (false);

		var textAsset = Resources.Load<TextAsset>("PreStrings/PreStrings_" + GlobalManager.Get().LanguageShortName()); 
		Localizer.Get().Clear();
		Localizer.Get().PreInitialize(textAsset);

		// With loadedAll false, the next LoadAssets call starts the Load coroutine instead of
		// reporting success at once.
		loadedAll = false;
		necAssetLoaded = false;

        // An empty keep list with both flags true unloads every bundle in all three lists, maps
        // included.
        if (unloadAll)
            UnloadAll(new List<string>(), true, true);
    }

    /// <summary>
    /// 다운로드/로드 중 에러 발생시 해시파일 초기화
    /// </summary>
    void ClearHash()
    {
        // A blank stored value cannot equal a server hash in Download's check, so these bundles
        // are downloaded again next time. The necessary name list is not touched here.
        for (int i = 0; i < commonAssetBundleNames.Count; ++i)
        {
            string configKey = string.Format("{0}{1}", CONFIGURE_KEY_PREFIX, commonAssetBundleNames[i]);
            PlayerPrefs.SetString(configKey, string.Empty);
        }

        for (int i = 0; i < localizedAssetBundleNames.Count; ++i)
        {
            string configKey = string.Format("{0}{1}", CONFIGURE_KEY_PREFIX, localizedAssetBundleNames[i]);
            PlayerPrefs.SetString(configKey, string.Empty);
        }
    }

    /// <summary>
    /// The caller's MonoBehaviour hosts the coroutine, because this class cannot start coroutines
    /// itself.
    /// </summary>
    public void LoadAssets(MonoBehaviour sender, AssetBundleManager.ProgressCallback onProgress, AssetBundleManager.Callback onFinish, List<string> assets)
    {
        if (loadedAll)
        {
            onFinish(true);
            return;
        }

        sender.StartCoroutine(Load(assets, onProgress, onFinish));
    }

    IEnumerator Load(List<string> names, AssetBundleManager.ProgressCallback onProgress = null, AssetBundleManager.Callback onFinish = null)
    {
        bool skipLoad = false;
        bool success = true;
        if (skipLoad)
        {
            yield return new WaitForEndOfFrame();
        }
        else
        {
            // When no manifest is cached, bundles is null and no name is filtered out.
            string[] bundles = patchsetManifest != null ? patchsetManifest.GetAllAssetBundles() : null;

            for (int a = 0; a < names.Count; ++a)
            {
                string name = names[a];

                // Names missing from the manifest are skipped without a log entry or progress
                // report.
                if (bundles != null && !bundles.Contains(name)) continue;

                // Duplicates are found by bundle.name, which Load sets to the requested name, so
                // asking again for a loaded bundle does nothing.
                bool alreadyLoaded = false;
                for (int i = 0; i < _commonAssetBundles.Count; ++i)
                {
                    var assetBundle = _commonAssetBundles[i];
                    if (assetBundle.name == name)
                    {
                        alreadyLoaded = true;
                        break;
                    }
                }
                for (int i = 0; i < _localizedAssetBundles.Count; ++i)
                {
                    var assetBundle = _localizedAssetBundles[i];
                    if (assetBundle.name == name)
                    {
                        alreadyLoaded = true;
                        break;
                    }
                }
                for (int i = 0; i < _necAssetBundles.Count; ++i)
                {
                    if (_necAssetBundles[i].name == name)
                    {
                        alreadyLoaded = true;
                        break;
                    }
                }
                if (alreadyLoaded)
                    continue;

                // Reads the file Download wrote at persistentDataPath/name, nested folders
                // included (e.g. "sprites/etc").
                using (WWW www = new WWW("file:///" + persistentDataPath + "/" + name))
                {
                    yield return www;

                    try
                    {
                        if (www.assetBundle != null)
                        {
                            AssetBundle bundle = www.assetBundle;
                            // The bundle is renamed to its path so the duplicate checks, Unload
                            // and UnloadAll can match it by name.
                            bundle.name = name;

                            // The necessary list is checked first, so a name that is also common
                            // goes to _necAssetBundles. When the name lists are empty (for example
                            // after Clear), every bundle lands in the localized list.
                            if (necAssetBundleNames.Contains(name))
                            {
                                _necAssetBundles.Add(bundle);
                            }
                            else if (commonAssetBundleNames.Contains(name))
                            {
                                Utility.Log(string.Format("Loaded Common Asset {0}", name));
                                _commonAssetBundles.Add(www.assetBundle);
                            }
                            else
                            {
                                Utility.Log(string.Format("Loaded Localized Asset {0}", name));
                                _localizedAssetBundles.Add(www.assetBundle);
                            }

                            // Progress uses the zero-based index before the bundle counts as done:
                            // with 4 names it reports 0, 0.25, 0.5 and 0.75.
                            if (onProgress != null)
                                onProgress(a / (float)names.Count);
                        }
                        else
                        {
                            // A failure stops the loop and blanks the stored hashes, which forces
                            // a re-download. Bundles loaded before the failure stay in their
                            // lists.
                            success = false;
                            ClearHash();
                            Utility.Log(www.size);
                            Utility.LogError(www.error);
                            Utility.LogWarning(string.Format("Failed to load {0}", name));
                            break;
                        }
                    }
                    catch(Exception e)
                    {
                        Utility.LogException(e);
                        success = false;
                        ClearHash();
                        Utility.LogWarning(string.Format("Failed to load {0}", name));
                        break;
                    }
                }
            }
        }

        // onFinish gets true whenever no load failed, including when every name was skipped or
        // already loaded.
        if (onFinish != null)
            onFinish(success);
    }

    /// <summary>
    /// AssetBundle Update (Downloading)
    /// </summary>
    public void StartDownload(MonoBehaviour sender, AssetBundleManager.ProgressCallback onProgress, AssetBundleManager.Callback onFinish, bool globalDataOnly = false)
    {
        //Clear Last Downloaded Patchfiles
        string[] lastPatchAssetbundles = Directory.GetFiles(persistentDataPath);

        // Directory.GetFiles is not recursive, so only top-level .unity3d files are deleted.
        // Bundles saved in subfolders stay.
        for (int i = 0; i < lastPatchAssetbundles.Length; ++i)
        {
            if (lastPatchAssetbundles[i].EndsWith(".unity3d"))
            {
                File.Delete(lastPatchAssetbundles[i]);
            }
        }

        sender.StartCoroutine(StartDownloadAll(sender, onProgress, onFinish, globalDataOnly));
    }

    /// <summary>
    /// UpdatePatchsetList must finish before the name lists are read. With globalDataOnly, only the
    /// localized bundles are downloaded.
    /// </summary>
    IEnumerator StartDownloadAll(MonoBehaviour sender, AssetBundleManager.ProgressCallback onProgress, AssetBundleManager.Callback onFinish, bool globalDataOnly = false)
    {
        yield return sender.StartCoroutine(UpdatePatchsetList());

        List<string> names = new List<string>();
        if (!globalDataOnly)
            names.AddRange(commonAssetBundleNames);

        names.AddRange(localizedAssetBundleNames);

        // Until this flag is 1, the whole list is downloaded without hash checks. The flag is set
        // after that forced pass returns, whatever its result, so later runs use the hash checks.
        bool haveUnity5Patch = PlayerPrefs.GetInt("HAVE_UNITY5_PATCHSET", 0) == 1;

        if (haveUnity5Patch)
        {
            Utility.Log("Have 5 patch");
            yield return sender.StartCoroutine(Download(names, onProgress, onFinish));
        }
        else
        {
            Utility.Log("Not Have 5 patch");
            yield return sender.StartCoroutine(Download(names, onProgress, onFinish, true));

            PlayerPrefs.SetInt("HAVE_UNITY5_PATCHSET", 1);
        }
    }

    /// <summary>
    /// Requests the platform manifest and the version file in turn. The decrypted version text
    /// becomes an int, or -1 if it does not parse, and is stored in GameManager; Download gives up
    /// when it reads -1.
    /// </summary>
    IEnumerator UpdatePatchsetList()
    {
        commonAssetBundleNames.Clear();
		localizedAssetBundleNames.Clear();

        WWW wwwPatchsetManifest = new WWW(Constants.UPDATE_URL_PREFIX + PATCH_SERVER_FOLDER + PLATFORM);
        yield return wwwPatchsetManifest;

        WWW wwwPatchsetVersion = new WWW(Constants.UPDATE_URL_PREFIX + PATCH_SERVER_FOLDER + PATCH_VERSION_NAME);
        yield return wwwPatchsetVersion;

        string versionText = Utility.AESDecrypt256(wwwPatchsetVersion.text).Trim();

        int version = -1;
        if (!int.TryParse(versionText, out version))
            version = -1;

        GameManager.Get().patchsetVersion = version;

        // If the manifest request failed, the two fixed common names are used and the localized
        // list stays empty.
        if (wwwPatchsetManifest.error != null)
        {
            //Sorry for hard coding...
            commonAssetBundleNames.Add("common");
            commonAssetBundleNames.Add("sprites/etc");
        }
        else
        {
            // The manifest is read from the bundle only on the first success. Later calls keep the
            // cached manifest and ignore the one just downloaded.
            if (patchsetManifest == null)
            {
                patchsetManifest = wwwPatchsetManifest.assetBundle.LoadAsset("AssetBundleManifest") as AssetBundleManifest;
            }

            string[] total = patchsetManifest.GetAllAssetBundles();
            // For a short name of "en", the prefix is "global/en". Bundles under "global" for any
            // other locale are left out of both lists.
            string locale = string.Format("global/{0}", Global.GlobalUtility.ShortName(GlobalManager.Get().language));

            if (total != null && total.Length > 0)
            {
                commonAssetBundleNames.Clear();
                localizedAssetBundleNames.Clear();

                for (int i = 0; i < total.Length; ++i)
                {
                    string name = total[i].Trim();
                    if (name.IsNullOrEmpty())
                        continue;

                    if(name.StartsWith("global")) 
                    {
                        if(name.StartsWith(locale))
                            localizedAssetBundleNames.Add(name);
                    }
                    else
                    {
                        commonAssetBundleNames.Add(name);
                    }
                }
            }
        }

        wwwPatchsetManifest.Dispose();
        wwwPatchsetVersion.Dispose();
    }

    IEnumerator Download(List<string> assetBundleNames, ProgressCallback onProgress, Callback onFinish, bool forceDownload = false)
    {
        bool success = true;

        // A version of -1 skips every download. LAST_PERSISTENT_DATA_PATH is still saved, and
        // onFinish gets false.
        if (GameManager.Get().patchsetVersion == -1)
        {
            success = false;
        }

        // Start Download all Assets 
        if (success)
        {
            int count = 0;

            //Asset Hash Text 가져오기
            WWW wwwAssetHashFile = new WWW(Constants.UPDATE_URL_PREFIX + PATCH_SERVER_FOLDER + ASSET_HASH_FILE_NAME + "?t=" + UnityEngine.Random.value);
            yield return wwwAssetHashFile;
            if (wwwAssetHashFile.error != null)
            {
                Utility.LogWarning(string.Format("Failed to save {0}", ASSET_HASH_FILE_NAME));
                Utility.LogWarning(wwwAssetHashFile.error);
                // This early exit skips saving the data path and does not reset
                // loadGlobalAssetOnly.
                onFinish(false);
                yield break;
            }

            //Patch Asset List 정보에 서버 Asset hash값 넣기
            List<string> assets;
            List<string> hashes;
            ParseAssetHashFile(wwwAssetHashFile.text, out assets, out hashes);
            wwwAssetHashFile.Dispose();

            var assetHashDic = new Dictionary<string, string>();
            // Dictionary.Add throws if the hash file lists the same asset name twice.
            for (int j = 0; j < assets.Count; ++j)
                assetHashDic.Add(assets[j], hashes[j]);

            // If persistentDataPath has changed since the last run, the stored hashes describe
            // files somewhere else, so every bundle is downloaded again.
            bool dataPathChanged = PlayerPrefs.GetString("LAST_PERSISTENT_DATA_PATH", string.Empty) != Application.persistentDataPath;

            for (int i = 0; i < assetBundleNames.Count; ++i)
            {
                string name = assetBundleNames[i];
                long fileLength = 0;

                string configKey = string.Format("{0}{1}", CONFIGURE_KEY_PREFIX, name);
                // A name the server no longer lists counts as done for progress but is not
                // downloaded.
                if (!assetHashDic.ContainsKey(name))
                {
                    Utility.Log(new Exception("AssetBundle " + name + " has been deleted"));
                    count++;
                    onProgress(count / (float)assetBundleNames.Count);
                    continue;
                }
                if (name.IsNullOrEmpty() || name.Trim().IsNullOrEmpty())
                {
                    Utility.LogException(new Exception("AssetBundle Name is null!!!!"));
                    count++;
                    onProgress(count / (float)assetBundleNames.Count);
                    continue;
                }
                else if (!forceDownload && !dataPathChanged && PlayerPrefs.GetString(configKey, null) == assetHashDic[name])
                {
                    Utility.Log(string.Format("Skipping download {0} Asset by AssetHash check", name));
                    count++;
                    onProgress(count / (float)assetBundleNames.Count);
                    continue;
                }
                else
                {
                    WWW www = new WWW(Constants.UPDATE_URL_PREFIX + PATCH_SERVER_FOLDER + name + "?t=" + UnityEngine.Random.value);
                    yield return www;
                    if (www.error != null)
                    {
                        Utility.LogWarning(string.Format("Failed to save {0}", name));
                        Utility.LogWarning(www.error);
                        success = false;
                        www.Dispose();
                        break;
                    }

                    byte[] assetBundleBytes = www.bytes;
                    www.Dispose();

                    if (assetBundleBytes != null)
                    {
                        try
                        {
                            // save www
                            string localFilepath = persistentDataPath + "/" + name;
                            // Nested names need their parent folder. A file that sits on the
                            // folder path is deleted first, and so is a folder on the file path,
                            // so WriteAllBytes can create the file.
                            string directory = Path.GetDirectoryName(localFilepath);
                            if(!Directory.Exists(directory))
                            {
                                if(File.Exists(directory))
                                    File.Delete(directory);
                                Directory.CreateDirectory(directory);
                            }
                            if(Directory.Exists(localFilepath))
                                Directory.Delete(localFilepath, true);
                            File.WriteAllBytes(localFilepath, assetBundleBytes);
                            fileLength = assetBundleBytes.Length;
                        }
                        catch (Exception e)
                        {
                            // If saving fails, the loop stops. Bundles saved earlier in this pass
                            // keep their new stored hashes.
                            Utility.LogException(e);
                            Utility.LogWarning(string.Format("Failed to save {0}", name));
                            success = false;
                            break;
                        }

                        // Here progress counts finished bundles: with 4 names it reports 0.25,
                        // 0.5, 0.75 and 1.0.
                        count++;
                        onProgress(count / (float)assetBundleNames.Count);

                        // Stores the part of the server hash before the first '_' plus the real
                        // byte count. For "abc_1024" with 1024 bytes written, the stored value is
                        // "abc_1024".
                        string[] split = assetHashDic[name].Split('_');
                        string hashStr = split[0];
                        PlayerPrefs.SetString(configKey, string.Format("{0}_{1}", hashStr, fileLength));

                        Utility.Log(string.Format("Downloaded {0}", name));
                    }
                    else
                    {
                        Utility.LogWarning(string.Format("Failed to download {0}", name));
                        //시작 시 전체 다운로드 목록 중 한개라도 다운로드에 실패하면 다운로드를 다시 시도하도록 강제.
                        success = false;
                        break;
                    }
                }
            }
        }

        // The path is saved whether or not the pass succeeded, so the next run compares against
        // it.
        PlayerPrefs.SetString("LAST_PERSISTENT_DATA_PATH", Application.persistentDataPath);
        PlayerPrefs.Save();

        if (!success)
            GlobalManager.Get().loadGlobalAssetOnly = false;

        onFinish(success);
    }

    /// <summary>
    /// Searches the necessary, common and localized lists in that order and returns the first
    /// match. An asset name found in several bundles resolves to the earliest one.
    /// </summary>
    public UnityEngine.Object GetAsset(string name, System.Type type)
    {
        if (name.IsNullOrEmpty())
            return null;

        for (int i = 0; i < _necAssetBundles.Count; ++i)
        {
            AssetBundle bundle = _necAssetBundles[i];
            UnityEngine.Object output = bundle.LoadAsset(name, type);
            if (output != null)
                return output;
        }

        for (int i = 0; i < _commonAssetBundles.Count; ++i)
        {
            AssetBundle bundle = _commonAssetBundles[i];
            UnityEngine.Object output = bundle.LoadAsset(name, type);
            if (output != null)
                return output;
        }

        for (int i = 0; i < _localizedAssetBundles.Count; ++i)
        {
            AssetBundle bundle = _localizedAssetBundles[i];
            UnityEngine.Object output = bundle.LoadAsset(name, type);
            if (output != null)
                return output;
        }

        return null;
    }

    public void Clear()
    {
        // Unload(true) also destroys objects already loaded from these bundles. The static name
        // lists are emptied too, so they must be refilled before Load can sort bundles again.
        commonAssetBundleNames.Clear();

        for (int i = 0; i < _commonAssetBundles.Count; ++i)
        {
            AssetBundle bundle = _commonAssetBundles[i];
            bundle.Unload(true);
        }

        _commonAssetBundles.Clear();

        necAssetBundleNames.Clear();

        for (int i = 0; i < _necAssetBundles.Count; ++i)
        {
            AssetBundle bundle = _necAssetBundles[i];
            bundle.Unload(true);
        }

        _necAssetBundles.Clear();

        localizedAssetBundleNames.Clear();

        for (int i = 0; i < _localizedAssetBundles.Count; ++i)
        {
            AssetBundle bundle = _localizedAssetBundles[i];
            bundle.Unload(true);
        }

        _localizedAssetBundles.Clear();

        assetCache.Clear();
        loadedAll = false;
    }
    /// <summary>
    /// Each name goes to Unload with unloadAllLoadedObjects true. Necessary bundles are unloaded
    /// only when checkNecAssets is set.
    /// </summary>
    public void UnloadAssets(List<string> ToUnload, bool checkNecAssets = false)
    {
        for (int i = 0; i < ToUnload.Count; ++i)
        {
            string name = ToUnload[i];
            Unload(name, true, checkNecAssets);    
        }
    }
    public void UnloadAll(List<string> notToUnload, bool removeNecAssets = false, bool removeMaps = false)
    {
        // The loop runs backwards so RemoveAt does not shift entries that have not been checked
        // yet.
        for (int i = _commonAssetBundles.Count - 1; i >= 0; --i)
        {
            AssetBundle bundle = _commonAssetBundles[i];

            // Common bundles under "maps/" stay loaded unless removeMaps is set.
            if (!removeMaps && bundle.name.StartsWith("maps/"))
                continue;

            if (!notToUnload.Contains(bundle.name))
            {
                bundle.Unload(true);

                _commonAssetBundles.RemoveAt(i);
            }
        }

        for (int i = _localizedAssetBundles.Count - 1; i >= 0; --i)
        {
            AssetBundle bundle = _localizedAssetBundles[i];

            if (!notToUnload.Contains(bundle.name))
            {
                bundle.Unload(true);

                _localizedAssetBundles.RemoveAt(i);
            }
        }

        // The keep list is not consulted here: every necessary bundle is unloaded.
        if (removeNecAssets)
        {
            for (int i = 0; i < _necAssetBundles.Count; ++i)
            {
                AssetBundle bundle = _necAssetBundles[i];
                bundle.Unload(true);
            }

            _necAssetBundles.Clear();
        }
    }

    /// <summary>
    /// Name comparison is exact and case-sensitive. At most one bundle per list is removed, because
    /// each loop breaks on its first match.
    /// </summary>
    public void Unload(string assetName, bool unloadAllLoadedObjects = true, bool unloadNecAsset = false)
    {
        for (int i = _commonAssetBundles.Count - 1; i >= 0; --i)
        {
            AssetBundle bundle = _commonAssetBundles[i];
            if (assetName.Equals(bundle.name))
            {
                bundle.Unload(unloadAllLoadedObjects);
                _commonAssetBundles.RemoveAt(i);
                Utility.Log(string.Format("Unload {0} asset", assetName));

                break;
            }
        }

        for (int i = _localizedAssetBundles.Count - 1; i >= 0; --i)
        {
            AssetBundle bundle = _localizedAssetBundles[i];
            if (assetName.Equals(bundle.name))
            {
                bundle.Unload(unloadAllLoadedObjects);
                _localizedAssetBundles.RemoveAt(i);
                Utility.Log(string.Format("Unload {0} asset", assetName));

                break;
            }
        }

        if (unloadNecAsset)
        {
            for (int i = _necAssetBundles.Count - 1; i >= 0; --i)
            {
                AssetBundle bundle = _necAssetBundles[i];
                if (assetName.Equals(bundle.name))
                {
                    bundle.Unload(unloadAllLoadedObjects);
                    _necAssetBundles.RemoveAt(i);
                    Utility.Log(string.Format("Unload {0} asset", assetName));

                    break;
                }
            }
        }
    }

    public static void ParseAssetHashFile(string file, out List<string> assets, out List<string> hashes)
    {
        // The input is split on '\n' only, so a trailing '\r' stays in a hash. Example:
        // "common:abc_1024" gives asset "common" and hash "abc_1024". A line without ':' throws,
        // and text after a second ':' is dropped.
        string[] data = file.Split('\n');
        assets = new List<string>();
        hashes = new List<string>();

        for (int i = 0; i < data.Length; ++i)
        {
            if (data[i].Length == 0)
                continue;
            
            string[] parseData = data[i].Split(':');
            assets.Add(parseData[0]);
            hashes.Add(parseData[1]);
        }
    }

    /// <summary>
    /// Blocks the calling thread, polling every 10 ms until the request finishes. It returns false
    /// only when the server text parses and differs from GameManager's patchsetVersion; unparsable
    /// text counts as equal.
    /// </summary>
    public bool IsPatchVersionEqualsToServer()
    {
        if (Constants.USE_ONLY_ASSETBUNDLE == false)
        {
            return true;
        }

        WWW www = new WWW(string.Format("{0}{1}{2}", Constants.UPDATE_URL_PREFIX, PATCH_SERVER_FOLDER, PATCH_VERSION_NAME));

        while (!www.isDone)
        {
            System.Threading.Thread.Sleep(10);
        }

        string versionText = Utility.AESDecrypt256(www.text).Trim();
        www.Dispose();

        int versionNumber = 0;

        if (int.TryParse(versionText, out versionNumber))
        {
            if (versionNumber != GameManager.Get().patchsetVersion)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Builds a candidate list; on high-end devices it adds all of GetAllAssets except
    /// "sprites/collections". Only names the cached manifest contains are added, and a name already
    /// in the static list is not added again. The returned list is that static list itself.
    /// </summary>
    public List<string> GetNecAssetNames()
    {
        List<string> names = new List<string>();

        names.Add("common");
        names.Add("sprites/etc");
        // Only the strings and etc names are lowercased; the other global names are kept as
        // GlobalAssetFullName returns them.
        names.Add(Global.GlobalUtility.GlobalAssetFullName("strings").ToLower());
        names.Add(Global.GlobalUtility.GlobalAssetFullName("etc").ToLower());

        names.Add("sprites/lobby_shop");
        names.Add("sprites/lobby_notgame");
        names.Add("sprites/lobby_game");

        names.Add(Global.GlobalUtility.GlobalAssetFullName("mode_image"));
        names.Add("sprites/mode_images");
        names.Add("sprites/pictures");

        names.Add("maps/single_stroy");

        names.Add("maps/etc");

        names.Add(Global.GlobalUtility.GlobalAssetFullName("image_text"));

        if (GameManager.Get().HighEnd)
        {
            names.AddRange(GetAllAssets()); //All의 가정은, 상점과 Collections을 제외하고..
            names.Remove("sprites/collections");
        }

        string[] total = patchsetManifest != null ? patchsetManifest.GetAllAssetBundles() : null;
        for (int i = 0; i < names.Count; ++i)
        {
            string name = names[i];

            if (!necAssetBundleNames.Contains(name) && total != null && total.Contains(name))
            {
                necAssetBundleNames.Add(name);
            }
        }

        return necAssetBundleNames;
    }

    public List<string> GetNeedToUnloadNecAssets()
    {
        List<string> unloadAssets = new List<string>();

        // The static list is cleared first so GetNecAssetNames rebuilds it from the current
        // settings and manifest.
        necAssetBundleNames.Clear();
        List<string> names = GetNecAssetNames();

        // Returns the names of loaded necessary bundles that are no longer listed. The bundles
        // stay loaded until the caller unloads them.
        for (int i = 0; i < _necAssetBundles.Count; ++i)
        {
            if (!names.Contains(_necAssetBundles[i].name))
                unloadAssets.Add(_necAssetBundles[i].name);
        }

        return unloadAssets;
    }

    string[] GetAllAssets()
    {
         // Several of these names are also in GetNecAssetNames' base list. GetNecAssetNames drops
         // the duplicates with its Contains check.
         return new string[] { 
                             "sprites/mode_images",
                             "sprites/pictures",
                             "sprites/collections",
                             "sprites/cash_texts",
                             "maps/plaza",
                             "maps/gd_room",
                             "maps/pvp_mode_if",
                             "maps/pvp_mode_etc",
                             "maps/pvp_mode_ct",
                             "maps/pve_mode",
                             "maps/single_stroy",
                             "maps/custum",
                             "maps/etc",
                             Global.GlobalUtility.GlobalAssetFullName("image_text"),
                             Global.GlobalUtility.GlobalAssetFullName("cash_item"),
                             Global.GlobalUtility.GlobalAssetFullName("df2"),
                             Global.GlobalUtility.GlobalAssetFullName("shopitem_new"),
                             Global.GlobalUtility.GlobalAssetFullName("clan_level_chart"),
        };

    }
}

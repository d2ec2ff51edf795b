// Stand-in for Unity's UnityEngine.SceneManagement (not Unity's code). A scene is the GameObject with
// the MonoBehaviour named like it (see Engine); the loaded scenes and the scene each root object
// belongs to are kept here. Loads happen at the start of the next frame, as in Unity.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private readonly int _handle;

        internal Scene(int handle)
        {
            _handle = handle;
        }

        public int handle
        {
            get { return _handle; }
        }

        public string name
        {
            get { return SceneManager.NameOf(_handle); }
        }

        public bool IsValid()
        {
            // Names stay in the table after UnloadScene, so the handle of an unloaded scene still
            // reads as valid, where Unity's Scene.IsValid turns false.
            return SceneManager.NameOf(_handle) != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go._transform._parent == null && go._sceneHandle == _handle && !go._isPrefab)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other)._handle == _handle;
        }

        public override int GetHashCode()
        {
            return _handle;
        }
    }

    public class SceneManager
    {
        private static readonly List<int> _loaded = new List<int>();
        private static readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        private static int _active;
        private static int _nextHandle = 1;

        public static int sceneCount
        {
            get { return _loaded.Count; }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(_active);
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(_loaded[index]);
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (int handle in _loaded)
            {
                if (_names[handle] == name)
                {
                    return new Scene(handle);
                }
            }
            return new Scene(0);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.RequestScene(sceneName, mode);
        }

        // Destroys the scene's root objects now.
        public static bool UnloadScene(string sceneName)
        {
            Scene scene = GetSceneByName(sceneName);
            if (!scene.IsValid())
            {
                return false;
            }
            foreach (GameObject go in scene.GetRootGameObjects())
            {
                if (!go._dontDestroyOnLoad)
                {
                    Engine.DestroyNow(go);
                }
            }
            _loaded.Remove(scene.handle);
            if (_active == scene.handle)
            {
                _active = _loaded.Count > 0 ? _loaded[0] : 0;
            }
            return true;
        }

        internal static int ActiveHandle
        {
            get { return _active; }
        }

        internal static string NameOf(int handle)
        {
            string name;
            return _names.TryGetValue(handle, out name) ? name : null;
        }

        // A new loaded scene; with LoadSceneMode.Single it replaces the others and becomes active.
        internal static Scene Add(string sceneName, LoadSceneMode mode)
        {
            int handle = _nextHandle++;
            _names[handle] = sceneName;
            if (mode == LoadSceneMode.Single)
            {
                _loaded.Clear();
            }
            _loaded.Add(handle);
            if (mode == LoadSceneMode.Single || _active == 0)
            {
                _active = handle;
            }
            return new Scene(handle);
        }

        internal static void Clear()
        {
            _loaded.Clear();
            _active = 0;
        }
    }
}

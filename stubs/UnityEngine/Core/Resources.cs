// Stand-in for Unity's UnityEngine.Resources (not Unity's code). A TextAsset is a file under one of the
// game's Resources folders (the path plus any extension); a GameObject is a prefab holding the
// MonoBehaviour named like the path's last segment when there is one (else blank), with blank
// serialized fields; other assets (sprites, textures, clips, materials, ...) are blank named objects.
// Prefabs stay out of the life cycle: only their Instantiate copies run it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
            {
                return null;
            }
            string key = path + "|" + systemTypeInstance.FullName;
            Object cached;
            if (_cache.TryGetValue(key, out cached) && cached)
            {
                return cached;
            }
            Object asset = Create(path, systemTypeInstance);
            if (asset)
            {
                _cache[key] = asset;
            }
            return asset;
        }

        private static Object Create(string path, Type type)
        {
            string name = LastSegment(path);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = FindFile(path);
                if (file != null)
                {
                    TextAsset text = new TextAsset(File.ReadAllBytes(file));
                    text.name = name;
                    return text;
                }
                if (type == typeof(TextAsset))
                {
                    return null;
                }
            }
            // Every path gives a prefab here, even one with no asset behind it, where Unity's
            // Resources.Load returns null.
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                return Prefab(path);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Prefab(path);
                // A component type the prefab lacks is added to it, where Unity returns null.
                return prefab.GetComponent(type) ?? prefab.AddComponent(type);
            }
            return Blank(type, name);
        }

        // A blank asset of a UnityEngine.Object type (null when the type cannot be made).
        internal static Object Blank(Type type, string name)
        {
            if (type.IsAbstract || type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return null;
            }
            Object blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }

        internal static GameObject Prefab(string path)
        {
            string name = LastSegment(path);
            GameObject go = new GameObject(name);
            go._isPrefab = true;
            Type type = Cloner.FindBehaviourType(name);
            if (type != null)
            {
                Cloner.FillBlankFields((MonoBehaviour)go.AddComponent(type));
                SceneFile.AddComponent(name, go);
            }
            else
            {
                go._blank = true;
            }
            return go;
        }

        private static string LastSegment(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        private static string FindFile(string path)
        {
            foreach (string folder in GameRoot.ResourceFolders)
            {
                string full = Path.Combine(folder, path.Replace('/', Path.DirectorySeparatorChar));
                string dir = Path.GetDirectoryName(full);
                if (!Directory.Exists(dir))
                {
                    continue;
                }
                if (File.Exists(full))
                {
                    return full;
                }
                foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
                {
                    string extension = Path.GetExtension(file);
                    if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(full) && extension != ".cs" && extension != ".meta")
                    {
                        return file;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Nothing is unloaded, and the operation is already complete on return, where Unity
        /// unloads unused assets in the background.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        internal static void ClearCache()
        {
            _cache.Clear();
        }
    }
}

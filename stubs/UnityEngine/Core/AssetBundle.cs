// Stand-in for Unity's asset bundles (not Unity's code). A stand-in bundle is the bytes that were
// fetched, read as UTF-8 text with one asset name a line. Its "AssetBundleManifest" asset is a
// manifest listing those names as bundle names; any other asset it lists loads as Resources.Load
// loads that path without its extension (a text file of the game, a prefab, a blank asset).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        private readonly string[] _lines;
        private readonly List<Object> _loaded = new List<Object>();

        internal AssetBundle(byte[] bytes)
        {
            List<string> lines = new List<string>();
            foreach (string line in Encoding.UTF8.GetString(bytes ?? new byte[0]).Split('\n'))
            {
                string trimmed = line.Trim();
                if (trimmed.Length > 0)
                {
                    lines.Add(trimmed);
                }
            }
            _lines = lines.ToArray();
        }

        private string Find(string name)
        {
            foreach (string line in _lines)
            {
                string lower = line.ToLowerInvariant();
                string wanted = name.ToLowerInvariant();
                if (lower == wanted || System.IO.Path.GetFileNameWithoutExtension(lower) == wanted)
                {
                    return line;
                }
            }
            return null;
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public Object LoadAsset(string name, Type type)
        {
            if (name == "AssetBundleManifest" && (type == typeof(Object) || type == typeof(AssetBundleManifest)))
            {
                AssetBundleManifest manifest = new AssetBundleManifest(_lines);
                manifest.name = name;
                return manifest;
            }
            if (Find(name) == null)
            {
                return null;
            }
            string path = name;
            string extension = System.IO.Path.GetExtension(path);
            if (extension.Length > 0)
            {
                path = path.Substring(0, path.Length - extension.Length);
            }
            Object asset = Resources.Load(path, type);
            if (asset)
            {
                _loaded.Add(asset);
            }
            return asset;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in _loaded)
                {
                    Engine.DestroyNow(asset is Component ? ((Component)asset).gameObject : asset);
                }
            }
            _loaded.Clear();
            _destroyed = true;
        }
    }

    public sealed class AssetBundleManifest : Object
    {
        private readonly string[] _bundles;

        internal AssetBundleManifest(string[] bundles)
        {
            _bundles = bundles;
        }

        public string[] GetAllAssetBundles()
        {
            return (string[])_bundles.Clone();
        }
    }
}

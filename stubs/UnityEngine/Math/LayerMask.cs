// Stand-in for Unity's UnityEngine.LayerMask (not Unity's code): layer names.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly List<string> _layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        // The project's own layers are not known: a new name takes the next free user layer (8 to 31).
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            for (int i = 0; i < _layers.Count; i++)
            {
                if (_layers[i] == layerName)
                {
                    return i;
                }
            }
            if (_layers.Count >= 32)
            {
                return -1;
            }
            // Unity returns -1 for an unknown name; this stub adds it.
            _layers.Add(layerName);
            return _layers.Count - 1;
        }
    }
}

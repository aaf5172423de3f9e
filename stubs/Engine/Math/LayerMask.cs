// Stand-in for UnityEngine.LayerMask: Unity's built-in layers plus project layers given numbers 8.. on first use by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        int mask;
        public int value { get => mask; set => mask = value; }
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (layers)
            {
                int i = layers.IndexOf(layerName);
                if (i >= 0) return i;
                if (layers.Count >= 32) return -1;
                // Unity returns -1 for an undefined name; this stub assigns it the next index.
                layers.Add(layerName);
                return layers.Count - 1;
            }
        }
    }
}

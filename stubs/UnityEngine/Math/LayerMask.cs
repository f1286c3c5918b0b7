// Stand-in for Unity's LayerMask: Unity's built-in layer names, and each other name gets the next user layer (8..31).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly Dictionary<string, int> sLayers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        static int sNextUserLayer = 8;

        public static int NameToLayer(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            int layer;
            if (sLayers.TryGetValue(name, out layer)) return layer;
            if (sNextUserLayer > 31) return -1;
            sLayers[name] = sNextUserLayer;
            return sNextUserLayer++;
        }
    }
}

// Stand-in for the Utils.LayerMaskExtensions helper: a layer mask built from layer names.
using UnityEngine;

namespace Utils
{
    public static class LayerMaskExtensions
    {
        /// <summary>Mask with the bit of each named layer set; unknown names are skipped.</summary>
        public static LayerMask NamesToMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = LayerMask.NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}

// Stand-in for UnityEngine.LayerMask (Unity engine): a layer bit mask, and layer names from the project's layer table.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // Unity's built-in layers until the host sets the project's table.
        private static string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        private int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        // Host only: the project's layer names; the index is the layer number (32 at most).
        public static void HostSetLayers(params string[] names)
        {
            if (names.Length > 32)
            {
                throw new ArgumentException("Unity has 32 layers.");
            }

            layerNames = (string[])names.Clone();
        }

        // -1 when no layer has that name.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }

            return Array.IndexOf(layerNames, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            var mask = 0;
            foreach (var name in layerNames)
            {
                var layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }

            return mask;
        }
    }
}

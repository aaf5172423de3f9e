// Stand-in for UnityEngine.Terrain and TerrainData: a heightmap (normalized heights, flat unless
// set) over a size; SampleHeight interpolates it under a world point.
using System;
using System.Linq;

namespace UnityEngine
{
    public class TerrainData : Object
    {
        float[,] heights = new float[2, 2];
        public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);
        public int heightmapResolution
        {
            get => heights.GetLength(0);
            set { int n = Math.Max(2, value); heights = new float[n, n]; }
        }
        /// <summary>heights[y, x], each 0..1 of size.y, as in Unity.</summary>
        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int y = 0; y < values.GetLength(0); y++) for (int x = 0; x < values.GetLength(1); x++) heights[yBase + y, xBase + x] = values[y, x];
        }
        /// <summary>Height in world units at normalized coordinates (0..1 across the terrain), bilinear.</summary>
        public float GetInterpolatedHeight(float x, float y)
        {
            int n = heights.GetLength(0) - 1;
            float fx = Mathf.Clamp01(x) * n, fy = Mathf.Clamp01(y) * n;
            int x0 = Math.Min((int)fx, n - 1), y0 = Math.Min((int)fy, n - 1);
            float tx = fx - x0, ty = fy - y0;
            float a = Mathf.Lerp(heights[y0, x0], heights[y0, x0 + 1], tx), b = Mathf.Lerp(heights[y0 + 1, x0], heights[y0 + 1, x0 + 1], tx);
            return Mathf.Lerp(a, b, ty) * size.y;
        }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; } = new TerrainData();
        /// <summary>The first enabled terrain in the scene.</summary>
        public static Terrain activeTerrain => activeTerrains.FirstOrDefault();
        public static Terrain[] activeTerrains => Object.FindObjectsOfType<Terrain>().Where(t => t.enabled).ToArray();
        public Vector3 GetPosition() => transform.position;
        /// <summary>Height of the terrain surface under worldPosition, relative to the terrain's own position.</summary>
        public float SampleHeight(Vector3 worldPosition)
        {
            Vector3 p = worldPosition - transform.position, s = terrainData.size;
            return terrainData.GetInterpolatedHeight(s.x != 0 ? p.x / s.x : 0f, s.z != 0 ? p.z / s.z : 0f);
        }
    }
}

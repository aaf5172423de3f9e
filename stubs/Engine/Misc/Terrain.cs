// Stand-in for UnityEngine.Terrain and TerrainData: a flat terrain (no heights are ever set) of a
// size, lying at its transform's height.
using System.Linq;

namespace UnityEngine
{
    public class TerrainData : Object
    {
        public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; } = new TerrainData();
        /// <summary>The first enabled terrain in the scene.</summary>
        public static Terrain activeTerrain => activeTerrains.FirstOrDefault();
        public static Terrain[] activeTerrains => Object.FindObjectsOfType<Terrain>().Where(t => t.enabled).ToArray();
        public Vector3 GetPosition() => transform.position;
        /// <summary>Height of the terrain surface under worldPosition, relative to the terrain's own position: flat.</summary>
        public float SampleHeight(Vector3 worldPosition) => 0f;
    }
}

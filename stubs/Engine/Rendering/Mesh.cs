// Stand-in for UnityEngine.Mesh, BoneWeight, CombineInstance and MeshFilter: meshes are plain
// arrays; CombineMeshes really concatenates (transforming vertices and normals when asked).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct BoneWeight
    {
        /// <summary>
        /// This stub keeps only the four bone indices; Unity's BoneWeight also carries weight0 to
        /// weight3.
        /// </summary>
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        List<int[]> subMeshes = new List<int[]> { new int[0] };
        /// <summary>The filter whose own instance this is (MeshFilter.mesh hands out one per filter).</summary>
        internal Component owner;

        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
        public int vertexCount => verts.Length;

        public int subMeshCount
        {
            get => subMeshes.Count;
            set { while (subMeshes.Count < value) subMeshes.Add(new int[0]); if (value >= 0 && subMeshes.Count > value) subMeshes.RemoveRange(value, subMeshes.Count - value); }
        }
        /// <summary>
        /// Internal in this stub, while Unity's Mesh.GetTriangles is public.
        /// </summary>
        internal int[] GetTriangles(int submesh) => (int[])subMeshes[submesh].Clone();
        /// <summary>
        /// This stub adds submeshes to reach the index, whereas Unity reports an error when the
        /// index is not below subMeshCount.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh) { subMeshCount = System.Math.Max(subMeshCount, submesh + 1); subMeshes[submesh] = (int[])triangles.Clone(); }

        /// <summary>Nothing reads a mesh's bounds, so there is nothing to recalculate.</summary>
        public void RecalculateBounds() { }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var v = new List<Vector3>(); var nrm = new List<Vector3>(); var uvs = new List<Vector2>();
            var col = new List<Color>(); var bw = new List<BoneWeight>(); var subs = new List<int[]>(); var merged = new List<int>();
            foreach (var ci in combine)
            {
                var m = ci.mesh;
                if (m == null) continue;
                int baseIndex = v.Count, count = m.verts.Length;
                foreach (var p in m.verts) v.Add(useMatrices ? ci.transform.MultiplyPoint3x4(p) : p);
                for (int i = 0; i < count; i++)
                {
                    nrm.Add(i < m.normals.Length ? (useMatrices ? ci.transform.MultiplyVector(m.normals[i]).normalized : m.normals[i]) : Vector3.zero);
                    uvs.Add(i < m.uv.Length ? m.uv[i] : Vector2.zero);
                    col.Add(i < m.colors.Length ? m.colors[i] : Color.white);
                    bw.Add(i < m.boneWeights.Length ? m.boneWeights[i] : default);
                }
                var tris = new List<int>();
                if (mergeSubMeshes) foreach (var s in m.subMeshes) tris.AddRange(s);
                else if (ci.subMeshIndex < m.subMeshes.Count) tris.AddRange(m.subMeshes[ci.subMeshIndex]);
                for (int i = 0; i < tris.Count; i++) tris[i] += baseIndex;
                if (mergeSubMeshes) merged.AddRange(tris); else subs.Add(tris.ToArray());
            }
            verts = v.ToArray(); normals = nrm.ToArray(); uv = uvs.ToArray(); colors = col.ToArray(); boneWeights = bw.ToArray();
            subMeshes = mergeSubMeshes ? new List<int[]> { merged.ToArray() } : (subs.Count > 0 ? subs : new List<int[]> { new int[0] });
        }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        /// <summary>Like Unity: the first read gives this filter its own copy of the shared mesh.</summary>
        public Mesh mesh
        {
            get
            {
                if (shared == null || !ReferenceEquals(shared.owner, this)) { shared = Copy(shared); shared.owner = this; }
                return shared;
            }
            set { shared = value; if (value != null) value.owner = this; }
        }
        internal static Mesh Copy(Mesh m)
        {
            var c = new Mesh();
            if (m == null) return c;
            c.name = m.name + " Instance";
            c.CombineMeshes(new[] { new CombineInstance { mesh = m, transform = Matrix4x4.identity } }, false, false);
            c.subMeshCount = 0;
            for (int i = 0; i < m.subMeshCount; i++) c.SetTriangles(m.GetTriangles(i), i);
            return c;
        }
    }
}

// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, TextMesh, ParticleSystem,
// Light and Skybox: they keep what is set on them; Renderer.material gives the renderer its own
// copy of the shared material on first use, as Unity does. Nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set { if (shared.Length == 0) shared = new Material[1]; else shared = (Material[])shared.Clone(); shared[0] = value; }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])shared.Clone();
            set => shared = value == null ? new Material[0] : (Material[])value.Clone();
        }

        public Material material
        {
            get { if (shared.Length == 0) shared = new Material[1]; return Own(0); }
            set => sharedMaterial = Claim(value);
        }
        /// <summary>Each read gives a new array of this renderer's own material instances; setting an element of it changes nothing, as in Unity.</summary>
        public Material[] materials
        {
            get { for (int i = 0; i < shared.Length; i++) Own(i); return (Material[])shared.Clone(); }
            set { sharedMaterials = value; for (int i = 0; i < shared.Length; i++) Claim(shared[i]); }
        }

        Material Own(int i)
        {
            var m = shared[i];
            if (m != null && ReferenceEquals(m.owner, this)) return m;
            shared = (Material[])shared.Clone(); // never write into an array a clone of this renderer may share
            m = m == null ? new Material(Shader.Find("Diffuse")) : new Material(m) { name = m.name + " (Instance)" };
            m.owner = this;
            shared[i] = m;
            return m;
        }
        Material Claim(Material m) { if (m != null && m.owner == null) m.owner = this; return m; }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class ParticleSystem : Component
    {
        public float duration { get; set; } = 5f;
        public float playbackSpeed { get; set; } = 1f;
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    public class Skybox : Behaviour
    {
        public Material material { get; set; }
    }
}

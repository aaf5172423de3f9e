// Stand-in for UnityEngine.Material and Shader: a material keeps every property set on it (floats,
// ints, colours, vectors, textures with offset and scale); Shader.Find gives a supported placeholder
// shader of that name; global shader properties are kept too.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        internal static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

        Shader(string name) { this.name = name; }
        /// <summary>
        /// Always true here; in Unity it tells whether the shader can run on the current graphics
        /// hardware.
        /// </summary>
        public bool isSupported => true;

        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (found)
            {
                // Any name gives a shader, created once and cached per name; Unity's Shader.Find
                // returns null for a name that no shader has.
                if (!found.TryGetValue(name, out var s) || s == null) found[name] = s = new Shader(name);
                return s;
            }
        }
        public static void SetGlobalColor(string propertyName, Color color) => globals[propertyName] = color;
    }

    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        /// <summary>The renderer whose own instance this is (Renderer.material hands out one per renderer).</summary>
        internal Renderer owner;

        public Shader shader { get; set; }

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader; name = source.name;
            props = new Dictionary<string, object>(source.props);
        }

        /// <summary>Colour and main texture exist on every placeholder shader; other properties exist once set.</summary>
        public bool HasProperty(string propertyName) => props.ContainsKey(propertyName) || propertyName == "_Color" || propertyName == "_MainTex";

        T Get<T>(string key, T fallback) => props.TryGetValue(key, out var v) && v is T t ? t : fallback;

        public void SetFloat(string propertyName, float value) => props[propertyName] = value;
        public float GetFloat(string propertyName) => props.TryGetValue(propertyName, out var v) ? (v is int i ? i : v is float f ? f : 0f) : 0f;
        public void SetColor(string propertyName, Color color) => props[propertyName] = color;
        public Color GetColor(string propertyName) => props.TryGetValue(propertyName, out var v) ? (v is Color c ? c : v is Vector4 q ? (Color)q : Color.clear) : (propertyName == "_Color" ? Color.white : Color.clear);
        public void SetVector(string propertyName, Vector4 vector) => props[propertyName] = vector;
        public Vector4 GetVector(string propertyName) => props.TryGetValue(propertyName, out var v) ? (v is Vector4 q ? q : v is Color c ? new Vector4(c.r, c.g, c.b, c.a) : default(Vector4)) : default(Vector4);
        public void SetTexture(string propertyName, Texture texture) => props[propertyName] = new TexSlot(texture, GetTextureOffset(propertyName), GetTextureScale(propertyName));
        public Texture GetTexture(string propertyName) => Get<TexSlot>(propertyName, null)?.tex;
        public void SetTextureOffset(string propertyName, Vector2 offset) { var s = Slot(propertyName); props[propertyName] = new TexSlot(s.tex, offset, s.scale); }
        public Vector2 GetTextureOffset(string propertyName) => Get<TexSlot>(propertyName, null)?.offset ?? Vector2.zero;
        public void SetTextureScale(string propertyName, Vector2 scale) { var s = Slot(propertyName); props[propertyName] = new TexSlot(s.tex, s.offset, scale); }
        public Vector2 GetTextureScale(string propertyName) => Get<TexSlot>(propertyName, null)?.scale ?? Vector2.one;

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        TexSlot Slot(string key) => Get<TexSlot>(key, null) ?? new TexSlot(null, Vector2.zero, Vector2.one);
        sealed class TexSlot
        {
            public readonly Texture tex; public readonly Vector2 offset, scale;
            public TexSlot(Texture tex, Vector2 offset, Vector2 scale) { this.tex = tex; this.offset = offset; this.scale = scale; }
        }
    }
}

// Stand-in for UnityEngine.Camera and GUILayer: the camera's projection is real arithmetic (screen,
// viewport and world points, rays) from its transform, field of view or orthographic size; once a
// frame, an enabled camera with image-effect scripts runs their OnRenderImage chain on a small
// blank frame (so Graphics.Blit and shader parameters are exercised). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>Size of the frame image effects work on (the stand-in keeps it small).</summary>
        const int FrameWidth = 128, FrameHeight = 72;

        static Camera() { EngineLoop.FrameHook += RenderAll; }

        float? aspectSet;
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        public Rect pixelRect
        {
            get
            {
                float sw = targetTexture != null ? targetTexture.width : Screen.width, sh = targetTexture != null ? targetTexture.height : Screen.height;
                Rect r = rect;
                return new Rect(r.x * sw, r.y * sh, r.width * sw, r.height * sh);
            }
        }
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        public float aspect { get => aspectSet ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); set => aspectSet = value; }

        /// <summary>The first enabled camera tagged "MainCamera" in the scene.</summary>
        public static Camera main => allCameras.FirstOrDefault(c => c.gameObject.CompareTag("MainCamera"));
        public static Camera current { get; private set; }
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray();

        // ---- projection ----
        Vector3 Pos => transform.position;
        Quaternion Rot => transform.rotation;
        float HalfHeightAt(float z) => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            float hh = HalfHeightAt(p.z), hw = hh * aspect;
            return Pos + Rot * new Vector3((p.x * 2f - 1f) * hw, (p.y * 2f - 1f) * hh, p.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(Rot) * (p - Pos);
            float hh = HalfHeightAt(l.z), hw = hh * aspect;
            if (Mathf.Abs(hh) < 1e-6f || Mathf.Abs(hw) < 1e-6f) return new Vector3(0.5f, 0.5f, l.z);
            return new Vector3((l.x / hw + 1f) * 0.5f, (l.y / hh + 1f) * 0.5f, l.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));

        // ---- rendering: image effects only ----
        static readonly Dictionary<Type, MethodInfo> renderImage = new Dictionary<Type, MethodInfo>();
        static MethodInfo RenderImageOf(Type t)
        {
            lock (renderImage)
            {
                if (renderImage.TryGetValue(t, out var m)) return m;
                for (var k = t; k != null && m == null && k != typeof(MonoBehaviour); k = k.BaseType)
                    m = k.GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
                return renderImage[t] = m;
            }
        }

        /// <summary>Runs this camera's image effects (OnRenderImage of its enabled scripts, in order) on a blank frame.</summary>
        public void Render()
        {
            // Only OnRenderImage runs here; Unity's Render also draws the scene and calls messages
            // such as OnPreRender and OnPostRender, which are never sent here.
            var effects = new List<(MonoBehaviour mb, MethodInfo m)>();
            foreach (var mb in GetComponents<MonoBehaviour>())
            {
                var m = mb != null && mb.enabled ? RenderImageOf(mb.GetType()) : null;
                if (m != null) effects.Add((mb, m));
            }
            if (effects.Count == 0) return;
            var prev = current;
            current = this;
            // The frame is always FrameWidth by FrameHeight, whatever the screen or targetTexture
            // size; in Unity the source frame matches the camera's render size.
            RenderTexture src = RenderTexture.GetTemporary(FrameWidth, FrameHeight, 24);
            try
            {
                foreach (var (mb, m) in effects)
                {
                    if (mb == null || !mb.enabled) continue;
                    RenderTexture dst = RenderTexture.GetTemporary(FrameWidth, FrameHeight, 24);
                    try { m.Invoke(mb, new object[] { src, dst }); }
                    catch (TargetInvocationException e) { EngineLoop.ReportException(e.InnerException ?? e); }
                    RenderTexture.ReleaseTemporary(src);
                    src = dst;
                }
                if (targetTexture != null) Graphics.Blit(src, targetTexture);
            }
            finally { RenderTexture.ReleaseTemporary(src); current = prev; }
        }

        internal static void RenderAll()
        {
            foreach (var c in allCameras) if (c != null && c.enabled) c.Render();
        }
    }

    public class GUILayer : Behaviour { }
}

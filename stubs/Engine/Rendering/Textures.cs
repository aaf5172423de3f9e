// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture, MovieTexture and Graphics: textures
// are real pixel arrays (bottom row first, as in Unity); Graphics.Blit copies the source pixels into
// the destination (the material's shader is not run); a MovieTexture is a blank movie that stops
// once its duration of game time has passed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7, ARGBFloat = 11 }

    public class Texture : Object
    {
        internal int w, h;
        internal Color[] pixels = new Color[0];
        public virtual int width { get => w; set => Resize(value, h); }
        public virtual int height { get => h; set => Resize(w, value); }
        public TextureWrapMode wrapMode { get; set; }

        internal void Resize(int width, int height)
        {
            width = Math.Max(0, width); height = Math.Max(0, height);
            var p = new Color[width * height];
            for (int y = 0; y < Math.Min(h, height); y++)
                for (int x = 0; x < Math.Min(w, width); x++) p[y * width + x] = pixels[y * w + x];
            w = width; h = height; pixels = p;
        }

        /// <summary>Pixel at (x, y) with wrap mode applied; a blank texture reads as clear.</summary>
        internal Color Sample(int x, int y)
        {
            if (w == 0 || h == 0) return Color.clear;
            if (wrapMode == TextureWrapMode.Repeat) { x = ((x % w) + w) % w; y = ((y % h) + h) % h; }
            else { x = Math.Clamp(x, 0, w - 1); y = Math.Clamp(y, 0, h - 1); }
            return pixels[y * w + x];
        }

        /// <summary>Copies src into this texture, scaling nearest-neighbour when the sizes differ.</summary>
        internal void CopyFrom(Texture src)
        {
            if (src == null || ReferenceEquals(src, this)) return;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    pixels[y * w + x] = src.w == w && src.h == h ? src.pixels[y * w + x] : src.Sample(x * src.w / Math.Max(1, w), y * src.h / Math.Max(1, h));
        }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The mipmap argument is ignored, so no mip chain exists here; Unity builds one when it is
        /// true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.format = format;
            Resize(width, height);
        }

        /// <summary>A 4x4 white texture, as Unity's built-in one.</summary>
        public static Texture2D whiteTexture { get; } = White();
        static Texture2D White() { var t = new Texture2D(4, 4) { name = "UnityWhite" }; for (int i = 0; i < t.pixels.Length; i++) t.pixels[i] = Color.white; return t; }

        public Color GetPixel(int x, int y) => Sample(x, y);
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color; }
        /// <summary>
        /// Empty in this stub: SetPixel already writes the array that GetPixel and Sample read,
        /// while Unity uploads the changes to the GPU here.
        /// </summary>
        public void Apply() { }

        /// <summary>
        /// With no active RenderTexture this stub writes black pixels, whereas Unity reads from the
        /// screen.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            Texture src = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                    SetPixel(destX + i, destY + j, src == null ? Color.black : src.Sample(sx + i, sy + j));
        }

        /// <summary>Packs the textures into this one (shelves, tallest first) and returns each one's rect in 0..1 UV space.</summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding) => PackTextures(textures, padding, 2048);
        /// <summary>
        /// maximumAtlasSize is ignored here, so the atlas grows as large as the textures need;
        /// Unity scales the textures down to stay within it.
        /// </summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
        {
            int n = textures.Length;
            var rects = new Rect[n];
            var order = new List<int>();
            long area = 0; int widest = 1;
            for (int i = 0; i < n; i++)
            {
                if (textures[i] == null) continue;
                order.Add(i);
                area += (long)(textures[i].w + padding) * (textures[i].h + padding);
                widest = Math.Max(widest, textures[i].w + padding);
            }
            order.Sort((a, b) => textures[b].h.CompareTo(textures[a].h));
            int atlasW = NextPow2(Math.Max(widest, (int)Math.Ceiling(Math.Sqrt(area))));
            var px = new int[n]; var py = new int[n];
            int x = 0, y = 0, shelf = 0;
            foreach (int i in order)
            {
                var t = textures[i];
                if (x > 0 && x + t.w > atlasW) { x = 0; y += shelf + padding; shelf = 0; }
                px[i] = x; py[i] = y;
                x += t.w + padding; shelf = Math.Max(shelf, t.h);
            }
            int atlasH = NextPow2(Math.Max(1, y + shelf));
            w = 0; h = 0; pixels = new Color[0];
            Resize(atlasW, atlasH);
            foreach (int i in order)
            {
                var t = textures[i];
                for (int j = 0; j < t.h; j++)
                    for (int k = 0; k < t.w; k++) pixels[(py[i] + j) * w + px[i] + k] = t.pixels[j * t.w + k];
                rects[i] = new Rect((float)px[i] / w, (float)py[i] / h, (float)t.w / w, (float)t.h / h);
            }
            return rects;
        }
        static int NextPow2(int v) { int p = 1; while (p < v) p <<= 1; return p; }
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> pool = new List<RenderTexture>();
        public static RenderTexture active { get; set; }

        public RenderTextureFormat format { get; set; }
        public int depth { get; set; }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.depth = depth; this.format = format;
            Resize(width, height);
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            lock (pool)
            {
                int i = pool.FindIndex(t => t.w == width && t.h == height && t.format == format && t.depth == depthBuffer);
                if (i >= 0) { var t = pool[i]; pool.RemoveAt(i); return t; }
            }
            return new RenderTexture(width, height, depthBuffer, format) { name = "TempBuffer " + width + "x" + height };
        }
        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null) return;
            lock (pool) if (!pool.Contains(temp)) pool.Add(temp);
        }
    }

    public class MovieTexture : Texture
    {
        float length, started = -1f;

        public MovieTexture(float duration) { length = duration; Resize(16, 9); }

        public AudioClip audioClip { get; set; }
        public bool isPlaying
        {
            get
            {
                if (started < 0f) return false;
                if (Time.time - started < length) return true;
                started = -1f;
                return false;
            }
        }
        public void Play() { if (started < 0f) started = Time.time; }
        public void Stop() => started = -1f;
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) => Copy(source, dest);
        public static void Blit(Texture source, RenderTexture dest, Material mat) => Copy(source, dest);
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) => Copy(source, dest);

        /// <summary>dest null is the screen: nothing to keep.</summary>
        static void Copy(Texture source, RenderTexture dest)
        {
            if (dest == null) return;
            if (source == null) { Array.Clear(dest.pixels, 0, dest.pixels.Length); return; }
            dest.CopyFrom(source);
        }
    }
}

/*
 * Static helpers. They pick at random from a fixed color list or from an enum's values, look up a
 * transform by name in a hierarchy that includes inactive children, and read a render texture's
 * pixels back into a CPU-side Texture2D.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MeshUtil
{
    public static readonly System.Random _Random = new System.Random();
    private static readonly List<Color32> colors = new List<Color32> { Color.blue, Color.clear, Color.cyan, Color.red, Color.white, Color.yellow, Color.green, Color.magenta, Color.grey };

	/// <summary>
	/// Next(Count) returns a value from 0 to Count-1, so any of the nine colors, including
	/// Color.clear, can be returned.
	/// </summary>
	public static Color32 GetRandomColor() { return colors[_Random.Next(colors.Count)]; }

    public static T RandomEnumValue<T>()
    {
        // Shuffles the values by random sort keys and takes the first; for an enum with no members
        // FirstOrDefault gives default(T).
        return Enum.GetValues(typeof(T)).Cast<T>().OrderBy(x => _Random.Next()).FirstOrDefault();
    }

    /// <summary>
    /// Find any child Transform with the specified name
    /// </summary>
    /// <param name="name">Child name</param>
    /// <param name="root">Root transform</param>
    /// <returns>Deep descendant with matching name</returns>
    public static Transform FindChildByName(string name, Transform root)
    {
        // The true argument includes inactive objects; the result also contains root itself, so
        // root can be the match.
        var transforms = root.GetComponentsInChildren<Transform>(true);
        return FindItemByName(name, transforms);
    }
    public static Transform FindItemByName(string name, IEnumerable<Transform> collection){
        // Returns the first exact, case-sensitive match in collection order, or null when nothing
        // matches.
        return collection.FirstOrDefault(transform => string.Equals(transform.name, name));
    }

    public static Texture2D GetRenderTexturePixels(RenderTexture src,bool useMipMaps=true)
    {
        try
        {
            // The active render texture is swapped so that ReadPixels reads from src, and it is
            // restored before returning.
            RenderTexture orig = RenderTexture.active;
            RenderTexture.active = src;
            Texture2D tex = new Texture2D(src.width, src.height, TextureFormat.ARGB32, useMipMaps);
            tex.ReadPixels(new Rect(0, 0, src.width, src.height), 0, 0, useMipMaps);
            tex.Apply();
            RenderTexture.active = orig;
            return tex;
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return null;
        }
    }
}

/*
 * Combines layered textures into an object's material at startup. The component holds serialized
 * layer settings. When image effects are supported, Start builds a TextureCombiner. The combiner
 * copies the settings into separate lists for a diffuse channel on _MainTex and, if the material
 * has _BumpMap, a bump channel, then replaces those material textures with the rendered results.
 * RenderTextureCache tracks the temporary render textures that the channels borrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RenderTextureCache
{
    /// <summary>
    /// Temporary textures handed out and not yet released; the finalizer warns if any remain.
    /// </summary>
    private List<RenderTexture> _lstTextures;

    public RenderTextureCache()
    {
        _lstTextures = new List<RenderTexture>();
    }

    ~RenderTextureCache()
    {
        // Only warns; it releases nothing.
        if (_lstTextures.Count > 0)
        {
            Debug.LogWarning("Render Textures is not free.");
        }
    }

    /// <summary>
    /// Texture2D sources get ARGB32, render textures keep their own format, and any other texture
    /// gets ARGBFloat.
    /// </summary>
    private RenderTextureFormat GetTextureFormat(Texture tex)
    {
        Texture2D tex2D = tex as Texture2D;
        if (tex2D != null)
        {
            return RenderTextureFormat.ARGB32;
        }

        RenderTexture renderTexture = tex as RenderTexture;
        if (null != renderTexture)
        {
            return renderTexture.format;
        }
        return RenderTextureFormat.ARGBFloat;
    }

    public RenderTexture GetFreeTexture(Texture tex)
    {
        // A depth buffer of 0 is enough because blits write only color; the texture is tracked
        // until AddToFree.
        RenderTexture freeTexture = RenderTexture.GetTemporary(tex.width, tex.height, 0, GetTextureFormat(tex));
        _lstTextures.Add(freeTexture);
        return freeTexture;
    }

    public void AddToFree(Texture tex)
    {
        RenderTexture rt = tex as RenderTexture;
        // Anything that is not a render texture is ignored, so a Texture2D original is never
        // released.
        if(null == rt)
        {
            return;
        }

        _lstTextures.Remove(rt);
        RenderTexture.ReleaseTemporary(rt);
    }
}

public class RenderTextureCombiner : MonoBehaviour 
{
    [SerializeField]
    public Material _materialRT;

    public Material materialRT
    {
        get
        {
            try
            {
                // Falls back to the Renderer's material, which gives this renderer its own
                // instance; if neither exists, the exception is logged and null is returned.
                return _materialRT == null ? GetComponent<Renderer>().material : _materialRT;
            }
            catch(Exception ex)
            {
                Debug.LogException(ex);
                return null;
            }
        }
    }

    /// <summary>
    /// Serialized inspector form of one layer; it has the same twelve fields as
    /// RenderChannel.PropertyChannel.
    /// </summary>
    [Serializable]
    public class MulTexProperty
    {
        public string name = string.Empty;
        public Texture2D tex;
        public Texture2D bump;
        public Texture2D texSpecular;
        public Texture2D texMask;
        public Color maskColor = new Color(1.0f, 1.0f, 1.0f);
        public int dx, dy;
        public float ratio;
        public float specularRatio;
        public bool saveOriginalSize;
        public bool useBackgroundSpecular = true;
    }//MulTexProperty

    [SerializeField]
    private MulTexProperty[] _multexProperties = new MulTexProperty[0];

    public void SetPropertyArray(List<MulTexProperty> lst)
    {
        // Stores an array copy, so later changes to lst are not seen; properties are applied only
        // from Start.
        _multexProperties = lst.ToArray();
    }

    public MulTexProperty[] GetPropertyArray()
    {
        return _multexProperties;
    }

    private void ApplyProperties()
    {
        // A new combiner is built on every call, from a copy of the serialized array.
        TextureCombiner textureCombiner = new TextureCombiner(materialRT, new List<MulTexProperty>(_multexProperties));
        textureCombiner.Apply();
    }

    private void Start( )
    {
        if (!SystemInfo.supportsImageEffects)
        {
            Debug.LogError("device don't support image effects!");
            return;
        }
        ApplyProperties();
    }
}

public class TextureCombiner
{
    private RenderChannelDiffuse _channelDiffuse;
    private RenderChannelBump _channelBump;
    private Material _material;

    public TextureCombiner(Material material, List<RenderTextureCombiner.MulTexProperty> props)
    {
        // Each channel gets its own PropertyChannel list; an exception is logged and leaves any
        // later channel unset.
        try
        {
            _material = material;

            Texture mainTex = _material.GetTexture("_MainTex");
            _channelDiffuse = new RenderChannelDiffuse(false, mainTex, GenerateProperties(props));

            // The bump channel exists only when the material has _BumpMap, and Apply repeats this
            // check before using it.
            if (_material.HasProperty("_BumpMap"))
            {
                Texture bumpTex = _material.GetTexture("_BumpMap");
                _channelBump = new RenderChannelBump(false, bumpTex, GenerateProperties(props));
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    private List<RenderChannel.PropertyChannel> GenerateProperties(IEnumerable<RenderTextureCombiner.MulTexProperty> props)
    {
        // Copies every field, so the channels work on PropertyChannel objects separate from the
        // serialized ones, while the texture references stay shared.
        List<RenderChannel.PropertyChannel> lstChannel = new List<RenderChannel.PropertyChannel>(); 
        foreach (var prop in props)
        {
            RenderChannel.PropertyChannel property;
            property = new RenderChannel.PropertyChannel()
            {
                name = prop.name,
                tex = prop.tex,
                bump=prop.bump,
                dx = prop.dx,
                dy = prop.dy,
                ratio=prop.ratio,
                texMask = prop.texMask,
                maskColor = prop.maskColor,
                texSpecular = prop.texSpecular,
                useBackgroundSpecular = prop.useBackgroundSpecular,
                specularRatio = prop.specularRatio,
                saveOriginalSize = prop.saveOriginalSize
            };
            lstChannel.Add(property);
        }
        return lstChannel; 
    }

    public void Apply()
    {
        // This check only logs; rendering still goes ahead.
        if (!SystemInfo.supportsImageEffects)
        {
            Debug.LogError("device don't support image effects!");
        }

        // Diffuse renders first; its result, null if Render failed, replaces _MainTex.
        Texture resTex=_channelDiffuse.Render();
        _material.SetTexture("_MainTex",resTex);

        if (_material.HasProperty("_BumpMap"))
        {
            Texture bumpTex = _channelBump.Render();
            _material.SetTexture("_BumpMap", bumpTex);
        }
    }
}

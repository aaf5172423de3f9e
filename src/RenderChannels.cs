/*
 * Rebuilds a texture on the GPU by layering per-layer settings onto an original texture. Render
 * starts from the original and lets the subclass apply each property in list order. Each applied
 * pass blits the current texture through a combine material into a fresh temporary render texture
 * and releases the previous one. Unless mipmaps are disabled, a render-texture result is then read
 * back into a mipmapped Texture2D. The bump subclass merges normal maps; the diffuse subclass
 * places, masks and adds specular layers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base class for render f.e. albedo channel
/// </summary>
abstract public class RenderChannel : IRenderChannel
{
    /// <summary>
    /// Settings for one layer; dx and dy are the pixel offset of the layer's top-left corner from
    /// the top-left of the original texture.
    /// </summary>
    public class PropertyChannel
    {
        public string name = string.Empty;
        public Texture2D tex;
        public Texture2D bump;
        public int dx, dy;
        public float ratio;
        public Texture2D texMask;
        public Color maskColor = new Color(1.0f,1.0f,1.0f);
        public Texture2D texSpecular;
        public bool useBackgroundSpecular = true;
        public float specularRatio;
        public bool saveOriginalSize;
    }

    /// <summary>
    /// Values are shader pass indices handed to Blit, so their order must match the passes in the
    /// combine shader.
    /// </summary>
    protected enum PassDiff
    {
        PassBase = 0,
        PassColorMask,
        PassSpecular,
        PassBaseEx,
        PassColorMaskEx,
        PassSpecularEx
    };

    /// <summary>
    /// Layers in application order; the list passed in is stored as is, not copied.
    /// </summary>
    private List<PropertyChannel> properties;

    private string _chname;

    protected abstract void ApplyProperty(PropertyChannel property);
    private string _shaderName;
    private bool _nomipmap;
    private Material _material;
    protected Texture _originalTexture;
    protected RenderTextureCache _renderTextureCache;
    /// <summary>
    /// Texture produced so far during Render; it starts as the original and is replaced after every
    /// pass.
    /// </summary>
    protected Texture _currentTex;

    protected RenderChannel(bool nomipmap,Texture originalTex,string shaderName,List<PropertyChannel> props)
    {
        properties = props;
        _nomipmap = nomipmap;
        _originalTexture = originalTex;
        _shaderName = shaderName;
        _renderTextureCache = new RenderTextureCache();
    }

    protected Material materialCombine
    {
        get
        {
            // Finds the shader by name on first use; when Find fails it logs an error and still
            // goes on to create the material.
            if (_material == null)
            {
                Shader shader = Shader.Find(_shaderName);

                if (shader == null)
                {
                    Debug.LogError(string.Format("Shader {0} is not found!", _shaderName));
                }

                _material = new Material(shader);
                _material.hideFlags = HideFlags.HideAndDontSave;
            }
            return _material;
        }
    }

    public Texture Render()
    {
        try
        {
            // Resetting to the original makes every Render start from scratch rather than stacking
            // on an earlier result.
            _currentTex = _originalTexture;
            foreach (var property in properties)
            {
                ApplyProperty(property);
            }

            // When mipmaps are wanted, a render-texture result is copied into a mipmapped
            // Texture2D and the render texture is released; if no pass ran, the original texture
            // is returned unchanged.
            if (!_nomipmap)
            {
                RenderTexture renderTexture = _currentTex as RenderTexture;
                if (null != renderTexture)
                {
                    Texture2D tex2D = MeshUtil.GetRenderTexturePixels(renderTexture);
                    _renderTextureCache.AddToFree(_currentTex);
                    return tex2D;
                }
            }

            return _currentTex;
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            // A null return signals failure to the caller, which assigns whatever it gets.
            return null;
        }
    }

    protected void RenderToTexture(int pass)
    {
        // The temporary target matches the current texture's size and format. AddToFree then
        // releases the source only if it is a render texture, so at most one intermediate stays
        // alive between passes.
        RenderTexture target = _renderTextureCache.GetFreeTexture(_currentTex);
        Graphics.Blit(_currentTex, target, materialCombine, pass);
        _renderTextureCache.AddToFree(_currentTex);
        _currentTex = target;
    }

    /// <summary>
    /// Пересчет положение угла в пикселях в UV
    /// </summary>
    protected void ConvertPixel2Uv(int dx, int dy, Texture inTex, Texture combineTex, out float uvX, out float uvY)
    {
        // Gives the UV of the layer's bottom-left corner, because v grows upward while dy counts
        // down from the top: for a 1024x1024 original, a 256-pixel-high layer, dx=100 and dy=50,
        // uvX=100/1024≈0.098 and uvY=(1024-256-50)/1024≈0.701.
        double inTexWidth = inTex.width;
        double inTexHeight = inTex.height;
        double pixelHeight = (inTexHeight - combineTex.height - dy);
        uvX = (float)(dx / inTexWidth);
        uvY = (float)(pixelHeight / inTexHeight);
    }

    /// <summary>
    /// расчет uv для оригинальной текстуры и текстуры наклейки
    /// resultUV = UV * div
    /// </summary>
    protected void CalculateTexUv(Texture rt, Texture2D bt, out float uDiv, out float vDiv)
    {
        // Dividing in double avoids integer truncation: a 1024-wide original over a 256-wide layer
        // gives 4, and 1000 over 300 gives 3.33 rather than 3.
        uDiv = (float)(rt.width / (double)bt.width);
        vDiv = (float)(rt.height / (double)bt.height);
    }
}

/// <summary>
/// Merges each layer's bump map into the normal map in pass 0, passing the layer's tex as _Alpha.
/// </summary>
public class RenderChannelBump : RenderChannel
{
    public RenderChannelBump(bool nomipmap, Texture originalTex,List<PropertyChannel> props)
        : base(nomipmap, originalTex, "Custom/NormCombine", props)
    {
    }

    protected override void ApplyProperty(PropertyChannel property)
    {
        try
        {
            // A layer missing either the bump or the color texture is skipped, and the current
            // texture is left unchanged.
            if (property.bump == null || property.tex == null)
            {
                return;
            }
            
            materialCombine.SetTexture("_CombaineTex", property.bump);
            materialCombine.SetTexture("_Alpha", property.tex);
            RenderToTexture(0);
        }
        catch (Exception ex)
        {
            // The exception is logged and Render continues with the remaining layers.
            Debug.LogException(ex);
        }
    }
}

/// <summary>
/// Runs up to three passes per layer in a fixed order: place the color texture, apply the mask,
/// then add specular, with each pass feeding the next.
/// </summary>
public class RenderChannelDiffuse : RenderChannel
{
    public RenderChannelDiffuse(bool nomipmap, Texture originalTex,List<PropertyChannel> props)
        : base(nomipmap, originalTex, "Custom/DifCombine",props)
    {
    }

    protected override void ApplyProperty(PropertyChannel property)
    {
        try
        {
            // Set before any pass, so it applies to every pass this layer runs and stays on the
            // material afterwards.
            materialCombine.SetFloat("_specular_ratio", property.specularRatio);
            PassDiff passes = PassDiff.PassBase;
            if (property.tex != null)
            {
                //caculate base texture offset 
                if (property.saveOriginalSize)
                {
                    float x_offset, y_offset;
                    ConvertPixel2Uv(property.dx, property.dy, _originalTexture, property.tex, out x_offset, out y_offset);
                    materialCombine.SetFloat("_x_offset", x_offset);
                    materialCombine.SetFloat("_y_offset", y_offset);
                    passes = PassDiff.PassBaseEx;

                    float uDiv, vDiv;
                    CalculateTexUv(_originalTexture, property.tex, out uDiv, out vDiv);
                    materialCombine.SetFloat("_u_div", uDiv);
                    materialCombine.SetFloat("_v_div", vDiv);
                }
                // Clamp stops the layer from tiling when it is sampled outside the 0..1 range.
                property.tex.wrapMode = TextureWrapMode.Clamp;
                materialCombine.SetTexture("_CombaineTex", property.tex);

                RenderToTexture((int)passes);
            }

            if (property.texMask != null)
            {
                // The mask and specular passes always use the plain passes, whatever
                // saveOriginalSize is set to.
                passes = PassDiff.PassColorMask;
                materialCombine.SetColor("_mask_color", property.maskColor);
                materialCombine.SetTexture("_MaskTex", property.texMask);
                RenderToTexture((int)passes);
            }

            if (property.texSpecular != null)
            {
                passes = PassDiff.PassSpecular;
                materialCombine.SetTexture("_SpecularTex", property.texSpecular);
                RenderToTexture((int)passes);
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }
}

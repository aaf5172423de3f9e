/*
 * Serializable BaseItem holding texture strings, a size flag and integer placement fields.
 */
using System;

[Serializable]
public class TextureItem : BaseItem
{
    public bool saveOriginalSize;
    public string diftexture;
    public string specular;

    public int dx;
    public int dy;
    public int zOrder;
}

using UnityEngine;

/// <summary>
/// ArmorData is used to store data about the armor.
/// </summary>
public class ArmorData : MonoBehaviour
{
    public Texture2D[] TextureOptions;
    public bool AdminOnly;

    public GameObject CustomizationObject
    {
        get { return this.gameObject; }
    }
    /// <summary>
    /// -1 appears to mean no forced body change.
    /// </summary>
    public int ForceBodyChange = -1;
    /// <summary>
    /// -1 appears to mean the body alpha is left as is.
    /// </summary>
    public int BodyAlpha = -1;

}

/// <summary>
/// Two orientations; Horizontal is zero and so is the default value.
/// </summary>
public enum KGFOrientation
{
    Horizontal, Vertical
}

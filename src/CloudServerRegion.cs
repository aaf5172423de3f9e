/// <summary>
/// Specifies the cloud server regions.
/// </summary>
public enum CloudServerRegion
{
    /// <summary>The default region.</summary>
    EU,

    /// <summary>The U.s.</summary>
    US,

    /// <summary>The Asia</summary>
    Asia,

    /// <summary>The japan</summary>
    Japan
}

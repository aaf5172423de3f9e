/// <summary>
/// Lets you define the type of custom authentication you'd like to apply.
/// </summary>
public enum CustomAuthenticationType : byte
{
    Custom = 0,
    Steam = 1,
    Facebook = 2,

    /// <summary>
    /// None is 255, not 0, because 0 already means Custom.
    /// </summary>
    None = byte.MaxValue,
}

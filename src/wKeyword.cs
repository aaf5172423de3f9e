/// <summary>
/// Which of the three warp keyword columns (warpingGod.x/y/zKeywords) a keyword belongs to.
/// </summary>
public enum wKeyword
{
    x,
    y,
    z
}

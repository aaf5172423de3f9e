/// <summary>
/// Guild tiers. ProgressionCheck climbs by value from the current tier, and a new guild starts
/// at the default, so Tier12 (the entry tier) is 0 and Tier0 (the top) is 12.
/// </summary>
public enum Tiers
{
    Tier12,
    Tier11,
    Tier10,
    Tier9,
    Tier8,
    Tier7,
    Tier6,
    Tier5,
    Tier4,
    Tier3,
    Tier2,
    Tier1,
    Tier0
}

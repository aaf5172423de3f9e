/// <summary>
/// Parts of the HUD: each indexes statHUD.loc, and max is the count.
/// </summary>
public enum CHUD
{
    healthBG,
    health,
    spText,
    spGood,
    expGood,
    staminaText,
    healthText,
    magicText,
    statusEffect,
    selectIndicatorLeft,
    minimap,
    chat,
    max
}

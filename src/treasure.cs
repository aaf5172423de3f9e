using UnityEngine;

/// <summary>
/// The contents of a chest: an item with its amount (a monster's drop) or gold (an admin's gold
/// chest).
/// </summary>
public class treasure : MonoBehaviour
{
    public string itemName = string.Empty;
    public int amount = 1;
    public int gold = 0;
}

namespace RPGBox.Items
{
    /// <summary>
    /// What an item is; Item.use holds one action for each.
    /// </summary>
    public enum ITEMTYPE
    {
        WEAPON,
        ARMOR,
        CONSUMABLE,
        KEY
    }

    /// <summary>
    /// Saved on the server as an int (GOD.getInventory casts it back).
    /// </summary>
    public enum RARITY
    {
        COMMON,
        UNCOMMON,
        RARE,
        ULTRA_RARE,
        ORIGINAL
    }

    /// <summary>
    /// Equipment slots. The value indexes Inventory's 12 equipped slots and is the slot i that
    /// the stats window and GOD.SaveEquipment walk, so every value lies in 0..11.
    /// </summary>
    public enum ATTACH_SLOT
    {
        HEAD,
        BODY,
        LEFT_HAND,
        RIGHT_HAND,
        LEGS,
        ACCESSORY1,
        ACCESSORY2,
        LEFT_FOOT,
        RIGHT_FOOT,
        NONE
    }

    /// <summary>
    /// Elements, in the order Stats lists their affinities. EnemyController doubles damage when
    /// the attacker's value is 1 or 4 above the monster's: water beats fire, thunder water, wood
    /// thunder, darkness wood, earth darkness; darkness also beats fire and earth water.
    /// </summary>
    public enum ELEMENTS
    {
        FIRE,
        WATER,
        THUNDER,
        WOOD,
        DARKNESS,
        EARTH
    }

    /// <summary>
    /// Armour weight; CalculateArmorStats picks the boosted stats by it and by the slot.
    /// </summary>
    public enum ARMOR_TYPES
    {
        LIGHT,
        MEDIUM,
        HEAVY
    }

    /// <summary>
    /// Weapon data field; no value is named anywhere yet.
    /// </summary>
    public enum FIGHTING_STYLE
    {
    }

    /// <summary>
    /// Weapon data field; no value is named anywhere yet.
    /// </summary>
    public enum WEAPON_TYPES
    {
    }

    /// <summary>
    /// Spell size field; no value is named anywhere yet.
    /// </summary>
    public enum SIZE
    {
    }

    /// <summary>
    /// How a spell is delivered: systemGod maps each to its effect and cast animation, die.cs to
    /// its hit behaviour.
    /// </summary>
    public enum SPELL_TYPE
    {
        STANDARD,
        AOE,
        BLAST,
        CONVERGE,
        DROP,
        HEAL,
        RAISE,
        TORNADO
    }

    /// <summary>
    /// Data of a KEY item (Item.keyData); it has no field of its own yet.
    /// </summary>
    [System.Serializable]
    public class KeyData
    {
    }
}

/*
 * Defines inventory items and a shop that trades them. An Item holds the stat amounts it grants in
 * WeaponStats. Its use dictionary maps an item type to a handler that flips isAttached and then
 * adds those amounts to the main player's stats or takes them back, either as flat values or as
 * percentages. CalculateArmorStats and CalculateWeaponStats fill WeaponStats from job, rarity,
 * level and blessing, so they must run before the item is attached for the new numbers to count.
 * Store moves gold and items between its product list and the player's inventory.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RPGBox.Beings;
using AdvancedInspector;

namespace RPGBox.Items
{
    [Serializable]
    [AdvancedInspector(true)]
    public class Item
    {
        /// <summary>
        /// Empty() treats the item as empty only while this equals string.Empty; a null name counts
        /// as not empty.
        /// </summary>
        public string name = string.Empty;                      //Name of Item
        public string description;                              //Description of Item
        public int weight;                                      //How much an item weighs      
        public RARITY rarity;                                   //How rare the item is
        /// <summary>
        /// The stat calculations multiply blessing by level, so with the default of 0 only the
        /// rarity bonus remains.
        /// </summary>
        public int blessing;                                    //How powerful the item is
        public int amount = 1;                                  //How many of these items are in the stack
        public int level = 1;                                   //How powerful the item is
        public int size = 1;                                    //Size of the item
        public int reqLvl = 1;                                  //Required level to equip
        /// <summary>
        /// Reached through Price, which the copy and full constructors use to set it.
        /// </summary>
        private int price;                                      //Gold Value of Current Item

        public double durability = 1.0f;                        //How durable the item is

        public ITEMTYPE type;                                   //What type the item is

        /// <summary>
        /// Only the parameterless constructor, and constructors that chain to it, fill this. Each
        /// handler flips isAttached, so on armor or a weapon the first call attaches and the next
        /// one detaches.
        /// </summary>
        [HideInInspector]
        public Dictionary<ITEMTYPE, Action> use = new Dictionary<ITEMTYPE, Action>();

        // What the item adds: nothing until set (a bare Stats holds 100 HP, SP and stamina).
        public Stats WeaponStats = new Stats(0, 0, 0, 0) { statList = { [STATS.MAX_STAMINA] = 0, [STATS.STAMINA] = 0 } };

        /// <summary>
        /// Holds one record per item. A second attachPercentage call without a detachPercentage
        /// between them overwrites the amounts that were recorded earlier.
        /// </summary>
        private playerStats percentageIncreaseValue = new playerStats();

        public bool stacks;
        public bool isAttached;
        /// <summary>
        /// This picks the flat or the percentage path on both attach and detach. Changing it while
        /// the item is attached makes detach take back stats by a different path from the one that
        /// added them.
        /// </summary>
        public bool percentageBasedStats;
        public bool isUnknown;
        public STATUS_EFFECTS effect;
        /// <summary>
        /// Together with armorData.armorT, this selects which stats CalculateArmorStats writes.
        /// </summary>
        public ATTACH_SLOT equipmentSlot;

        /// <summary>
        /// Selects the multiplier in both stat calculations.
        /// </summary>
        public JOB job = JOB.BERSERKER;

        public List<CraftingData> craftingRequirements = new List<CraftingData>();

        public int craftingLevelRequirement = 1;

        public List<string> spells = new List<string>();

        public bool isHolding;

        public ArmorData armorData = new ArmorData();

        public WeaponData weaponData = new WeaponData();

        public ConsumableData consumableData = new ConsumableData();

        public KeyData keyData = new KeyData();

        /// <summary>
        /// Registers one handler for each of the four item types. A second Add with the same key
        /// would throw, and this body runs once per object.
        /// </summary>
        public Item()
        {
            use.Add(ITEMTYPE.ARMOR, activateArmor);
            use.Add(ITEMTYPE.WEAPON, activateWeapon);
            use.Add(ITEMTYPE.CONSUMABLE, activateConsumable);
            use.Add(ITEMTYPE.KEY, activateKey);

            // These checks read type as it stands when this body runs. Constructors that chain
            // here assign type only after this body returns.
            if (type == ITEMTYPE.CONSUMABLE)
            {
                stacks = true;
            }

            if (type == ITEMTYPE.ARMOR)
            {
                CalculateArmorStats();
            }            

            if (type == ITEMTYPE.WEAPON)
            {
                CalculateWeaponStats();
            }
        }

        /// <summary>
        /// The copy has its own use actions and WeaponStats; craftingRequirements, spells and the
        /// data objects are shared references, so changing them on the copy also changes the
        /// source. The per-item percentage record is not copied (the copy starts unattached).
        /// </summary>
        public Item(Item copy) : this()
        {
            name = copy.name;
            description = copy.description;
            type = copy.type;
            // Builds a new dictionary and copies the entries into it. A later stat calculation on
            // the copy then rewrites only the copy's values, not the source's.
            WeaponStats = new Stats { statList = new Stats.StatDictionary() };
            foreach (var stat in copy.WeaponStats.statList) WeaponStats.statList.Add(stat.Key, stat.Value);
            rarity = copy.rarity;
            amount = copy.amount;
            weight = copy.weight;
            blessing = copy.blessing;
            level = copy.level;
            size = copy.size;
            Price = copy.Price;
            reqLvl = copy.reqLvl;
            durability = copy.durability;

            // The use actions (from this()) act on the copy, which starts unattached.
            stacks = copy.stacks;
            isAttached = false;
            percentageBasedStats = copy.percentageBasedStats;

            isUnknown = copy.isUnknown;

            effect = copy.effect;

            equipmentSlot = copy.equipmentSlot;

            job = copy.job;

            craftingRequirements = copy.craftingRequirements;

            craftingLevelRequirement = copy.craftingLevelRequirement;

            spells = copy.spells;

            isHolding = copy.isHolding;

            armorData = copy.armorData;

            weaponData = copy.weaponData;

            consumableData = copy.consumableData;

            keyData = copy.keyData;
        }

        /// <summary>
        /// Does not chain to this(), so the use dictionary stays empty and no handler can be looked
        /// up by type.
        /// </summary>
        public Item(string _name)
        {
            this.name = _name;
        }

        /// <summary>
        /// Has its use actions (from this()), but does not calculate armor or weapon stats;
        /// WeaponStats is taken by reference.
        /// </summary>
        public Item(string _name, string _description, ITEMTYPE _type, Stats _iStats, int _amount, int _weight,
            int _blessing, int _level, int _size, int tPrice) : this()
        {
            this.name = _name;
            this.description = _description;
            this.type = _type;
            WeaponStats = _iStats;
            this.amount = _amount;
            this.weight = _weight;
            this.blessing = _blessing;
            this.level = _level;
            this.size = _size;
            this.Price = tPrice;
        }

        public int Price { get { return price; } set { price = value; } }

        /// <summary>
        /// The flag is flipped first, and the new value decides the branch: true adds the stats,
        /// false takes them back.
        /// </summary>
        private void activateArmor()
        {
            isAttached = !isAttached;

            if (isAttached)
            {
                if (!percentageBasedStats)
                {
                    attach();
                }
                else
                {
                    attachPercentage();
                }
            }
            else
            {
                if (!percentageBasedStats)
                {
                    detach();
                }
                else
                {
                    detachPercentage();                    
                }
            }
        }

        /// <summary>
        /// Follows the same toggle as activateArmor.
        /// </summary>
        private void activateWeapon()
        {
            isAttached = !isAttached;

            if (isAttached)
            {
                if (!percentageBasedStats)
                {
                    attach();
                }
                else
                {
                    attachPercentage();

                }
            }
            else
            {
                if (!percentageBasedStats)
                {
                    detach();
                }
                else
                {
                    detachPercentage();
                    
                }
            }
        }

        /// <summary>
        /// The flag flips, but the stats are added on every call and never taken back, so each use
        /// stacks another increase.
        /// </summary>
        private void activateConsumable()
        {
            isAttached = !isAttached;

            if (!percentageBasedStats)
            {
                attach();
            }
            else
            {
                attachPercentage();
            }
        }

        /// <summary>
        /// Only the flag changes; a key touches no stats.
        /// </summary>
        private void activateKey()
        {
            isAttached = !isAttached;
        }

        /// <summary>
        /// Adds the item's flat amounts to the main player's stats. The loop casts indexes 0 to
        /// Count-1 of the player's list to STATS, so only stats whose enum value lies below that
        /// count, and which WeaponStats contains, are changed.
        /// </summary>
        private void attach()
        {
            playerStats effectedStats = GOD.mainPlayer.GetComponent<Player>().MyStats;

            for (int i = 0; i < effectedStats.statList.Count; i++)
            {
                if (WeaponStats.statList.ContainsKey((STATS)i))
                {
                    // Current pools stop at their maximum. Example: HP 90 of 100 with an item
                    // giving 20 ends at 100, a gain of only 10.
                    if (i == (int)STATS.CURRENT_HP)
                    {
                        if ((effectedStats.statList[(STATS)i] + WeaponStats.statList[(STATS)i]) > effectedStats.statList[STATS.MAX_HP])
                        {
                            effectedStats.statList[(STATS)i] = effectedStats.statList[STATS.MAX_HP];
                        }
                        else
                        {
                            effectedStats.statList[(STATS)i] += WeaponStats.statList[(STATS)i];
                        }
                    }
                    else if (i == (int)STATS.CURRENT_SP)
                    {
                        if ((effectedStats.statList[(STATS)i] + WeaponStats.statList[(STATS)i]) > effectedStats.statList[STATS.MAX_SP])
                        {
                            effectedStats.statList[(STATS)i] = effectedStats.statList[STATS.MAX_SP];
                        }
                        else
                        {
                            effectedStats.statList[(STATS)i] += WeaponStats.statList[(STATS)i];
                        }
                    }
                    else if (i == (int)STATS.CURRENT_STAMINA)
                    {
                        if ((effectedStats.statList[(STATS)i] + WeaponStats.statList[(STATS)i]) > effectedStats.statList[STATS.MAX_STAMINA])
                        {
                            effectedStats.statList[(STATS)i] = effectedStats.statList[STATS.MAX_STAMINA];
                        }
                        else
                        {
                            effectedStats.statList[(STATS)i] += WeaponStats.statList[(STATS)i];
                        }
                    }
                    else
                    {
                        // All other stats, including the maximums, are added with no cap.
                        effectedStats.statList[(STATS)i] += WeaponStats.statList[(STATS)i];
                    }
                }
            }
        }

        /// <summary>
        /// Adds a share of the player's own values, with WeaponStats read as a percent. Each amount
        /// actually added is stored for detachPercentage.
        /// </summary>
        private void attachPercentage()
        {
            playerStats effectedStats = GOD.mainPlayer.GetComponent<Player>().MyStats;

            for (int i = 0; i < effectedStats.statList.Count; i++)
            {
                if (WeaponStats.statList.ContainsKey((STATS)i))
                {
                    // The float result is truncated toward zero by the int cast. Example: 10 on a
                    // PHYSICAL_ATTACK of 45 gives 4.5, so 4 is added.
                    int value = (int)(((WeaponStats.statList[(STATS)i] / 100.0f) * effectedStats.statList[(STATS)i]));

                    if (i == (int)STATS.CURRENT_HP)
                    {
                        // For current pools the base is the maximum, not the current value.
                        // Example: 25 with MAX_HP 200 gives 50; at HP 180 that would reach 230, so
                        // value drops to 20 and HP becomes 200.
                        value = (int)(((WeaponStats.statList[(STATS)i] / 100.0f) * effectedStats.statList[STATS.MAX_HP]));

                        if ((effectedStats.statList[(STATS)i] + value) > effectedStats.statList[STATS.MAX_HP])
                        {
                            value = effectedStats.statList[STATS.MAX_HP] - effectedStats.statList[(STATS)i];
                            effectedStats.statList[(STATS)i] = effectedStats.statList[STATS.MAX_HP];
                        }
                        else
                        {
                            effectedStats.statList[(STATS)i] += value;
                        }
                    }
                    else if (i == (int)STATS.CURRENT_SP)
                    {
                        value = (int)(((WeaponStats.statList[(STATS)i] / 100.0f) * effectedStats.statList[STATS.MAX_SP]));
                        if ((effectedStats.statList[(STATS)i] + value) > effectedStats.statList[STATS.MAX_SP])
                        {
                            value = effectedStats.statList[STATS.MAX_SP] - effectedStats.statList[(STATS)i];
                            effectedStats.statList[(STATS)i] = effectedStats.statList[STATS.MAX_SP];
                        }
                        else
                        {
                            effectedStats.statList[(STATS)i] += value;
                        }
                    }
                    else if (i == (int)STATS.CURRENT_STAMINA)
                    {
                        value = (int)(((WeaponStats.statList[(STATS)i] / 100.0f) * effectedStats.statList[STATS.MAX_STAMINA]));

                        if ((effectedStats.statList[(STATS)i] + value) > effectedStats.statList[STATS.MAX_STAMINA])
                        {
                            value = effectedStats.statList[STATS.MAX_STAMINA] - effectedStats.statList[(STATS)i];
                            effectedStats.statList[(STATS)i] = effectedStats.statList[STATS.MAX_STAMINA];
                        }
                        else
                        {
                            effectedStats.statList[(STATS)i] += value;
                        }
                    }
                    else
                    {
                        effectedStats.statList[(STATS)i] += value;
                    }

                    // Records the amount actually added (the cap may cut it short), and
                    // detachPercentage takes back this recorded amount.
                    this.percentageIncreaseValue.statList[(STATS)i] = value;
                }
            }
        }

        /// <summary>
        /// Subtracts the full WeaponStats amount for each stat the item has. It sets no floor and
        /// no cap.
        /// </summary>
        private void detach()
        {
            playerStats effectedStats = GOD.mainPlayer.GetComponent<Player>().MyStats;

            for (int i = 0; i < effectedStats.statList.Count; i++)
            {
                if (WeaponStats.statList.ContainsKey((STATS)i))
                {
                    effectedStats.statList[(STATS)i] -= WeaponStats.statList[(STATS)i];
                }
            }
        }

        /// <summary>
        /// Subtracts the amounts stored by attachPercentage, not a fresh percentage. This keeps the
        /// change exact even after the player's stats have moved.
        /// </summary>
        private void detachPercentage()
        {
            playerStats effectedStats = GOD.mainPlayer.GetComponent<Player>().MyStats;

            for (int i = 0; i < effectedStats.statList.Count; i++)
            {
                if (WeaponStats.statList.ContainsKey((STATS)i))
                {
                    effectedStats.statList[(STATS)i] -= percentageIncreaseValue.statList[(STATS)i];
                }
            }
        }

        public bool Empty()
        {
            if (this.name == string.Empty)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets armor stats with value = (int)(job multiplier × level × blessing) + rarity bonus.
        /// The stats that receive value depend on the armor type and the equipment slot.
        /// </summary>
        public void CalculateArmorStats()
        {
            float multiplier = 0.0f;

            // A job value outside these cases leaves the multiplier at 0.
            switch (job)
            {
                case JOB.KNIGHT:
                    multiplier = 0.08f;
                    break;
                case JOB.WAVEMASTER:
                    multiplier = 0.26f;
                    break;
                case JOB.LANCER:
                    multiplier = 0.20f;
                    break;
                case JOB.BLADEMASTER:
                    multiplier = 0.14f;
                    break;
                case JOB.BERSERKER:
                    multiplier = 0.08f;
                    break;
                case JOB.RUNECASTER:
                    multiplier = 0.08f;
                    break;
                case JOB.THIEF:
                    multiplier = 0.05f;
                    break;
                case JOB.NONE:
                    multiplier = 0.0f;
                    break;
            }

            int rarityBonus = 0;

            // A rarity outside these cases leaves the bonus at 0.
            switch (rarity)
            {
                case RARITY.COMMON:
                    rarityBonus = 1;
                    break;
                case RARITY.UNCOMMON:
                    rarityBonus = 5;
                    break;
                case RARITY.RARE:
                    rarityBonus = 15;
                    break;
                case RARITY.ULTRA_RARE:
                    rarityBonus = 25;
                    break;
                case RARITY.ORIGINAL:
                    rarityBonus = 35;
                    break;
            }

            // level × blessing is an int product that is scaled and then truncated. Example: THIEF
            // 0.05, level 10 and blessing 10 give 5, and UNCOMMON adds 5, so value is 10.
            int value = (int)(multiplier * (level * blessing)) + rarityBonus;

            // Entries are assigned, not added, and keys set by an earlier call for another slot
            // stay. An armor type other than these three writes nothing.
            if (armorData.armorT == ARMOR_TYPES.LIGHT)
            {
                switch (equipmentSlot)
                {
                    case ATTACH_SLOT.HEAD:
                        WeaponStats.statList[STATS.MAGIC_DEFENSE] = value;
                        break;
                    case ATTACH_SLOT.BODY:
                        WeaponStats.statList[STATS.MAX_SP] = value;
                        break;
                    case ATTACH_SLOT.LEFT_HAND:
                    case ATTACH_SLOT.RIGHT_HAND:
                        WeaponStats.statList[STATS.PHYSICAL_ACCURACY] = value;
                        WeaponStats.statList[STATS.MAGIC_ACCURACY] = value;
                        break;
                    case ATTACH_SLOT.LEGS:
                        WeaponStats.statList[STATS.DEXTERITY] = value;
                        break;
                    case ATTACH_SLOT.ACCESSORY1:
                    case ATTACH_SLOT.ACCESSORY2:
                        WeaponStats.statList[STATS.MAX_HP] = value;
                        WeaponStats.statList[STATS.MAX_SP] = value;
                        break;
                    case ATTACH_SLOT.LEFT_FOOT:
                    case ATTACH_SLOT.RIGHT_FOOT:
                        WeaponStats.statList[STATS.DEXTERITY] = value;
                        break;
                }
            }
            else if (armorData.armorT == ARMOR_TYPES.MEDIUM)
            {
                switch (equipmentSlot)
                {
                    case ATTACH_SLOT.HEAD:
                        WeaponStats.statList[STATS.PHYSICAL_ACCURACY] = value;
                        break;
                    case ATTACH_SLOT.BODY:
                        WeaponStats.statList[STATS.PHYSICAL_DEFENSE] = value;
                        break;
                    case ATTACH_SLOT.LEFT_HAND:
                    case ATTACH_SLOT.RIGHT_HAND:
                        WeaponStats.statList[STATS.PHYSICAL_ACCURACY] = value;
                        WeaponStats.statList[STATS.MAGIC_ACCURACY] = value;
                        break;
                    case ATTACH_SLOT.LEGS:
                        WeaponStats.statList[STATS.DEXTERITY] = value;
                        break;
                    case ATTACH_SLOT.ACCESSORY1:
                    case ATTACH_SLOT.ACCESSORY2:
                        WeaponStats.statList[STATS.MAX_HP] = value;
                        WeaponStats.statList[STATS.PHYSICAL_DEFENSE] = value;
                        break;
                    case ATTACH_SLOT.LEFT_FOOT:
                    case ATTACH_SLOT.RIGHT_FOOT:
                        WeaponStats.statList[STATS.DEXTERITY] = value;
                        break;
                }
            }
            else if (armorData.armorT == ARMOR_TYPES.HEAVY)
            {
                switch (equipmentSlot)
                {
                    case ATTACH_SLOT.HEAD:
                        WeaponStats.statList[STATS.PHYSICAL_DEFENSE] = value;
                        break;
                    case ATTACH_SLOT.BODY:
                        WeaponStats.statList[STATS.MAX_HP] = value;
                        break;
                    case ATTACH_SLOT.LEFT_HAND:
                    case ATTACH_SLOT.RIGHT_HAND:
                        WeaponStats.statList[STATS.PHYSICAL_ACCURACY] = value;
                        break;
                    case ATTACH_SLOT.LEGS:
                        WeaponStats.statList[STATS.PHYSICAL_DEFENSE] = value;
                        break;
                    case ATTACH_SLOT.ACCESSORY1:
                    case ATTACH_SLOT.ACCESSORY2:
                        WeaponStats.statList[STATS.DEXTERITY] = value;
                        WeaponStats.statList[STATS.MAX_SP] = value;
                        break;
                    case ATTACH_SLOT.LEFT_FOOT:
                    case ATTACH_SLOT.RIGHT_FOOT:
                        WeaponStats.statList[STATS.DEXTERITY] = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Writes only PHYSICAL_ATTACK, using the same formula as armor with larger multipliers.
        /// Example: BERSERKER 1.0, level 10, blessing 5 and RARE 15 give 65.
        /// </summary>
        public void CalculateWeaponStats()
        {
            float multiplier = 0.0f;

            switch (job)
            {
                case JOB.KNIGHT:
                    multiplier = 0.95f;
                    break;
                case JOB.WAVEMASTER:
                    multiplier = 0.6f;
                    break;
                case JOB.LANCER:
                    multiplier = 0.9f;
                    break;
                case JOB.BLADEMASTER:
                    multiplier = 0.85f;
                    break;
                case JOB.BERSERKER:
                    multiplier = 1.0f;
                    break;
                case JOB.RUNECASTER:
                    multiplier = 0.5f;
                    break;
                case JOB.THIEF:
                    multiplier = 0.65f;
                    break;
                case JOB.NONE:
                    multiplier = 0.0f;
                    break;
            }

            int rarityBonus = 0;

            switch (rarity)
            {
                case RARITY.COMMON:
                    rarityBonus = 1;
                    break;
                case RARITY.UNCOMMON:
                    rarityBonus = 5;
                    break;
                case RARITY.RARE:
                    rarityBonus = 15;
                    break;
                case RARITY.ULTRA_RARE:
                    rarityBonus = 25;
                    break;
                case RARITY.ORIGINAL:
                    rarityBonus = 35;
                    break;
            }

            WeaponStats.statList[STATS.PHYSICAL_ATTACK] = (int)(multiplier * (level * blessing)) + rarityBonus;
        }
    }

    /// <summary>
    /// CalculateArmorStats reads armorT to choose the stat table.
    /// </summary>
    [Serializable]
    [AdvancedInspector(true)]
    public class ArmorData
    {
        public ELEMENTS element;
        public ARMOR_TYPES armorT;
    }

    [Serializable]
    [AdvancedInspector(true)]
    public class ConsumableData
    {
        public bool temporary;
        public int temporaryDuration = 0;
    }

    [Serializable]
    [AdvancedInspector(true)]
    public class WeaponData
    {
        public ELEMENTS element;
        public FIGHTING_STYLE style;
        public WEAPON_TYPES wType;
        public int push = 0;
        public int modelID = 0;
        public int wTextureID = 0;
        public int sTextureID = 0;

        public bool invertedModels = false;
        public int atkSpeed = 1;
        public int shieldID = -1;
    }

    /// <summary>
    /// One crafting ingredient, given by its item name and the count needed.
    /// </summary>
    [Serializable]
    public class CraftingData
    {
        public string name = string.Empty;
        public int amount;
    }

    /// <summary>
    /// selectedItem indexes products when buying and the player's inventory when selling.
    /// </summary>
    public class Store
    {
        public string name = string.Empty;
        public Storage.Inventory products = new Storage.Inventory();

        public string[] WELCOME = { "Welcome to my shop!", "Glad to see you back, how can I help you?" };
        public string[] EXIT = { "Come again!", "Seeya!" };
        public string[] INSUFFICIENT_FUNDS = { "You Don't Have Enough Gold!" };
        public string[] SUCCESSFUL_PURCHASE = { "Thank You For Your Business!" };
        public double discount;
        public string lastMessage = string.Empty;

        public int selectedItem;

        public Store() { }

        /// <summary>
        /// Does nothing when gold is short. A copy of the store entry goes into the player's
        /// inventory.
        /// </summary>
        public void buy()
        {
            // Uses a strict less-than test, so gold equal to the price is enough to buy.
            if (GOD.mainPlayer.GetComponent<Player>().MyInventory.Gold 
                < products.Items[selectedItem].Price)
                return;

            // Gold is taken before the item is added. The product list keeps its entry, so the
            // same item can be bought again.
            GOD.mainPlayer.GetComponent<Player>().MyInventory.Gold -= products.Items[selectedItem].Price;
            GOD.mainPlayer.GetComponent<Player>().MyInventory.Add(products.Items[selectedItem]);
        }

        public void sell()
        {
            // selectedItem is the player's bag slot: one of that item is taken and its price paid.
            GOD.mainPlayer.GetComponent<Player>().MyInventory.Gold += GOD.mainPlayer.GetComponent<Player>().MyInventory.Items[selectedItem].Price;
            GOD.mainPlayer.GetComponent<Player>().MyInventory.Remove(selectedItem, 1);
        }
    }
}

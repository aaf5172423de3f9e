namespace RPGBox.Beings
{
    /// <summary>
    /// The stats a Stats block holds, numbered 0..20 in the order Stats() adds them: code walks
    /// statList as (STATS)0..Count-1, and the names are the SmartFox keys of "SPlayer".
    /// CURRENT_HP/SP/STAMINA are other names for HP/SP/STAMINA (Item.attach reads them); each is
    /// declared right after its stat, so that ToString gives the stat's own name.
    /// </summary>
    public enum STATS
    {
        MAX_HP,
        HP,
        CURRENT_HP = HP,
        MAX_SP,
        SP,
        CURRENT_SP = SP,
        MAX_STAMINA,
        STAMINA,
        CURRENT_STAMINA = STAMINA,
        DEXTERITY,
        PHYSICAL_ATTACK,
        PHYSICAL_DEFENSE,
        PHYSICAL_ACCURACY,
        PHYSICAL_EVASION,
        MAGIC_ATTACK,
        MAGIC_DEFENSE,
        MAGIC_ACCURACY,
        MAGIC_EVASION,
        FIRE_AFFINITY,
        WATER_AFFINITY,
        THUNDER_AFFINITY,
        WOOD_AFFINITY,
        DARKNESS_AFFINITY,
        EARTH_AFFINITY
    }

    /// <summary>
    /// Status effects in the order StatusEffectResponses keys them. 0 is "no effect" (die.cs
    /// sends it, an unset field holds it), so NORMAL is another name for NOTHING and every value
    /// has a response.
    /// </summary>
    public enum STATUS_EFFECTS
    {
        NOTHING = 0,
        NORMAL = NOTHING,
        BERSERK,
        BLIND,
        BURN,
        CHARM,
        CONFUSED,
        CURSE,
        DECOVER,
        FEAR,
        FROZEN,
        IMMORTAL,
        INSTANT_DEATH,
        OBLITERATION,
        PARALYSIS,
        PETRIFIED,
        POISON,
        SILENCE,
        SLEEP,
        SLOW,
        STOP,
        TRANSFORM,
        ZOMBIFIED
    }

    /// <summary>
    /// Player classes. Stored on the server as an int, and ChangeClass sets (JOB)(popup index + 1),
    /// so NONE is 0 and the classes follow the class popup's order.
    /// </summary>
    public enum JOB
    {
        NONE = 0,
        KNIGHT,
        WAVEMASTER,
        LANCER,
        BLADEMASTER,
        BERSERKER,
        RUNECASTER,
        THIEF
    }

    /// <summary>
    /// GenderModels index and saved value: 0 is male.
    /// </summary>
    public enum GENDER
    {
        MALE = 0,
        FEMALE = 1
    }

    public enum RACE
    {
        HUMAN
    }

    /// <summary>
    /// Monster tiers. (int)rank + 1 multiplies experience, so GRUNT is 0; the fourth tier is the
    /// one EnemyController's final else-branches give the largest numbers. The name is sent as the
    /// "rank" of "sendMonsterSpawn".
    /// </summary>
    public enum MONSTER_RANK
    {
        GRUNT = 0,
        ELITE,
        BOSS,
        WORLD_BOSS
    }

    /// <summary>
    /// Marks a stat block that grows with level (playerStats); nothing is called through it.
    /// </summary>
    public interface iCanLevel
    {
    }
}

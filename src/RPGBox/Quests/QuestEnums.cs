namespace RPGBox.Quests
{
    /// <summary>
    /// Kind of a quest step; each QuestRequirement subclass sets its own.
    /// </summary>
    public enum REQUIREMENT_TYPE
    {
        ACTIVATION,
        FIND,
        GOTO,
        KILL,
        TALK,
        WEAR
    }

    /// <summary>
    /// Kind of a quest reward. QuestRewardExp leaves its field unset, so EXP is 0.
    /// </summary>
    public enum REWARD_TYPE
    {
        EXP = 0,
        GOLD,
        ITEM,
        PERK
    }

    /// <summary>
    /// The god of a field (warpingGod); no deity is named anywhere yet.
    /// </summary>
    public enum DEITIES
    {
    }
}

namespace RPGBox
{
    /// <summary>
    /// Kind of a skill (skill.type).
    /// </summary>
    public enum SKILL_TYPES
    {
        PROJECTILE
    }
}

/*
 * Six guild kinds; PvP is zero and so is the default value.
 */
using UnityEngine;

public enum GuildTypes
{
    PvP,
    PvE,
    Guidance,
    Trading,
    SystemSupport,
    Mixed
}

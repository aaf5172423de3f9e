/*
 * Internal enum of four join modes; CreateGame is the default value.
 */
using UnityEngine;

internal enum JoinType
{
    CreateGame,
    JoinGame,
    JoinRandomGame,
    JoinOrCreateOnDemand
}

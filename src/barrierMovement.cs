using UnityEngine;

/// <summary>
/// On a "barrier" object: how far loopMe shifts a player who walks into it.
/// </summary>
public class barrierMovement : MonoBehaviour
{
    public float addX;
    public float addZ;
}

using UnityEngine;

/// <summary>
/// Physics queries for RaycastTest.
/// </summary>
public static class DAPPhysics
{
    /// <summary>
    /// An unbounded ray from origin along direction; true with the nearest hit in hit.
    /// </summary>
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
    {
        return Physics.Raycast(origin, direction, out hit, Mathf.Infinity);
    }
}

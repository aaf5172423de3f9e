// Stand-in for the MeleeWeaponTrail asset: the trail object and mesh the caller builds, and the Emit switch.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
    public bool Emit;
    public GameObject _trailObject;
    public Mesh _trailMesh;
}

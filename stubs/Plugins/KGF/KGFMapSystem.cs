// Stand-in for KGF's KGFMapSystem: the minimap component the scene's "minimap" object carries (src only looks it up).
using UnityEngine;

public class KGFMapSystem : MonoBehaviour
{
}

// Stand-in for UnityEngine.VR (VRSettings): no headset is present. The project only
// names the namespace (an alias in OVREye.cs).
namespace UnityEngine.VR
{
    public static class VRSettings { }
}

// Stand-in for small UnityEngine leftovers: SystemInfo (a capable machine), Gizmos (editor drawing:
// no-ops that keep the colour), Security (socket policy: nothing to fetch off the web player).
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static bool supportsImageEffects => true;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public sealed class Security
    {
        public static bool PrefetchSocketPolicy(string ip, int atPort, int timeout) => true;
    }
}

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
        /// <summary>Only the web player fetches a socket policy; elsewhere this succeeds at once.</summary>
        public static bool PrefetchSocketPolicy(string ip, int atPort) => true;
        public static bool PrefetchSocketPolicy(string ip, int atPort, int timeout) => true;
    }
}

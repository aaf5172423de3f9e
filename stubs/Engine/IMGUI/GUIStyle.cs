// Stand-in for UnityEngine.GUIStyle, RectOffset and GUISkin: plain data holders (nothing is drawn).
namespace UnityEngine
{
    /// <summary>
    /// Plain style data that nothing draws; unlike Unity's RectOffset, this one has only left and
    /// right sides.
    /// </summary>
    [System.Serializable]
    public class RectOffset
    {
        public int left, right;
    }

    [System.Serializable]
    public class GUIStyle
    {
        public RectOffset border = new RectOffset();
        public int fontSize;

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            border = new RectOffset { left = other.border.left, right = other.border.right };
            fontSize = other.fontSize;
        }
    }

    public class GUISkin : Object
    {
    }
}

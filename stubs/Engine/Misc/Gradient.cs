// Stand-in for UnityEngine.Gradient: the project never sets keys, so Evaluate gives the default
// gradient's colour, white and opaque, at every time.
namespace UnityEngine
{
    [System.Serializable]
    public class Gradient
    {
        public Color Evaluate(float time) => Color.white;
    }
}

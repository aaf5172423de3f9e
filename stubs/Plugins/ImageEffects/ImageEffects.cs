// Stand-in for Unity Standard Assets image effects: camera components that keep the settings src sets (no rendering).
using UnityEngine;

public class DepthOfFieldScatter : MonoBehaviour
{
    public Transform focalTransform;
    public float focalSize = 0.05f;
    public float maxBlurSize = 2f;
}

public class DepthOfField34 : MonoBehaviour { }
public class GlowEffect : MonoBehaviour { }
public class GrayscaleEffect : MonoBehaviour { }
public class ContrastEnhance : MonoBehaviour { }
public class Bloom : MonoBehaviour { }
public class Vignetting : MonoBehaviour { }
public class RangedAmbientObscurance : MonoBehaviour { }
public class SSAOEffect : MonoBehaviour { }
public class AntialiasingAsPostEffect : MonoBehaviour { }
public class ColorCorrectionCurves : MonoBehaviour { }
public class Tonemapping : MonoBehaviour { }

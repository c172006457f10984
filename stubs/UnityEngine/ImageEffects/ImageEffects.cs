// Plain stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects):
// camera effects as plain MonoBehaviours that hold the settings set on them; nothing is rendered.
// WaterBase (the Standard Assets water's base) is here too, where the one script that uses it
// finds it.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public enum AAMode { FXAA2 = 0, FXAA3Console = 1, FXAA1PresetA = 2, FXAA1PresetB = 3, NFAA = 4, SSAA = 5, DLAA = 6 }

    public class AntialiasingAsPostEffect : MonoBehaviour
    {
        public AAMode mode = AAMode.FXAA3Console;
    }

    public class Bloom : MonoBehaviour
    {
        public float bloomIntensity = 0.5f;
        public float bloomThreshold = 0.5f;
    }

    public class Blur : MonoBehaviour
    {
        public float blurSpread = 0.6f;
    }

    public class Vortex : MonoBehaviour
    {
        public Vector2 radius = new Vector2(0.4f, 0.4f);
        public float angle = 50f;
        public Vector2 center = new Vector2(0.5f, 0.5f);
    }

    public class TiltShift : MonoBehaviour
    {
        public float focalPoint = 3f;
    }

    public class VignetteAndChromaticAberration : MonoBehaviour
    {
        public float intensity = 0.036f;
    }

    public class DepthOfField : MonoBehaviour { }

    public class GlobalFog : MonoBehaviour { }

    public class WaterBase : MonoBehaviour { }
}

// Plain stand-in for the Unity engine: UnityEngine.Rendering, the enums and the light-probe
// coefficients the scripts set on renderers, materials and lightmap settings. The enum values are
// Unity's, since the scripts hand them to shaders as numbers.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }

    public enum BlendMode { SrcAlpha = 5, OneMinusSrcAlpha = 10 }

    // Second-order spherical harmonics: 9 coefficients for each of the 3 colour channels. A value
    // type as in Unity: a copy does not see later changes to the original.
    public struct SphericalHarmonicsL2
    {
        float[] m_Coefficients;

        public float this[int rgb, int coefficient]
        {
            get
            {
                if (rgb < 0 || rgb > 2 || coefficient < 0 || coefficient > 8) throw new System.IndexOutOfRangeException("Invalid index!");
                return m_Coefficients == null ? 0f : m_Coefficients[rgb * 9 + coefficient];
            }
            set
            {
                if (rgb < 0 || rgb > 2 || coefficient < 0 || coefficient > 8) throw new System.IndexOutOfRangeException("Invalid index!");
                // Copied on write, so that copies of this value keep their own coefficients.
                var coefficients = m_Coefficients == null ? new float[27] : (float[])m_Coefficients.Clone();
                coefficients[rgb * 9 + coefficient] = value;
                m_Coefficients = coefficients;
            }
        }
    }
}

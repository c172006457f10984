/*
 * Inspector-edited description of a material's look: colors, textures, float values and 2D
 * vectors, where each color, float or vector setting can also carry iTween easing, looping and
 * duration data for animating it. Two layouts are held side by side: fixed slots for a standard
 * shader's main and secondary maps, and a free list of named shader properties used when
 * m_defaultShader is false together with the shader taken from m_useShaderFromMaterial. Every
 * field is private and serialized and is read through a getter, so values come only from
 * serialized data. UsesFadeMode is the only computed member; it checks for alpha use within
 * whichever layout m_defaultShader selects.
 */
using UnityEngine;

public class MaterialEffect : BaseAsset
{
    [System.Serializable]
    public class AnimationSettings
    {
        [SerializeField]
        private bool m_doAnimate;
        [SerializeField]
        private iTween.EaseType m_easeType = iTween.EaseType.linear;
        [SerializeField]
        private iTween.LoopType m_loopType;
        [SerializeField]
        private float m_time = 1f;

        public bool DoAnimate { get { return m_doAnimate; } }
        public iTween.EaseType EaseType { get { return m_easeType; } }
        public iTween.LoopType LoopType { get { return m_loopType; } }
        public float Time { get { return m_time; } }
    }

    [System.Serializable]
    public class ColorSettings : AnimationSettings
    {
        [SerializeField]
        private Color m_fromColor;
        [SerializeField]
        private Color m_toColor;
        [SerializeField]
        private bool m_useRed;
        [SerializeField]
        private bool m_useGreen;
        [SerializeField]
        private bool m_useBlue;
        [SerializeField]
        private bool m_useAlpha;

        public Color FromColor { get { return m_fromColor; } }
        public Color ToColor { get { return m_toColor; } }
        public bool UseRed { get { return m_useRed; } }
        public bool UseGreen { get { return m_useGreen; } }
        public bool UseBlue { get { return m_useBlue; } }
        public bool UseAlpha { get { return m_useAlpha; } }
    }

    [System.Serializable]
    public class FloatSettings : AnimationSettings
    {
        [SerializeField]
        private float m_fromValue;
        [SerializeField]
        private float m_toValue;

        public float FromValue { get { return m_fromValue; } }
        public float ToValue { get { return m_toValue; } }
    }

    [System.Serializable]
    public class VectorSettings : AnimationSettings
    {
        [SerializeField]
        private Vector2 m_from;
        [SerializeField]
        private Vector2 m_to;

        public Vector2 From { get { return m_from; } }
        public Vector2 To { get { return m_to; } }
    }

    [System.Serializable]
    public class ShaderValueSettings
    {
        public enum Type
        {
            Texture,
            Color,
            Value,
            Vector,
        }

        [SerializeField]
        private string m_shaderValueName;
        [SerializeField]
        private Type m_type;
        [SerializeField]
        private Texture2D m_texture;
        [SerializeField]
        private ColorSettings m_color;
        [SerializeField]
        private FloatSettings m_value;
        [SerializeField]
        private VectorSettings m_vector;

        public string ShaderValueName { get { return m_shaderValueName; } }
        public Type ValueType { get { return m_type; } }
        public Texture2D Texture { get { return m_texture; } }
        public ColorSettings Color { get { return m_color; } }
        public FloatSettings Value { get { return m_value; } }
        public VectorSettings Vector { get { return m_vector; } }
    }

    /// <summary>
    /// Slots for the standard shader's main texture layer and its scalar parameters.
    /// </summary>
    [Header("Main Settings")]
    [SerializeField]
    private ColorSettings m_mainColor;
    [SerializeField]
    private ColorSettings m_emissionColor;
    [SerializeField]
    private ColorSettings m_specularColor;
    [SerializeField]
    private Texture2D m_albedo;
    [SerializeField]
    private Texture2D m_specular;
    [SerializeField]
    private Texture2D m_metallic;
    [SerializeField]
    private Texture2D m_normalMap;
    [SerializeField]
    private Texture2D m_heightMap;
    [SerializeField]
    private Texture2D m_occlusion;
    [SerializeField]
    private Texture2D m_emission;
    [SerializeField]
    private Texture2D m_detailMask;
    [SerializeField]
    private VectorSettings m_tiling;
    [SerializeField]
    private VectorSettings m_offset;
    [SerializeField]
    private FloatSettings m_alphaCutoff;
    [SerializeField]
    private FloatSettings m_bumpScale;
    [SerializeField]
    private FloatSettings m_parallax;
    [SerializeField]
    private FloatSettings m_occlusionStrength;
    [SerializeField]
    private FloatSettings m_emissionScale;
    [SerializeField]
    private FloatSettings m_smoothness;
    /// <summary>
    /// Second texture layer with its own tiling, offset and bump scale.
    /// </summary>
    [Header("Secondary Settings")]
    [SerializeField]
    private Texture2D m_secondaryAlbedo;
    [SerializeField]
    private Texture2D m_secondaryNormalMap;
    [SerializeField]
    private VectorSettings m_secondaryTiling;
    [SerializeField]
    private VectorSettings m_secondaryOffset;
    [SerializeField]
    private FloatSettings m_secondaryBumpScale;
    /// <summary>
    /// True by default; picks the fixed slots above, while false switches to the shader from
    /// m_useShaderFromMaterial and the entries in m_shaderValueSettingsList.
    /// </summary>
    [SerializeField]
    private bool m_defaultShader = true;
    [SerializeField]
    private Material m_useShaderFromMaterial;
    /// <summary>
    /// Entries for the custom-shader layout; UsesFadeMode reads them only when m_defaultShader is
    /// false.
    /// </summary>
    [SerializeField]
    private ShaderValueSettings[] m_shaderValueSettingsList;

    public ColorSettings MainColor { get { return m_mainColor; } }
    public ColorSettings EmissionColor { get { return m_emissionColor; } }
    public ColorSettings SpecularColor { get { return m_specularColor; } }
    public Texture2D Albedo { get { return m_albedo; } }
    public Texture2D Specular { get { return m_specular; } }
    public Texture2D Metallic { get { return m_metallic; } }
    public Texture2D NormalMap { get { return m_normalMap; } }
    public Texture2D HeightMap { get { return m_heightMap; } }
    public Texture2D Occlusion { get { return m_occlusion; } }
    public Texture2D Emission { get { return m_emission; } }
    public Texture2D DetailMask { get { return m_detailMask; } }
    public VectorSettings Tiling { get { return m_tiling; } }
    public VectorSettings Offset { get { return m_offset; } }
    public FloatSettings AlphaCutoff { get { return m_alphaCutoff; } }
    public FloatSettings BumpScale { get { return m_bumpScale; } }
    public FloatSettings Parallax { get { return m_parallax; } }
    public FloatSettings OcclusionStrength { get { return m_occlusionStrength; } }
    public FloatSettings EmissionScale { get { return m_emissionScale; } }
    public FloatSettings Smoothness { get { return m_smoothness; } }
    public Texture2D SecondaryAlbedo { get { return m_secondaryAlbedo; } }
    public Texture2D SecondaryNormalMap { get { return m_secondaryNormalMap; } }
    public VectorSettings SecondaryTiling { get { return m_secondaryTiling; } }
    public VectorSettings SecondaryOffset { get { return m_secondaryOffset; } }
    public FloatSettings SecondaryBumpScale { get { return m_secondaryBumpScale; } }
    public bool DefaultShader { get { return m_defaultShader; } }
    public Material UseShaderFromMaterial { get { return m_useShaderFromMaterial; } }
    public ShaderValueSettings[] ShaderSettings { get { return m_shaderValueSettingsList; } }
    /// <summary>
    /// True when some color setting in the active layout touches alpha, e.g. a default-shader asset
    /// whose emission color has UseAlpha set returns true even if the main color does not.
    /// </summary>
    public bool UsesFadeMode
    {
        get
        {
            if (m_defaultShader)
            {
                // In the default layout only the main, specular and emission colors count;
                // textures and float values never make this true.
                return m_mainColor.UseAlpha ||
                    m_specularColor.UseAlpha ||
                    m_emissionColor.UseAlpha;
            }
            else
            {
                // Returns on the first Color-typed entry whose alpha flag is set; entries of other
                // types are skipped even if their unused Color field has UseAlpha set.
                for (int i = 0; i < m_shaderValueSettingsList.Length; ++i)
                {
                    if (m_shaderValueSettingsList[i].ValueType == ShaderValueSettings.Type.Color &&
                        m_shaderValueSettingsList[i].Color.UseAlpha)
                    {
                        return true;
                    }
                }
                // An empty list, or one with no alpha-using color entry, gives false.
                return false;
            }
        }
    }
}

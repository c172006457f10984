/*
 * Applies animated material effects to a set of renderers by swapping each renderer's materials
 * for per-effect copies and driving shader properties on those copies. AddMesh registers
 * renderers, and SetMaterialEffect looks up an effect, restores the originals and builds fresh
 * copies through MaterialEffectMesh.Init. For default-shader effects it then sets each color,
 * texture, float, tiling and offset, either at once or through an iTween value tween from 0 to 1.
 * Each tween calls back a private Update method by message name, which re-reads m_materialEffect
 * and lerps between the setting's From and To values. StopEffect ends every tween named
 * "effectTween", destroys the copies and puts the original materials back.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class MaterialEffectManager : MonoBehaviour
{
    /// <summary>
    /// Each value needs a row in the table built by InitShaderValueNames, and each animated value
    /// needs a private method named "Update" plus the value's name, because tweens find their
    /// callback by that string.
    /// </summary>
    public enum ShaderValueNames
    {
        MainColor,
        EmissionColor,
        SpecularColor,
        Albedo,
        Specular,
        Metallic,
        NormalMap,
        HeightMap,
        Occlusion,
        Emission,
        DetailMask,
        Tiling,
        Offset,
        AlphaCutoff,
        BumpScale,
        Parallax,
        OcclusionStrength,
        EmissionScale,
        Smoothness,
        SecondaryAlbedo,
        SecondaryNormalMap,
        SecondaryTiling,
        SecondaryOffset,
        SecondaryBumpScale,
    }

    /// <summary>
    /// One row of the enum-to-property-name table, fixed once it is built.
    /// </summary>
    private class ShaderValueNameStringPair
    {
        private ShaderValueNames m_nameValue;
        private string m_nameString;

        public ShaderValueNameStringPair( ShaderValueNames nameValue, string nameString )
        {
            m_nameValue = nameValue;
            m_nameString = nameString;
        }

        public ShaderValueNames NameValue
        {
            get
            {
                return m_nameValue;
            }
        }
        public string NameString
        {
            get
            {
                return m_nameString;
            }
        }
    }

    /// <summary>
    /// Renderers under this manager's control; created lazily by Awake or AddMesh, whichever runs
    /// first.
    /// </summary>
    private List<MaterialEffectMesh> meshes = null;

    /// <summary>
    /// The active effect, or null when there is none. Tween callbacks read their settings from
    /// here, so it must stay set while any "effectTween" runs; StopEffect stops the tweens before
    /// clearing it.
    /// </summary>
    private MaterialEffect m_materialEffect = null;

    /// <summary>
    /// Shared by all instances; filled once by the static constructor and only read afterwards.
    /// </summary>
    private static List<ShaderValueNameStringPair> m_shaderValueNames;

    /// <summary>
    /// Set by Dissolving and never cleared in this class; once set, SetMaterialEffect(int) and
    /// StopMaterialEffect ignore their calls.
    /// </summary>
    private bool m_isDissolving = false;

    /// <summary>
    /// Returns 0 when no effect is active.
    /// </summary>
    public int CurrentEffectID
    {
        get
        {
            if( m_materialEffect != null )
            {
                return m_materialEffect.ID;
            }
            return 0;
        }
    }

    static MaterialEffectManager()
    {
        InitShaderValueNames();
    }

    void Awake()
    {
        if( meshes == null )
        {
            meshes = new List<MaterialEffectMesh>();
        }
    }

    /// <summary>
    /// AddMesh can run before Awake, for example while the object is inactive, so it creates the
    /// list as well. A renderer added while an effect is active gets effect copies only at the next
    /// SetMaterialEffect.
    /// </summary>
    public void AddMesh( Renderer mesh )
    {
        if( meshes == null )
        {
            meshes = new List<MaterialEffectMesh>();
        }

        meshes.Add( new MaterialEffectMesh( mesh ) );
    }

    /// <summary>
    /// An ID that FoMGUID.IsEmpty reports as empty clears the current effect instead of loading
    /// one; otherwise the asset comes from DatabaseLoader.MaterialEffects.
    /// </summary>
    public void SetMaterialEffect( int materialID )
    {
        if( !m_isDissolving )
        {
            if( !FoMGUID.IsEmpty( materialID ) )
            {
                SetMaterialEffect( DatabaseLoader.MaterialEffects.GetAsset( materialID ) );
            }
            else
            {
                StopEffect();
            }
        }
    }

    /// <summary>
    /// Stops only when the given ID matches the active effect, so a stop request for an effect that
    /// has since been replaced leaves the newer one running.
    /// </summary>
    public void StopMaterialEffect( int materialID )
    {
        if( !m_isDissolving && IsEffect( materialID ) )
        {
            StopEffect();
        }
    }

    /// <summary>
    /// One-way switch: after this call, ID-based set and stop requests are ignored, and whatever
    /// effect is active stays in place.
    /// </summary>
    public void Dissolving()
    {
        m_isDissolving = true;
    }

    /// <summary>
    /// Does nothing when no effect is active. Otherwise the order matters: tweens stop first, so no
    /// Update callback runs against destroyed copies or a null m_materialEffect, and then each mesh
    /// destroys its copies and gets its original materials back.
    /// </summary>
    private void StopEffect()
    {
        if ( m_materialEffect )
        {
            // Every tween started by StartTween shares this name, so one call ends all property
            // animations at once.
            iTween.StopByName( this.gameObject, "effectTween" );
            for( int i = 0; i < meshes.Count; ++i )
            {
                meshes[i].SetNormal();
            }
            m_materialEffect = null;
        }
    }

    /// <summary>
    /// False whenever no effect is active; otherwise FoMGUID.IsID decides the match.
    /// </summary>
    public bool IsEffect( int id )
    {
        return m_materialEffect && FoMGUID.IsID( id, m_materialEffect.ID );
    }

    /// <summary>
    /// Stops any active effect first, so its tweens end and the original materials are back in
    /// place before the new effect copies are made.
    /// </summary>
    private void SetMaterialEffect( MaterialEffect effect )
    {
        StopEffect();
        // Assigned before any tween starts, because the Update callbacks read it on every tween
        // step.
        m_materialEffect = effect;
        // Every mesh gets fresh copies before any property is set, since the Set methods write
        // only into those copies.
        for( int i = 0; i < meshes.Count; ++i )
        {
            meshes[i].Init( effect.UseShaderFromMaterial, effect.UsesFadeMode );
        }

        // Effects that do not use the default shader go through their ShaderSettings array instead
        // of this fixed property list.
        if( effect.DefaultShader )
        {
            StartColor( effect.MainColor, ShaderValueNames.MainColor );
            StartColor( effect.EmissionColor, ShaderValueNames.EmissionColor );
            StartColor( effect.SpecularColor, ShaderValueNames.SpecularColor );

            // Textures are set at once and never tweened; a null texture leaves the copied
            // material's texture as it was.
            SetTexture( effect.Albedo, ShaderValueNames.Albedo );
            SetTexture( effect.Specular, ShaderValueNames.Specular );
            SetTexture( effect.Metallic, ShaderValueNames.Metallic );
            SetTexture( effect.NormalMap, ShaderValueNames.NormalMap );
            SetTexture( effect.HeightMap, ShaderValueNames.HeightMap );
            SetTexture( effect.Occlusion, ShaderValueNames.Occlusion );
            SetTexture( effect.Emission, ShaderValueNames.Emission );
            SetTexture( effect.DetailMask, ShaderValueNames.DetailMask );
            SetTexture( effect.SecondaryAlbedo, ShaderValueNames.SecondaryAlbedo );
            SetTexture( effect.SecondaryNormalMap, ShaderValueNames.SecondaryNormalMap );

            StartFloat( effect.AlphaCutoff, ShaderValueNames.AlphaCutoff );
            StartFloat( effect.BumpScale, ShaderValueNames.BumpScale );
            StartFloat( effect.Parallax, ShaderValueNames.Parallax );
            StartFloat( effect.OcclusionStrength, ShaderValueNames.OcclusionStrength );
            StartFloat( effect.EmissionScale, ShaderValueNames.EmissionScale );
            StartFloat( effect.Smoothness, ShaderValueNames.Smoothness );

            StartFloat( effect.SecondaryBumpScale, ShaderValueNames.SecondaryBumpScale );

            StartTiling( effect.Tiling, ShaderValueNames.Tiling );
            StartOffset( effect.Offset, ShaderValueNames.Offset );

            StartTiling( effect.SecondaryTiling, ShaderValueNames.SecondaryTiling );
            StartOffset( effect.SecondaryOffset, ShaderValueNames.SecondaryOffset );
        }
        else
        {
            for( int i = 0; i < effect.ShaderSettings.Length; ++i )
            {
                StartShaderValue( effect.ShaderSettings[i] );
            }
        }
    }

    /// <summary>
    /// All Start methods share one pattern. With DoAnimate false nothing is written and the copy
    /// keeps its own value. With Time above 0 the From value is applied now and a tween carries it
    /// to To. With Time of 0 or less, To is applied at once.
    /// </summary>
    private void StartTiling( MaterialEffect.VectorSettings vectorSettings, ShaderValueNames name )
    {
        if ( vectorSettings.DoAnimate )
        {
            if ( vectorSettings.Time > 0f )
            {
                SetTiling( vectorSettings, name, 0f );
                StartTween( vectorSettings, name );
            }
            else
            {
                SetTiling( vectorSettings, name, 1f );
            }
        }
    }

    private void SetTiling( MaterialEffect.VectorSettings vectorSettings, ShaderValueNames name, float value )
    {
        // Example: From (1,1), To (3,5) and progress 0.5 give tiling (2,3).
        Vector2 tiling = Vector2.Lerp( vectorSettings.From, vectorSettings.To, value );
        for( int i = 0; i < meshes.Count; ++i )
        {
            meshes[i].SetTiling( name, tiling );
        }
    }

    /// <summary>
    /// Same start rules as StartTiling, applied to the texture offset.
    /// </summary>
    private void StartOffset( MaterialEffect.VectorSettings vectorSettings, ShaderValueNames name )
    {
        if ( vectorSettings.DoAnimate )
        {
            if ( vectorSettings.Time > 0f )
            {
                SetOffset( vectorSettings, name, 0f );
                StartTween( vectorSettings, name );
            }
            else
            {
                SetOffset( vectorSettings, name, 1f );
            }
        }
    }

    private void SetOffset( MaterialEffect.VectorSettings vectorSettings, ShaderValueNames name, float value )
    {
        Vector2 offset = Vector2.Lerp( vectorSettings.From, vectorSettings.To, value );
        for( int i = 0; i < meshes.Count; ++i )
        {
            meshes[i].SetOffset( name, offset );
        }
    }

    private void StartFloat( MaterialEffect.FloatSettings floatSettings, ShaderValueNames name )
    {
        if ( floatSettings.DoAnimate )
        {
            if ( floatSettings.Time > 0f )
            {
                SetFloat( floatSettings, name, 0f );
                StartTween( floatSettings, name );
            }
            else
            {
                SetFloat( floatSettings, name, 1f );
            }
        }
    }

    private void SetFloat( MaterialEffect.FloatSettings floatSettings, ShaderValueNames name, float value )
    {
        // The incoming value is the tween's 0-to-1 progress and is replaced by the real property
        // value; for example FromValue 0.2, ToValue 1 and progress 0.5 give 0.6.
        value = Mathf.Lerp( floatSettings.FromValue, floatSettings.ToValue, value );

        for( int i = 0; i < meshes.Count; ++i )
        {
            meshes[i].SetFloat( name, value );
        }
    }

    private void SetTexture( Texture2D textureSettings, ShaderValueNames name )
    {
        // Skips a null or destroyed texture, so the meshes never receive one.
        if( textureSettings )
        {
            for( int i = 0; i < meshes.Count; ++i )
            {
                meshes[i].SetTexture( textureSettings, name );
            }
        }
    }

    /// <summary>
    /// Colors follow the same start rules, but only the channels enabled in the settings are
    /// written; see MaterialManager.GetColor.
    /// </summary>
    private void StartColor( MaterialEffect.ColorSettings colorSettings, ShaderValueNames name )
    {
        if( colorSettings.DoAnimate )
        {
            if ( colorSettings.Time > 0f )
            {
                SetColor( colorSettings, name, 0f );
                StartTween( colorSettings, name );
            }
            else
            {
                SetColor( colorSettings, name, 1f );
            }
        }
    }

    private void SetColor( MaterialEffect.ColorSettings colorSettings, ShaderValueNames name, float value )
    {
        // Example: FromColor black, ToColor white and progress 0.25 give (0.25, 0.25, 0.25, 1)
        // before channel masking.
        Color targetColor = Color.Lerp( colorSettings.FromColor, colorSettings.ToColor, value );
        for( int i = 0; i < meshes.Count; ++i )
        {
            meshes[i].SetColor( colorSettings, name, targetColor );
        }
    }

    public void StartShaderValue( MaterialEffect.ShaderValueSettings settings )
    {

    }

    public void SetShaderValue( MaterialEffect.ShaderValueSettings settings, float value )
    {

    }

    /// <summary>
    /// Tweens an abstract 0-to-1 progress value rather than the property itself. iTween sends each
    /// step to the method named "Update" plus the enum name on this GameObject, so
    /// ShaderValueNames.Smoothness calls UpdateSmoothness. EaseType and LoopType come from the
    /// settings, and a looping tween runs until StopEffect.
    /// </summary>
    private void StartTween( MaterialEffect.AnimationSettings settings, ShaderValueNames name )
    {
        Hashtable ht = iTween.Hash(
            iTween.TweenArgument.Name,      "effectTween",
            iTween.TweenArgument.From,      0f,
            iTween.TweenArgument.To,        1f,
            iTween.TweenArgument.Time,      settings.Time,
            iTween.TweenArgument.EaseType,  settings.EaseType,
            iTween.TweenArgument.LoopType,  settings.LoopType,
            iTween.TweenArgument.OnUpdate,  "Update" + name );
        iTween.ValueTo( this.gameObject, ht );
    }

    /// <summary>
    /// Tween callbacks with no direct callers; they are reached only by name through StartTween's
    /// OnUpdate string. Each one re-reads its settings from m_materialEffect and maps the tween
    /// progress through the matching Set method.
    /// </summary>
    private void UpdateMainColor( float value )
    {
        SetColor( m_materialEffect.MainColor, ShaderValueNames.MainColor, value );
    }

    private void UpdateEmissionColor( float value )
    {
        SetColor( m_materialEffect.EmissionColor, ShaderValueNames.EmissionColor, value );
    }

    private void UpdateSpecularColor( float value )
    {
        SetColor( m_materialEffect.SpecularColor, ShaderValueNames.SpecularColor, value );
    }

    private void UpdateTiling( float value )
    {
        SetTiling( m_materialEffect.Tiling, ShaderValueNames.Tiling, value );
    }

    private void UpdateOffset( float value )
    {
        SetOffset( m_materialEffect.Offset, ShaderValueNames.Offset, value );
    }

    private void UpdateAlphaCutoff( float value )
    {
        SetFloat( m_materialEffect.AlphaCutoff, ShaderValueNames.AlphaCutoff, value );
    }

    private void UpdateBumpScale( float value )
    {
        SetFloat( m_materialEffect.BumpScale, ShaderValueNames.BumpScale, value );
    }

    private void UpdateParallax( float value )
    {
        SetFloat( m_materialEffect.Parallax, ShaderValueNames.Parallax, value );
    }

    private void UpdateOcclusionStrength( float value )
    {
        SetFloat( m_materialEffect.OcclusionStrength, ShaderValueNames.OcclusionStrength, value );
    }

    private void UpdateEmissionScale( float value )
    {
        SetFloat( m_materialEffect.EmissionScale, ShaderValueNames.EmissionScale, value );
    }

    private void UpdateSmoothness( float value )
    {
        SetFloat( m_materialEffect.Smoothness, ShaderValueNames.Smoothness, value );
    }

    private void UpdateSecondaryTiling( float value )
    {
        SetTiling( m_materialEffect.SecondaryTiling, ShaderValueNames.SecondaryTiling, value );
    }

    private void UpdateSecondaryOffset( float value )
    {
        SetOffset( m_materialEffect.SecondaryOffset, ShaderValueNames.SecondaryOffset, value );
    }

    private void UpdateSecondaryBumpScale( float value )
    {
        SetFloat( m_materialEffect.SecondaryBumpScale, ShaderValueNames.SecondaryBumpScale, value );
    }

    /// <summary>
    /// Linear search of the table that returns string.Empty for an enum value with no row; every
    /// current enum value has one.
    /// </summary>
    public static string GetShaderValueName( ShaderValueNames nameType )
    {
        for( int i = 0; i < m_shaderValueNames.Count; ++i )
        {
            if( m_shaderValueNames[i].NameValue == nameType )
            {
                return m_shaderValueNames[i].NameString;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// The null check makes repeat calls do nothing; the static constructor calls it once before
    /// the class is first used.
    /// </summary>
    private static void InitShaderValueNames()
    {
        if( m_shaderValueNames == null )
        {
            m_shaderValueNames = new List<ShaderValueNameStringPair>();
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.MainColor,            "_Color") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.EmissionColor,        "_EmissionColor") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.SpecularColor,        "_SpecColor") );

            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.Albedo,               "_MainTex") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.Specular,             "_SpecGlossMap") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.Metallic,             "_MetallicGlossMap") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.NormalMap,            "_BumpMap") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.HeightMap,            "_ParallaxMap") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.Occlusion,            "_OcclusionMap") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.Emission,             "_EmissionMap") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.DetailMask,           "_DetailMask") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.SecondaryAlbedo,      "_DetailAlbedoMap") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.SecondaryNormalMap,   "_DetailNormalMap") );

            // Tiling and Offset name texture properties because they feed SetTextureScale and
            // SetTextureOffset, not scalar setters.
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.Tiling,               "_MainTex") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.Offset,               "_MainTex") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.AlphaCutoff,          "_Cutoff") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.BumpScale,            "_BumpScale") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.Parallax,             "_Parallax") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.OcclusionStrength,    "_OcclusionStrength") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.EmissionScale,        "_EmissionScaleUI") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.Smoothness,           "_Glossiness") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.SecondaryTiling,      "_DetailAlbedoMap") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.SecondaryOffset,      "_DetailNormalMap") );
            m_shaderValueNames.Add( new ShaderValueNameStringPair( ShaderValueNames.SecondaryBumpScale,   "_DetailNormalMapScale") );
        }
    }

    /// <summary>
    /// Takes over only the source's effect reference and starts it fresh here, so tweens begin
    /// again from their From values instead of matching the source's progress. It calls the private
    /// overload directly, so m_isDissolving does not block it. If the source has no effect, this
    /// manager's current effect stays unchanged.
    /// </summary>
    public void CopyEffects( MaterialEffectManager materialEffectManager )
    {
        if( materialEffectManager.m_materialEffect )
        {
            SetMaterialEffect( materialEffectManager.m_materialEffect );
        }
    }

    /// <summary>
    /// Owns one renderer's original materials and the per-effect copies that replace them while an
    /// effect runs. Its Set methods write to the copies, so Init must have run first.
    /// </summary>
    private class MaterialEffectMesh
    {
        private Renderer m_mesh;
        private Material[] m_defaultMaterials;
        private MaterialManager[] m_effectMaterials;

        public MaterialEffectMesh( Renderer mesh )
        {
            m_mesh = mesh;
        }

        /// <summary>
        /// Destroys any previous copies, records the renderer's current materials as the originals
        /// and installs one copy per slot. When shaderMat is given, each copy uses that material's
        /// shader but takes its property values from the original through
        /// CopyPropertiesFromMaterial; otherwise the copy is a plain clone. Null slots stay null in
        /// all three arrays.
        /// </summary>
        public void Init( Material shaderMat, bool useFadeMode )
        {
            ResetEffectMaterials();

            m_defaultMaterials = new Material[m_mesh.materials.Length];
            m_effectMaterials = new MaterialManager[m_mesh.materials.Length];
            Material[] mats = new Material[m_mesh.materials.Length];

            for( int i = 0; i < m_mesh.materials.Length; ++i )
            {

                m_defaultMaterials[i] = m_mesh.materials[i];
                if( m_defaultMaterials[i] != null )
                {
                    if( shaderMat )
                    {
                        Material defaultMat = m_defaultMaterials[i];
                        Material newMat = Object.Instantiate<Material>( shaderMat );
                        newMat.CopyPropertiesFromMaterial( defaultMat );
                        m_effectMaterials[i] = new MaterialManager( newMat, useFadeMode );
                        mats[i] = m_effectMaterials[i].Material;
                    }
                    else
                    {
                        Material newMat = Object.Instantiate<Material>( m_defaultMaterials[i] );
                        m_effectMaterials[i] = new MaterialManager( newMat, useFadeMode );
                        mats[i] = m_effectMaterials[i].Material;
                    }
                }
            }

            // Assigned as a whole array, because changing elements of an array read from
            // Renderer.materials does not change the renderer.
            m_mesh.materials = mats;

        }
        /// <summary>
        /// Destroys each copy and drops the array, so the Set methods need a new Init before they
        /// can run again.
        /// </summary>
        private void ResetEffectMaterials()
        {
            if( m_effectMaterials != null )
            {
                for( int i = 0; i < m_effectMaterials.Length; ++i )
                {
                    if( m_effectMaterials[i] != null )
                    {
                        m_effectMaterials[i].Reset();
                    }
                }
                m_effectMaterials = null;
            }
        }

        /// <summary>
        /// Restores the materials recorded by the last Init after destroying the copies.
        /// </summary>
        public void SetNormal()
        {
            ResetEffectMaterials();
            m_mesh.materials = m_defaultMaterials;
        }

        public void SetTiling( ShaderValueNames name, Vector2 tiling )
        {
            // Slots that had no material have no copy and are skipped, here and in the other Set
            // methods.
            for( int i = 0; i < m_effectMaterials.Length; ++i )
            {
                if( m_effectMaterials[i] != null )
                {
                    m_effectMaterials[i].SetTiling( name, tiling );
                }
            }
        }

        public void SetOffset( ShaderValueNames name, Vector2 offset )
        {
            for( int i = 0; i < m_effectMaterials.Length; ++i )
            {
                if( m_effectMaterials[i] != null )
                {
                    m_effectMaterials[i].SetOffset( name, offset );
                }
            }
        }

        public void SetFloat( ShaderValueNames name, float value )
        {
            for( int i = 0; i < m_effectMaterials.Length; ++i )
            {
                if( m_effectMaterials[i] != null )
                {
                    m_effectMaterials[i].SetFloat( name, value );
                }
            }
        }

        public void SetTexture( Texture2D textureSettings, ShaderValueNames name )
        {
            for( int i = 0; i < m_effectMaterials.Length; ++i )
            {
                if( m_effectMaterials[i] != null )
                {
                    m_effectMaterials[i].SetTexture( textureSettings, name );
                }
            }
        }

        public void SetColor( MaterialEffect.ColorSettings colorSettings, ShaderValueNames name, Color color )
        {
            for( int i = 0; i < m_effectMaterials.Length; ++i )
            {
                if( m_effectMaterials[i] != null )
                {
                    m_effectMaterials[i].SetColor( colorSettings, name, color );
                }
            }
        }

        /// <summary>
        /// Wraps one effect copy: it can switch the copy to fade blending, keeps the copy's
        /// starting colors for channel masking and destroys the copy on Reset.
        /// </summary>
        private class MaterialManager
        {
            private class ShaderNameColorPair
            {
                private ShaderValueNames m_shaderName;
                private Color m_color;

                public ShaderNameColorPair( ShaderValueNames name, Color color )
                {
                    m_shaderName = name;
                    m_color = color;
                }

                public ShaderValueNames Name
                {
                    get
                    {
                        return m_shaderName;
                    }
                }
                public Color Color
                {
                    get
                    {
                        return m_color;
                    }
                }
            }

            private Material m_material;

            /// <summary>
            /// Starting colors captured at construction; channels that a color setting does not use
            /// fall back to these.
            /// </summary>
            private List<ShaderNameColorPair> m_defaultColors;

            private bool m_inFadeMode = false;

            public Material Material
            {
                get
                {
                    return m_material;
                }
            }

            /// <summary>
            /// Fade mode is applied before the colors are captured. Main and emission colors are
            /// read unconditionally, specular only when the material has that property, so
            /// GetDefaultColor returns white for specular otherwise.
            /// </summary>
            public MaterialManager( Material material, bool useFadeMode )
            {
                m_material = material;
                if ( useFadeMode )
                {
                    SetFadeMode();
                }
                m_defaultColors = new List<ShaderNameColorPair>();
                m_defaultColors.Add( new ShaderNameColorPair( ShaderValueNames.MainColor, material.GetColor( GetShaderValueName( ShaderValueNames.MainColor ) ) ) );
                if( material.HasProperty( GetShaderValueName( ShaderValueNames.SpecularColor ) ) )
                {
                    m_defaultColors.Add( new ShaderNameColorPair( ShaderValueNames.SpecularColor, material.GetColor( GetShaderValueName( ShaderValueNames.SpecularColor ) ) ) );
                }
                m_defaultColors.Add( new ShaderNameColorPair( ShaderValueNames.EmissionColor, material.GetColor( GetShaderValueName( ShaderValueNames.EmissionColor ) ) ) );
            }
            /// <summary>
            /// Switches a Standard-style material to fade blending: source alpha over one minus
            /// source alpha, the alpha blend keyword on, alpha test and premultiply off, and render
            /// queue 3000. If _Mode already equals Fade, these settings are left alone; _ZWrite is
            /// turned on in both cases.
            /// </summary>
            private void SetFadeMode()
            {
                if(!m_inFadeMode)
                {
                    int mode = m_material.GetInt( "_Mode" );
                    if( mode != (int)BlendMode.Fade )
                    {
                        m_material.SetInt( "_Mode", (int)BlendMode.Fade );
                        m_material.SetInt( "_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha );
                        m_material.SetInt( "_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha );
                        m_material.DisableKeyword( "_ALPHATEST_ON" );
                        m_material.EnableKeyword( "_ALPHABLEND_ON" );
                        m_material.DisableKeyword( "_ALPHAPREMULTIPLY_ON" );
                        m_material.renderQueue = 3000;
                    }
                    m_material.SetInt( "_ZWrite", 1 );

                    m_inFadeMode = true;
                }
            }
            public void SetTiling( ShaderValueNames name, Vector2 tiling )
            {
                m_material.SetTextureScale( GetShaderValueName( name ), tiling );
            }

            public void SetOffset( ShaderValueNames name, Vector2 offset )
            {
                m_material.SetTextureOffset( GetShaderValueName( name ), offset );
            }

            public void SetFloat( ShaderValueNames name, float value )
            {
                m_material.SetFloat( MaterialEffectManager.GetShaderValueName( name ), value );
            }

            public void SetTexture( Texture2D texture, ShaderValueNames name )
            {
                m_material.SetTexture( GetShaderValueName( name ), texture );
            }

            /// <summary>
            /// Starts each time from the captured default, not from the material's current color,
            /// so channels that are not used never drift from their starting values.
            /// </summary>
            public void SetColor( MaterialEffect.ColorSettings colorSettings, ShaderValueNames name, Color color )
            {
                Color defaultColor = GetDefaultColor( name );
                Color currentColor = GetColor( defaultColor, colorSettings, color );
                m_material.SetColor( GetShaderValueName( name ), currentColor );
            }

            private Color GetDefaultColor( ShaderValueNames name )
            {
                for ( int i = 0; i < m_defaultColors.Count; ++i )
                {
                    if ( m_defaultColors[i].Name == name )
                    {
                        return m_defaultColors[i].Color;
                    }
                }
                return Color.white;
            }

            /// <summary>
            /// Example: default (0.2, 0.4, 0.6, 1), target (1, 0, 0, 0.5), with only UseRed and
            /// UseAlpha set, gives (1, 0.4, 0.6, 0.5).
            /// </summary>
            private Color GetColor( Color current, MaterialEffect.ColorSettings settings, Color target )
            {
                if( settings.UseRed )
                {
                    current.r = target.r;
                }

                if( settings.UseGreen )
                {
                    current.g = target.g;
                }

                if( settings.UseBlue )
                {
                    current.b = target.b;
                }

                if( settings.UseAlpha )
                {
                    current.a = target.a;
                }
                return current;
            }

            /// <summary>
            /// Destroys the copy; this manager must not be used afterwards.
            /// </summary>
            public void Reset()
            {
                Object.Destroy( m_material );
            }
        }
    }
}

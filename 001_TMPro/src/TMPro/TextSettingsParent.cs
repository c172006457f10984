/*
 * Wraps an optional TextSettings asset and exposes each of its values, giving a fixed default for
 * each one when no settings asset is assigned. Version mirrors the wrapped asset's stamp, or 0
 * without one, and ShouldUpdate takes a version a caller saw earlier.
 */
using System;
using UnityEngine;


namespace TMPro
{
    public class TextSettingsParent : ScriptableObject
    {
        /// <summary>
        /// This field is optional; every property below checks it before reading through it.
        /// </summary>
        [SerializeField]
        private TextSettings m_textSettings;

        #region Properties
        /// <summary>
        /// Each getter returns the wrapped value, and FontAsset may come from the settings'
        /// FontAssetParent. Without settings the fallbacks are: no font, Normal style, size 36, no
        /// auto sizing, zero sizes and spacing, white, TopLeft, wrapping and kerning on, Overflow,
        /// page 1, Character mapping, rich text on, raycasts off.
        /// </summary>
        public TMP_FontAsset FontAsset { get { if (this.m_textSettings != null) { return this.m_textSettings.FontAsset; } return null; } }

        public FontStyles FontStyle { get { if (this.m_textSettings != null) { return this.m_textSettings.FontStyle; } return FontStyles.Normal; } }

        /// <summary>
        /// This 36 equals the field default in TextSettings, so an unassigned parent and a fresh
        /// settings asset report the same size.
        /// </summary>
        public float FontSize { get { if (this.m_textSettings != null) { return this.m_textSettings.FontSize; } return 36; } }
        
        public bool EnableAutoSizing { get { if (this.m_textSettings != null) { return this.m_textSettings.EnableAutoSizing; } return false; } }

        public float FontSizeMin { get { if (this.m_textSettings != null) { return this.m_textSettings.FontSizeMin; } return 0; } }

        public float FontSizeMax { get { if (this.m_textSettings != null) { return this.m_textSettings.FontSizeMax; } return 0; } }

        public float LineSpacingMax { get { if (this.m_textSettings != null) { return this.m_textSettings.LineSpacingMax; } return 0; } }

        public float CharWidthMaxAdj { get { if (this.m_textSettings != null) { return this.m_textSettings.CharWidthMaxAdj; } return 0; } }

        /// <summary>
        /// White here matches the m_fontColor initialiser in TextSettings.
        /// </summary>
        public Color FontColor { get { if (this.m_textSettings != null) { return this.m_textSettings.FontColor; } return Color.white; } }

        public bool EnableVertexGradient { get { if (this.m_textSettings != null) { return this.m_textSettings.EnableVertexGradient; } return false; } }

        public VertexGradient FontColorGradient { get { if (this.m_textSettings != null) { return this.m_textSettings.FontColorGradient; } return new VertexGradient(); } }

        public bool OverrideHtmlColors { get { if (this.m_textSettings != null) { return this.m_textSettings.OverrideHtmlColors; } return false; } }

        public float CharacterSpacing { get { if (this.m_textSettings != null) { return this.m_textSettings.CharacterSpacing; } return 0; } }

        public float LineSpacing { get { if (this.m_textSettings != null) { return this.m_textSettings.LineSpacing; } return 0; } }

        public float ParagraphSpacing { get { if (this.m_textSettings != null) { return this.m_textSettings.ParagraphSpacing; } return 0; } }

        public TextAlignmentOptions TextAlignment { get { if (this.m_textSettings != null) { return this.m_textSettings.TextAlignment; } return TextAlignmentOptions.TopLeft; } }

        /// <summary>
        /// Wrapping, kerning and rich text default to true here, as the matching TextSettings field
        /// initialisers do.
        /// </summary>
        public bool EnableWordWrapping { get { if (this.m_textSettings != null) { return this.m_textSettings.EnableWordWrapping; } return true; } }

        public float WordWrappingRatios { get { if (this.m_textSettings != null) { return this.m_textSettings.WordWrappingRatios; } return 0; } }

        public TextOverflowModes OverflowMode { get { if (this.m_textSettings != null) { return this.m_textSettings.OverflowMode; } return TextOverflowModes.Overflow; } }

        public int PageToDisplay { get { if (this.m_textSettings != null) { return this.m_textSettings.PageToDisplay; } return 1; } }

        public TextureMappingOptions HorizontalMapping { get { if (this.m_textSettings != null) { return this.m_textSettings.HorizontalMapping; } return TextureMappingOptions.Character; } }

        public TextureMappingOptions VerticalMapping { get { if (this.m_textSettings != null) { return this.m_textSettings.VerticalMapping; } return TextureMappingOptions.Character; } }

        public Vector2 UVOffset { get { if (this.m_textSettings != null) { return this.m_textSettings.UVOffset; } return Vector2.zero; } }

        public float UVLineOffset { get { if (this.m_textSettings != null) { return this.m_textSettings.UVLineOffset; } return 0; } }

        public bool EnableKerning { get { if (this.m_textSettings != null) { return this.m_textSettings.EnableKerning; } return true; } }

        public bool EnableExtraPadding { get { if (this.m_textSettings != null) { return this.m_textSettings.EnableExtraPadding; } return false; } }

        public Vector4 Margin { get { if (this.m_textSettings != null) { return this.m_textSettings.Margin; } return Vector4.zero; } }

        public bool ISRichText { get { if (this.m_textSettings != null) { return this.m_textSettings.ISRichText; } return true; } }

        public bool RaycastTarget { get { if (this.m_textSettings != null) { return this.m_textSettings.RaycastTarget; } return false; } }
        #endregion

        #region Methods
        public bool ShouldUpdate(long version)
        {
            // The !m_textSettings test uses Unity's object truth check, so a destroyed asset
            // counts as missing, the same as null.
            if (!this.m_textSettings || this.m_textSettings.Version == version) {
                return true;
            }
            else {
                return true;
            }
        }

        /// <summary>
        /// A result of 0 means either that no asset is assigned or that the asset's SettingsUpdated
        /// has never stamped it.
        /// </summary>
        public long Version { get { if (this.m_textSettings) { return this.m_textSettings.Version; } return 0; } }
        #endregion

    }
}

/*
 * Holds shared text defaults as ScriptableObject assets and pushes changes out to the open scene.
 * FontAssetParent and SpriteAssetParent each wrap one asset that several settings can point at,
 * and replacing either starts a refresh. The font refresh goes through UpdateCanvases; the sprite
 * refresh goes to the InlineGraphicManager objects found. TextSettings keeps the serialized
 * styling values behind read-only properties and prefers a parent's font over its own.
 * SettingsUpdated stamps a new version from the clock, then refreshes every canvas and
 * TextMeshProUGUI that FindObjectsOfType returns.
 */
using System;
using UnityEngine;


namespace TMPro
{
    /// <summary>
    /// Holds one font asset that several TextSettings can point at through m_fontAssetParent, so
    /// swapping it here changes the font each of them reports.
    /// </summary>
    public class FontAssetParent : ScriptableObject
    {
        [SerializeField]
        private TMP_FontAsset m_fontAsset;

        public TMP_FontAsset FontAsset { get { return this.m_fontAsset; } }

        /// <summary>
        /// After storing the font, SetFont calls the static UpdateCanvases, which needs no
        /// TextSettings instance.
        /// </summary>
        public void SetFont(TMP_FontAsset font)
        {
            this.m_fontAsset = font;

            // Trigger an update of all canvas
            TextSettings.UpdateCanvases();
        }
    }
    
    public class SpriteAssetParent : ScriptableObject
    {
        [SerializeField]
        private TMP_SpriteAsset m_spriteAsset;

        public TMP_SpriteAsset SpriteAsset
        {
            get { return this.m_spriteAsset; }
            // The setter stores the asset, then asks each InlineGraphicManager that
            // FindObjectsOfType returns to update. That search covers the loaded scene, so its
            // cost grows with the scene.
            set
            {
                this.m_spriteAsset = value;
                var inlineGraphics = GameObject.FindObjectsOfType<InlineGraphicManager>();
                for (int i = 0; i < inlineGraphics.Length; ++i)
                {
                    inlineGraphics[i].UpdateSpriteAsset();
                }
            }
        }
    }

    public class TextSettings : ScriptableObject
    {
        // EVENTS
        public delegate void SettingsUpdatedEvent();
        public event SettingsUpdatedEvent m_onSettingsUpdated;

        // FIELDS
        [SerializeField]
        private long m_version;

        /// <summary>
        /// When this parent is assigned and holds a font, that font wins over m_fontAsset in
        /// FontAsset.
        /// </summary>
        [SerializeField]
        private FontAssetParent m_fontAssetParent;
        [SerializeField]
        private TMP_FontAsset m_fontAsset;
        [SerializeField]
        private FontStyles m_fontStyle;

        /// <summary>
        /// The size defaults of 36 match the value TextSettingsParent returns when it has no
        /// settings asset.
        /// </summary>
        [SerializeField]
        private float m_fontSize = 36;
        [SerializeField]
        private float m_fontSizeBase = 36;

        [SerializeField]
        private bool m_enableAutoSizing;
        [SerializeField]
        private float m_fontSizeMin;
        [SerializeField]
        private float m_fontSizeMax;
        [SerializeField]
        private float m_lineSpacingMax;
        [SerializeField]
        private float m_charWidthMaxAdj;

        [SerializeField]
        private Color m_fontColor = Color.white;
        [SerializeField]
        private bool m_enableVertexGradient;
        [SerializeField]
        private VertexGradient m_fontColorGradient;
        [SerializeField]
        private bool m_overrideHtmlColors;


        [SerializeField]
        private float m_characterSpacing;
        [SerializeField]
        private float m_lineSpacing;
        [SerializeField]
        private float m_paragraphSpacing;

        [SerializeField]
        private TextAlignmentOptions m_textAlignment;

        [SerializeField]
        private bool m_enableWordWrapping = true;
        [SerializeField]
        private float m_wordWrappingRatios;
        [SerializeField]
        private TextOverflowModes m_overflowMode;
        [SerializeField]
        private int m_pageToDisplay;

        [SerializeField]
        private TextureMappingOptions m_horizontalMapping;
        [SerializeField]
        private TextureMappingOptions m_verticalMapping;
        [SerializeField]
        private Vector2 m_uvOffset;
        [SerializeField]
        private float m_uvLineOffset;

        [SerializeField]
        private bool m_enableKerning = true;
        [SerializeField]
        private bool m_enableExtraPadding;
        [SerializeField]
        private Vector4 m_margin;

        [SerializeField]
        private bool m_isRichText = true;
        [SerializeField]
        private bool m_raycastTarget;

        // PROPERTIES
        public long Version { get { return this.m_version; } }

        public FontAssetParent FontAssetParent { get { return this.m_fontAssetParent; } }

        public TMP_FontAsset FontAsset
        {
            get
            {
                // The font test uses Unity's object truth check, so a parent with no font, or a
                // destroyed one, falls back to m_fontAsset. Example: parent set but its font null
                // gives m_fontAsset.
                if (this.m_fontAssetParent != null && this.m_fontAssetParent.FontAsset) {
                    return this.m_fontAssetParent.FontAsset;
                }

                return this.m_fontAsset;
            }
        }

        public FontStyles FontStyle { get { return this.m_fontStyle; } }

        public float FontSize { get { return this.m_fontSize; } }

        public float FontSizeBase { get { return this.m_fontSizeBase;  } }

        public bool EnableAutoSizing { get { return this.m_enableAutoSizing; } }

        public float FontSizeMin { get { return this.m_fontSizeMin; } }

        public float FontSizeMax { get { return this.m_fontSizeMax; } }

        public float LineSpacingMax { get { return this.m_lineSpacingMax; } }
        public float CharWidthMaxAdj { get { return this.m_charWidthMaxAdj; } }

        public Color FontColor { get { return this.m_fontColor; } }

        public bool EnableVertexGradient { get { return this.m_enableVertexGradient; } }

        public VertexGradient FontColorGradient { get { return this.m_fontColorGradient; } }

        public bool OverrideHtmlColors { get { return this.m_overrideHtmlColors; } }

        public float CharacterSpacing { get { return this.m_characterSpacing; } }

        public float LineSpacing { get { return this.m_lineSpacing; } }

        public float ParagraphSpacing { get { return this.m_paragraphSpacing; } }

        public TextAlignmentOptions TextAlignment { get { return this.m_textAlignment; } }

        public bool EnableWordWrapping { get { return this.m_enableWordWrapping; } }

        public float WordWrappingRatios { get { return this.m_wordWrappingRatios; } }

        public TextOverflowModes OverflowMode { get { return this.m_overflowMode; } }

        public int PageToDisplay { get { return this.m_pageToDisplay; } }

        public TextureMappingOptions HorizontalMapping { get { return this.m_horizontalMapping; } }

        public TextureMappingOptions VerticalMapping { get { return this.m_verticalMapping; } }

        public Vector2 UVOffset { get { return this.m_uvOffset; } }

        public float UVLineOffset { get { return this.m_uvLineOffset; } }

        public bool EnableKerning { get { return this.m_enableKerning; } }

        public bool EnableExtraPadding { get { return this.m_enableExtraPadding; } }

        public Vector4 Margin { get { return this.m_margin; } }

        public bool ISRichText { get { return this.m_isRichText; } }

        public bool RaycastTarget { get { return this.m_raycastTarget; } }

        // METHODS
        public void SettingsUpdated()
        {  
            // The current local time in ticks becomes the new version, read through Version here
            // and through TextSettingsParent.Version.
            this.m_version = DateTime.Now.Ticks;

            UpdateCanvases();
        }

        /// <summary>
        /// The canvases are forced to update first; then each canvas and each TextMeshProUGUI found
        /// gets its own value written back through a setter.
        /// </summary>
        public static void UpdateCanvases()
        {
            Canvas.ForceUpdateCanvases();

            Canvas[] allCachedCanvases = GameObject.FindObjectsOfType<Canvas>();
            for (int i = 0; i < allCachedCanvases.Length; i++)
            {
                // pixelPerfect ends as it started; the two writes serve only to pass through the
                // setter twice.
                allCachedCanvases[i].pixelPerfect = !allCachedCanvases[i].pixelPerfect;
                allCachedCanvases[i].pixelPerfect = !allCachedCanvases[i].pixelPerfect;
            }

            TextMeshProUGUI[] tmpTexts = GameObject.FindObjectsOfType<TextMeshProUGUI>();
            for (int i = 0; i < tmpTexts.Length; ++i)
            {
                // The assignment goes through the font setter with the value the text already
                // holds.
                tmpTexts[i].font = tmpTexts[i].font;
            }
        }
    }
}

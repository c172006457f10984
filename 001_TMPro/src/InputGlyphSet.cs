/*
 * Describes one controller's glyphs as serialized data: which hardware GUIDs it covers, the TMP
 * sprite asset its sprites belong to, and a list of GlyphID entries. Callers first pick the set
 * whose IsGlypsetForHardware matches. They then map an InputManager action to an entry ID with
 * GetGlyphID, or resolve an ID to a Sprite with GetGlyph, which chooses among axis-half and
 * stroked variants. Lookups scan the array linearly, and the first matching entry wins. A failed
 * lookup returns -1, null or false rather than throwing.
 */
using UnityEngine;
using System;
using Rewired;
using TMPro;

[Serializable]
public class InputGlyphSet
{
    [SerializeField]
    private string m_hardwareGUID;
    [SerializeField]
    private string[] m_hardwareGUIDs;
    [SerializeField]
    private TMP_SpriteAsset m_spriteAsset;
    [SerializeField]
    private GlyphID[] m_glyphs;

    public TMP_SpriteAsset SpriteAsset { get { return m_spriteAsset; } }

    public bool IsGlypsetForHardware(string hardwareGUID)
    {
        // The single GUID is checked first, and the array is only scanned if it fails, so one set
        // can cover several hardware variants.
        if (m_hardwareGUID == hardwareGUID)
        {
            return true;
        }

        for(int i = 0; i < m_hardwareGUIDs.Length; i++)
        {
            if (m_hardwareGUIDs[i] == hardwareGUID)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the ID of the first entry mapped to this action. It returns -1 when no entry
    /// matches, including entries whose action is flagged as unmapped.
    /// </summary>
    public int GetGlyphID(InputManager.ButtonType action)
    {
        for(int id = 0; id < m_glyphs.Length; id++)
        {
            if (m_glyphs[id].IsAction(action))
            {
                return m_glyphs[id].ID;
            }
        }

        return -1;
    }

    /// <summary>
    /// If several entries share an ID, only the first is used. If none matches, the result is null.
    /// </summary>
    public Sprite GetGlyph(int id, AxisRange axisRange, ControllerElementType type
        , ButtonIconStyle iconStyle = ButtonIconStyle.Normal)
    {
        for(int i = 0; i < m_glyphs.Length; i++)
        {
            if (m_glyphs[i].ID == id)
            {
                return m_glyphs[i].GetGlyph(axisRange, type, iconStyle);
            }
        }

        return null;
    }

    /// <summary>
    /// Finds the entry by action rather than by ID and returns its base sprite for the style,
    /// ignoring any axis variants.
    /// </summary>
    public Sprite GetDefaultGlyph(InputManager.ButtonType action, ButtonIconStyle iconStyle)
    {
        for(int i = 0; i < m_glyphs.Length; i++)
        {
            if (m_glyphs[i].IsAction(action))
            {
                return m_glyphs[i].GetDefaultGlyph(iconStyle);
            }
        }

        return null;
    }

    public bool ContainsGlyphID(int glyphID)
    {
        for(int i = 0; i < m_glyphs.Length; i++)
        {
            if (m_glyphs[i].ID == glyphID)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Holds one glyph entry: an ID, an optional action mapping, and normal and stroked sprites for
    /// the whole element and for each axis half.
    /// </summary>
    [Serializable]
    private class GlyphID
    {
        [SerializeField]
        private int m_id;
        [SerializeField]
        private bool m_actionIsMapped;
        [SerializeField]
        private InputManager.ButtonType m_action;
        [SerializeField]
        private Sprite m_glyph;
        [SerializeField]
        private Sprite m_glyph_Stroked;
        [SerializeField]
        private Sprite m_glyphPositive;
        [SerializeField]
        private Sprite m_glyphPositive_Stroked;
        [SerializeField]
        private Sprite m_glyphNegative;
        [SerializeField]
        private Sprite m_glyphNegative_Stroked;

        public int ID { get { return m_id; } }

        public bool IsAction(InputManager.ButtonType action)
        {
            // Without the mapped flag, an entry left at the enum's default action would match that
            // action.
            return m_actionIsMapped && m_action == action;
        }

        public Sprite GetGlyph(AxisRange axisRange, ControllerElementType type, ButtonIconStyle iconStyle = ButtonIconStyle.Normal)
        {
            switch(iconStyle)
            {
                case ButtonIconStyle.Normal:
                    {
                        return GetNormalGlyph(axisRange, type);
                    }
                case ButtonIconStyle.Stroked:
                    {
                        return GetStrokedGlyph(axisRange, type);
                    }
            }

            // Styles other than Normal and Stroked fall back to the normal sprites.
            return GetNormalGlyph(axisRange, type);
        }

        public Sprite GetDefaultGlyph(ButtonIconStyle iconStyle)
        {
            switch (iconStyle)
            {
                case ButtonIconStyle.Normal:
                    {
                        return m_glyph;
                    }
                case ButtonIconStyle.Stroked:
                    {
                        return m_glyph_Stroked;
                    }
            }

            return m_glyph;
        }

        private Sprite GetNormalGlyph(AxisRange axisRange, ControllerElementType type)
        {
            Sprite g = null;
            // Button elements skip the axis switch and always get the base glyph, whatever
            // axisRange is passed.
            if (type != ControllerElementType.Button)
            {
                switch (axisRange)
                {
                    case AxisRange.Negative:
                        {
                            g = m_glyphNegative;
                            break;
                        }
                    case AxisRange.Positive:
                        {
                            g = m_glyphPositive;
                            break;
                        }
                    case AxisRange.Full:
                        {
                            //Use default button glpyh
                            break;
                        }
                }
            }

            // Unity's Object bool conversion treats a missing sprite as false. So, for example, a
            // Positive axis with no m_glyphPositive assigned falls back to m_glyph.
            if (!g)
            {
                g = m_glyph;
            }

            return g;
        }

        private Sprite GetStrokedGlyph(AxisRange axisRange, ControllerElementType type)
        {
            Sprite g = null;
            if (type != ControllerElementType.Button)
            {
                switch (axisRange)
                {
                    case AxisRange.Negative:
                        {
                            g = m_glyphNegative_Stroked;
                            break;
                        }
                    case AxisRange.Positive:
                        {
                            g = m_glyphPositive_Stroked;
                            break;
                        }
                    case AxisRange.Full:
                        {
                            //Use default button glpyh
                            break;
                        }
                }
            }

            // The stroked fallback is m_glyph_Stroked, not the normal m_glyph. If that sprite is
            // also unassigned, the result is still empty.
            if (!g)
            {
                g = m_glyph_Stroked;
            }

            return g;
        }
    }
}

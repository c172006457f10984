/*
 * Runtime state of one grid cell: its authored settings, position, activated flag and attached
 * rune. Activation is one-way, while runes can be inserted or removed at any time. The
 * localization getters choose between the broken-node text, the attached rune's text and a generic
 * text for the node's main type.
 */
using UnityEngine;

public class GameRuneNode
{
    /// <summary>
    /// Values are single bits, so DatabaseRuneNode can combine them into a requirements mask;
    /// Broken is the empty mask.
    /// </summary>
    public enum RuneType
    {
        Broken = 0,
        Ability = 1,
        Perk = 2,
        Stat = 4,
        Origin = 8
    }

    private DatabaseRuneNode m_nodeSettings;
    private RuneItem m_attachedRune;
    private RuneGridPosition m_position;
    private bool m_activated;

    /// <summary>
    /// Null settings mean the cell has no authored node; such a node starts inactive and counts as
    /// broken.
    /// </summary>
    public GameRuneNode(DatabaseRuneNode runeSettings, RuneGridPosition position)
    {
        m_nodeSettings = runeSettings;
        m_position = position;
        if (m_nodeSettings != null)
        {
            m_activated = runeSettings.m_activated;
        }
        else
        {
            m_activated = false;
        }
    }

    public DatabaseRuneNode Settings
    {
        get
        {
            return m_nodeSettings;
        }
    }

    public RuneItem AttachedRune
    {
        get
        {
            return m_attachedRune;
        }
    }

    public RuneGridPosition Position
    {
        get { return m_position; }
    }

    public bool Activated
    {
        get { return m_activated; }
    }

    public bool IsBroken
    {
        get { return (m_nodeSettings == null || m_nodeSettings.IsBroken()); }
    }

    /// <summary>
    /// Returns the rune that was attached, or null, and clears the slot.
    /// </summary>
    public RuneItem RemoveRune()
    {
        RuneItem rune = m_attachedRune;
        m_attachedRune = null;
        return rune;
    }

    public void InsertRune(RuneItem rune)
    {
        m_attachedRune = rune;
    }

    /// <summary>
    /// No member undoes this; once set, the node stays activated.
    /// </summary>
    public void Activate()
    {
        if (!m_activated)
        {
            m_activated = true;
        }
    }

    /// <summary>
    /// A broken node takes precedence over any attached rune. A working node with no rune falls
    /// back to the generic name for its main type.
    /// </summary>
    public LocalizationInfo GetName()
    {
        if (IsBroken)
        {
            return DatabaseLoader.GlobalConversationSettings.m_runeLocalization.GetBrokenNode(UtilityLocalizationData.BaseLocalization.Info.Name);
        }
        if (AttachedRune != null)
        {
            return AttachedRune.GetLocalizationSelectionName();
        }
        return DatabaseLoader.GlobalConversationSettings.m_runeLocalization.GetNode(Settings.GetMainType(), UtilityLocalizationData.BaseLocalization.Info.Name);
    }

    public LocalizationInfo GetDescription()
    {
        if (IsBroken)
        {
            return DatabaseLoader.GlobalConversationSettings.m_runeLocalization.GetBrokenNode(UtilityLocalizationData.BaseLocalization.Info.Description);
        }
        if (AttachedRune != null)
        {
            return AttachedRune.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Description);
        }
        return DatabaseLoader.GlobalConversationSettings.m_runeLocalization.GetNode(Settings.GetMainType(), UtilityLocalizationData.BaseLocalization.Info.Description);
    }

    /// <summary>
    /// Returns null for broken or empty nodes, so callers must handle a missing type description.
    /// </summary>
    public LocalizationInfo GetTypeDescription()
    {
        if (IsBroken)
        {
            return null;
        }
        if (AttachedRune != null)
        {
            return AttachedRune.GetRuneTypeDescription();
        }
        return null;
    }
}

using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// A Rune item used to influence the stats of a player character
/// through set bone runes.
/// </summary>
public class RuneItem : BaseItem
{
    #region VARIABLES

    /// <summary>
    /// Whether this rune is an origin rune (affects entire tree)
    /// </summary>
    public bool m_originRune;

    /// <summary>
    /// Whether this character rune is locked due to a quest expecting it
    /// </summary>
    public bool m_locked;

    // special designated set rune, used for attaching abilities like chop and dash to the node
    public bool m_special;

    /// <summary>
    /// Characters allowed to attach this rune to their tree
    /// </summary>
    public List<int> m_characterRequirements = new List<int>();

    /// <summary>
    /// Stances to assign filters for when this rune is active
    /// </summary>
    public RuneContent m_content = new RuneContent();

    /// <summary>
    /// Whether or not to trigger all abilities/perks when a stance is entered,
    /// or to only execute them when the connected character's stance is followed
    /// </summary>
    public bool m_stanceIndependent = true;

    /// <summary>
    /// The run content per respective element stance (0 - 23)
    /// </summary>
    public RuneStances m_stances = new RuneStances();

    /// <summary>
    /// If a special node, of which type (ability, perk)
    /// </summary>
    public GameRuneNode.RuneType m_specialType = GameRuneNode.RuneType.Ability;

    /// <summary>
    /// Content overrides for this rune
    /// </summary>
    public RuneOverrideContent m_overrideContent = new RuneOverrideContent();

    #endregion VARIABLES

    public RuneItem() : base()
    {
    }

    /// <summary>
    /// Builds the rune's type mask by OR-ing in every kind of content it holds. Stance-independent
    /// runes read only m_content; otherwise every stance entry adds its bits, so a rune with
    /// abilities in one stance and stats in another ends up Ability|Stat. An empty rune yields 0
    /// unless it is an origin rune.
    /// </summary>
    public GameRuneNode.RuneType GetRuneType()
    {
        // Starting from zero means no type bits are set until content adds them.
        GameRuneNode.RuneType type = 0;

        // figure out all the types this rune has for it's types buildd
        if (m_stanceIndependent)
            type = m_content.GetRuneType(type);
        else
            for (int i = 0; i < m_stances.m_stanceContents.Count; i++)
                type = m_stances.m_stanceContents[i].GetRuneType(type);

        // origin is a spceial type that allows for the rune to be placed anywhere
        if (m_originRune)
            type = BitmaskHelper.Set(type, GameRuneNode.RuneType.Origin);

        return type;
    }

    /// <summary>
    /// True if the node accepts this type, or accepts Origin, which then admits any type. Special
    /// runes skip the node check entirely.
    /// </summary>
    public bool ShouldAddType(DatabaseRuneNode node, GameRuneNode.RuneType type)
    {
        //hack for tutorials
        if (m_special)
            return true;

        // node can host this type or can this node host the origin
        return BitmaskHelper.IsSet(node.m_runeTypeRequirements, type) || BitmaskHelper.IsSet(node.m_runeTypeRequirements, GameRuneNode.RuneType.Origin);
    }

    /// <summary>
    /// Special runes match only on their one chosen special type; all others need at least one bit
    /// shared between the node's requirements and GetRuneType. A rune with no content and no origin
    /// flag gives 0 and can never attach.
    /// </summary>
    public bool CanAttachTo(DatabaseRuneNode node)
    {
        //special check
        if (m_special)
            return BitmaskHelper.IsSet(node.m_runeTypeRequirements, m_specialType);

        // we attempt to set this rune onto a node, if we have at least one in common then it's a valid
        return BitmaskHelper.IsAnySet(node.m_runeTypeRequirements, GetRuneType());
    }

    /// <summary>
    /// Whether or not the specified character can wear this rune (affects visual)
    /// </summary>
    /// <param name="m_currentCharacter"></param>
    /// <returns></returns>
    public bool IsValidCharacter(GameCharacter m_currentCharacter)
    {
        // An empty requirement list means every character may wear the rune.
        if (m_characterRequirements.Count > 0)
        {
            for (int i = 0; i < m_characterRequirements.Count; i++)
            {
                // the current character is a valid character to attach this rune to
                if (FoMGUID.IsID(m_characterRequirements[i], m_currentCharacter.character.ID))
                    return true;
            }
            // The list has entries but none matched this character.
            return false;
        }
        return true;
    }

    #region GETTERS

    /// <summary>
    /// Returns the type of this rune / node (for localization)
    /// </summary>
    /// <returns></returns>
    public LocalizationInfo GetRuneTypeDescription()
    {
        // Priority order is Origin, then Ability, Perk and Stat; a rune with several bits reports
        // only the first that matches.
        GameRuneNode.RuneType type = GetRuneType();

        if (BitmaskHelper.IsSet(type, GameRuneNode.RuneType.Origin))
            return DatabaseLoader.GlobalConversationSettings.m_runeLocalization.GetRune(GameRuneNode.RuneType.Origin, UtilityLocalizationData.BaseLocalization.Info.Name);

        if (BitmaskHelper.IsSet(type, GameRuneNode.RuneType.Ability))
            return DatabaseLoader.GlobalConversationSettings.m_runeLocalization.GetRune(GameRuneNode.RuneType.Ability, UtilityLocalizationData.BaseLocalization.Info.Name);

        if (BitmaskHelper.IsSet(type, GameRuneNode.RuneType.Perk))
            return DatabaseLoader.GlobalConversationSettings.m_runeLocalization.GetRune(GameRuneNode.RuneType.Perk, UtilityLocalizationData.BaseLocalization.Info.Name);

        if (BitmaskHelper.IsSet(type, GameRuneNode.RuneType.Stat))
            return DatabaseLoader.GlobalConversationSettings.m_runeLocalization.GetRune(GameRuneNode.RuneType.Stat, UtilityLocalizationData.BaseLocalization.Info.Name);

        //shouldnt get here
        return DatabaseLoader.GlobalConversationSettings.m_runeLocalization.GetBrokenNode(UtilityLocalizationData.BaseLocalization.Info.Name);
    }

    #endregion GETTERS

    #region ENUMS

    [System.Serializable]
    public class RuneStances
    {
        public List<RuneContent> m_stanceContents = new List<RuneContent>();
    }

    [System.Serializable]
    public class RuneContent
    {
        /// <summary>
        /// Color stance required (Red, Green, Blue)
        /// </summary>
        public int m_stance;

        /// <summary>
        /// References to required abilities, 0 for 'anything'
        /// </summary>
        public List<int> m_abilities = new List<int>();

        /// <summary>
        /// References to required perks, 0 for 'anything'
        /// </summary>
        public List<int> m_perks = new List<int>();

        /// <summary>
        /// The stats to bind to this rune / node
        /// </summary>
        public List<RuneStat> m_stats = new List<RuneStat>();

        /// <summary>
        /// Adds bits to the mask passed in rather than replacing it, so results build up across
        /// stances. Empty lists add nothing.
        /// </summary>
        public GameRuneNode.RuneType GetRuneType(GameRuneNode.RuneType typeMask)
        {
            if (m_abilities.Count > 0)
                typeMask = BitmaskHelper.Set(typeMask, GameRuneNode.RuneType.Ability);

            if (m_perks.Count > 0)
                typeMask = BitmaskHelper.Set(typeMask, GameRuneNode.RuneType.Perk);

            if (m_stats.Count > 0)
                typeMask = BitmaskHelper.Set(typeMask, GameRuneNode.RuneType.Stat);

            return typeMask;
        }
    }

    /// <summary>
    /// Stat bound to the rune for content stances
    /// </summary>
    [System.Serializable]
    public class RuneStat
    {
        /// <summary>
        /// A reference to the stat that will be affected (RED Damage, LIGHT Health, WEAPON Speed)
        /// </summary>
        public Stats.StatRef m_stat;

        /// <summary>
        /// The amount to affect it by via multiplier (1.5, 2.1, 0.3)
        /// </summary>
        public int m_statValue;
    }

    /// <summary>
    /// Content overrides
    /// </summary>
    [System.Serializable]
    public class RuneOverrideContent
    {
        public bool m_overrideCharacterVisual;
        public int m_visualCharacterID;

        /// <summary>
        /// If we're overriding the visual character, return the character ID
        /// </summary>
        /// <returns></returns>
        public int GetVisualCharacterOverride()
        {
            // Zero is returned when there is no override, so callers must treat 0 as "none".
            if (m_overrideCharacterVisual)
                return m_visualCharacterID;

            return 0;
        }
    }

    /// <summary>
    /// Weapon visual override for rune
    /// </summary>
    [System.Serializable]
    public class WeaponVisualOverride
    {
        /// <summary>
        /// The weapon type we are attempting to override
        /// </summary>
        public BaseWeapon.WeaponType m_weaponType;

        /// <summary>
        /// The weapon ID to override it with to change its visual (hat, sword, hammer)
        /// </summary>
        public int m_weaponID;
    }

    #endregion ENUMS
}

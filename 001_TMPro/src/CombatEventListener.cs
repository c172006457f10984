/*
 * Holds one serialized set of filters and decides whether a battle event matches them for a given
 * owner. The event's main type must first be set in m_combatEvents, and then each type gets its
 * own check. Begun and Finished match outright. Action_Performed, Action_Hit, Character_Ready and
 * Ability_Ready compare the event against the source's and target's relationship to the owner, the
 * ability, the traits, formulas, elements and the result. Each check tests its filters in turn
 * with BitmaskHelper and rejects on the first that fails, and any other main event never matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CombatEventListener
{
    /// <summary>
    /// Any skips ability filtering, Specific matches one ability ID, and Generic filters by traits.
    /// m_abilityType applies to Action_Performed and m_actionHitAbilityType applies to Action_Hit.
    /// </summary>
    public enum AbilityType
    {
        Any,
        Generic,
        Specific
    }

    /// <summary>
    /// Marked NonSerialized, so its value is not saved with the listener.
    /// </summary>
    [NonSerialized]
    public bool m_isExpanded;

    public BattleEvent.MainEvent m_combatEvents;

    public BattleEvent.ActionEvent m_actionEvents = BattleEvent.ActionEvent.All;
    public AbilityType m_abilityType = AbilityType.Any;
    /// <summary>
    /// Compared with FoMGUID.IsID against the performed ability's ID when m_abilityType is
    /// Specific.
    /// </summary>
    public int m_specificAbilityID;

    public AbilityType m_actionHitAbilityType = AbilityType.Generic;
    /// <summary>
    /// With a Specific Action_Hit ability, this also requires the result filters in IsResult.
    /// </summary>
    public bool m_advancedSpecific;
    public int m_specificActionHitAbilityID;


    public GameCharacter.CharacterType m_sourceType = GameCharacter.CharacterType.Any;
    public GameCharacter.CharacterType m_targetType = GameCharacter.CharacterType.Any;

    public BaseAbility.AbilityType m_actionTrait = BaseAbility.AbilityType.Any;

    public AbilityComponent.ModInfo.ModTrait m_modTrait = AbilityComponent.ModInfo.ModTrait.All;
    public BaseAbility.Formula m_formulas = BaseAbility.Formula.All;
    /// <summary>
    /// m_mode and m_hitType default to Damage and Normal, so a new listener tests hit results
    /// against those values.
    /// </summary>
    public AbilityResult.Mode m_mode = AbilityResult.Mode.Damage;
    public AbilityResult.HitType m_hitType = AbilityResult.HitType.Normal;
    /// <summary>
    /// When set, a hit matches only if its result applies death; when clear, death is not checked.
    /// </summary>
    public bool m_died;

    /// <summary>
    /// An empty list accepts any elements.
    /// </summary>
    public List<AbilityComponent.ModInfo.Element> m_elements = new List<AbilityComponent.ModInfo.Element>();

    public override string ToString()
    {
        // Example: two events set gives " : 2 events", one gives " : " followed by that event, and
        // none gives an empty string.
        BattleEvent.MainEvent[] getMainEvents = BitmaskHelper.GetAllSet(m_combatEvents);
        string abilityString = string.Empty;
        if (getMainEvents.Length > 1)
        {
            abilityString = " : " + getMainEvents.Length + " events";
        }
        else if (getMainEvents.Length == 1)
        {
            abilityString = " : " + getMainEvents[0];
        }
        return abilityString;
    }

    public bool DoEventListener(BattleCharacter owner, BattleEvent battleEvent)
    {
        return DoCombatEvents(owner, battleEvent);
    }

    bool DoCombatEvents(BattleCharacter owner, BattleEvent battleEvent)
    {
        if (BitmaskHelper.IsSet(m_combatEvents, battleEvent.mainEvent))
        {
            if (battleEvent.mainEvent == BattleEvent.MainEvent.Begun
                || battleEvent.mainEvent == BattleEvent.MainEvent.Finished)
            {
                // The outer check has already confirmed this bit, so these two events always
                // match.
                return BitmaskHelper.IsSet(m_combatEvents, battleEvent.mainEvent);
            }
            else if (battleEvent.mainEvent == BattleEvent.MainEvent.Action_Performed)
            {
                return DoActionPerformed(owner, battleEvent);
            }
            else if (battleEvent.mainEvent == BattleEvent.MainEvent.Action_Hit)
            {
                return DoActionHit(owner, battleEvent);
            }
            else if (battleEvent.mainEvent == BattleEvent.MainEvent.Character_Ready)
            {
                return DoCharacterReady(owner, battleEvent);
            }
            else if (battleEvent.mainEvent == BattleEvent.MainEvent.Ability_Ready)
            {
                return DoAbilityReady(owner, battleEvent);
            }
        }
        return false;
    }

    bool DoCharacterReady(BattleCharacter owner, BattleEvent battleEvent)
    {
        // The relationship is taken from the owner's view of the ready character and tested
        // against m_sourceType.
        if (BitmaskHelper.IsAnySet(m_sourceType, owner.gameCharacter.GetRelationship(battleEvent.character.gameCharacter)))
        {
            return true;
        }
        return false;
    }

    bool DoActionHit(BattleCharacter owner, BattleEvent battleEvent)
    {
        // The source and target relationships are checked before any ability filter, whichever
        // ability type is chosen.
        if (!BitmaskHelper.IsAnySet(m_sourceType, owner.gameCharacter.GetRelationship(battleEvent.result.source)))
        {
            return false;
        }

        if (!BitmaskHelper.IsAnySet(m_targetType, owner.gameCharacter.GetRelationship(battleEvent.result.hitCharacter)))
        {
            return false;
        }

        if (m_actionHitAbilityType == AbilityType.Generic)
        {
            if (!BitmaskHelper.IsAnySet(m_actionTrait, battleEvent.result.m_abilityType))
            {
                return false;
            }

            if (!BitmaskHelper.IsAnySet(m_modTrait, battleEvent.result.m_modTrait))
            {
                return false;
            }

            if (!BitmaskHelper.IsAnySet(m_formulas, battleEvent.result.m_formulas))
            {
                return false;
            }

            // Elements come from the result's ability component and go through the empty-means-any
            // rule.
            if (!IsAnySet(battleEvent.result.abilityComponent.GetElements()))
            {
                return false;
            }

            return IsResult(battleEvent.result);
        }
        else if (m_actionHitAbilityType == AbilityType.Specific)
        {
            // A hit with no ability cannot match a specific ID.
            if (battleEvent.result.m_ability == null)
            {
                return false;
            }

            if (!FoMGUID.IsID(battleEvent.result.m_ability.ID, m_specificActionHitAbilityID))
            {
                return false;
            }

            if (m_advancedSpecific)
            {
                return IsResult(battleEvent.result);
            }
            else
            {
                return true;
            }
        }
        else
        {
            // For Any, only the relationship checks above apply.
            return true;
        }
    }

    bool IsAnySet(List<AbilityComponent.ModInfo.Element> elements)
    {
        if (m_elements.Count == 0)
        {
            return true;
        }

        // Example: a filter list of A and B against event elements C and B matches on B, while
        // filter A against an empty event list does not.
        for (int i = 0; i < m_elements.Count; i++)
        {
            for (int j = 0; j < elements.Count; j++)
            {
                if (m_elements[i] == elements[j])
                {
                    return true;
                }
            }
        }

        return false;
    }

    bool DoAbilityReady(BattleCharacter owner, BattleEvent battleEvent)
    {
        if (!BitmaskHelper.IsAnySet(m_sourceType, owner.gameCharacter.GetRelationship(battleEvent.character.gameCharacter)))
        {
            return false;
        }

        if (!BitmaskHelper.IsAnySet(m_actionTrait, battleEvent.ability.m_abilityType))
        {
            return false;
        }

        // The target, modifier, formula and element filters apply only to targetable abilities;
        // otherwise the source and action trait alone decide.
        if (battleEvent.ability.IsTargetable)
        {
            bool isCorrect = false;
            // At least one target must have a relationship allowed by m_targetType, so an empty
            // target list rejects the ability.
            for (int i = 0; i < battleEvent.targets.Count; i++)
            {
                if (BitmaskHelper.IsAnySet(m_targetType, owner.gameCharacter.GetRelationship(battleEvent.targets[i].gameCharacter)))
                {
                    isCorrect = true;
                    break;
                }
            }

            if (!isCorrect)
            {
                return false;
            }

            if (!BitmaskHelper.IsAnySet(m_modTrait, battleEvent.ability.TargetComponent.GetTraitsEnum()))
            {
                return false;
            }

            if (!BitmaskHelper.IsAnySet(m_formulas, battleEvent.ability.TargetComponent.GetFormulasEnum()))
            {
                return false;
            }

            if (!IsAnySet(battleEvent.ability.TargetComponent.GetElements()))
            {
                return false;
            }
        }

        return true;
    }

    bool DoActionPerformed(BattleCharacter owner, BattleEvent battleEvent)
    {
        if (BitmaskHelper.IsSet(m_actionEvents, battleEvent.actionEvent))
        {
            // Uses the BattleCharacter relationship, whereas the other checks go through
            // gameCharacter.
            if (BitmaskHelper.IsAnySet(m_sourceType, owner.GetRelationship(battleEvent.character)))
            {
                // Only Ability actions go through IsAbility; every other action event set in
                // m_actionEvents matches on the source alone.
                if (battleEvent.actionEvent == BattleEvent.ActionEvent.Ability)
                {
                    if (IsAbility(battleEvent.ability))
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
        }
        return false;
    }

    bool IsAbility(BaseAbility baseAbility)
    {
        if (m_abilityType == AbilityType.Any)
        {
            return true;
        }
        else if (m_abilityType == AbilityType.Specific)
        {
            return FoMGUID.IsID(baseAbility.ID, m_specificAbilityID);
        }
        else
        {
            // Generic reuses m_actionTrait, the same trait filter used by Action_Hit and
            // Ability_Ready.
            return BitmaskHelper.IsAnySet(m_actionTrait, baseAbility.m_abilityType);
        }
    }

    bool IsResult(AbilityResult result)
    {
        if (!BitmaskHelper.IsAnySet(m_mode, result.mode))
        {
            return false;
        }

        if (!BitmaskHelper.IsAnySet(m_hitType, result.type))
        {
            return false;
        }

        if (m_died && !result.DoesApplyDeath())
        {
            return false;
        }

        return true;
    }
}

/*
 * A serializable filter that narrows which abilities, consumable items, acting characters, targets
 * and utility actions count as valid. While inactive, every check returns true. After Activate,
 * each check returns true only when the candidate appears in the matching serialized list.
 * Abilities, items, characters and targets are matched by ID through FoMGUID.IsID, and utility
 * actions by equality. Deactivate restores the permissive state, and the lists themselves are only
 * set through serialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BattleActionModifier
{
    /// <summary>
    /// Not serialized and starts false, so a freshly loaded modifier allows everything until
    /// Activate is called.
    /// </summary>
    bool m_isActive;

    [SerializeField]
    List<int> m_validTargets = new List<int>();
    [SerializeField]
    List<int> m_validCharacters = new List<int>();
    [SerializeField]
    List<int> m_validItems = new List<int>();
    [SerializeField]
    List<AbilityManager.UtilityAction> m_validUtilityActions = new List<AbilityManager.UtilityAction>();
    [SerializeField]
    List<int> m_validAbilities = new List<int>();

    public BattleActionModifier()
    {

    }

    public void Activate()
    {
        m_isActive = true;
    }

    public void Deactivate()
    {
        m_isActive = false;
    }

    public bool IsValid(BaseAbility ability)
    {
        if (m_isActive)
        {
            for (int i = 0; i < m_validAbilities.Count; i++)
            {
                // The list entry is passed first and the candidate's ID second; the other ID
                // checks keep the same order.
                if (FoMGUID.IsID(m_validAbilities[i], ability.ID))
                {
                    return true;
                }
            }

            // When active, an empty list rejects every ability.
            return false;
        }

        return true;
    }

    public bool IsValid(ConsumableItem item)
    {
        if (m_isActive)
        {
            for (int i = 0; i < m_validItems.Count; i++)
            {
                if (FoMGUID.IsID(m_validItems[i], item.ID))
                {
                    return true;
                }
            }

            return false;
        }

        return true;
    }

    public bool IsValidCharacter(BattleCharacter character)
    {
        if (m_isActive)
        {
            for (int i = 0; i < m_validCharacters.Count; i++)
            {
                // Characters and targets are both matched on gameCharacter.character.ID but
                // against separate lists, so a character can be allowed to act without being a
                // valid target, or the reverse.
                if (FoMGUID.IsID(m_validCharacters[i], character.gameCharacter.character.ID))
                {
                    return true;
                }
            }

            return false;
        }

        return true;
    }

    public bool IsValidTarget(BattleCharacter target)
    {
        if (m_isActive)
        {
            for (int i = 0; i < m_validTargets.Count; i++)
            {
                if (FoMGUID.IsID(m_validTargets[i], target.gameCharacter.character.ID))
                {
                    return true;
                }
            }

            return false;
        }

        return true;
    }

    public bool IsValid(AbilityManager.UtilityAction action)
    {
        if (m_isActive)
        {
            for (int i = 0; i < m_validUtilityActions.Count; i++)
            {
                // Utility actions are compared directly with ==, with no ID lookup.
                if (m_validUtilityActions[i] == action)
                {
                    return true;
                }
            }

            return false;
        }

        return true;
    }
}

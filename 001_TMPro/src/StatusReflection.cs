/*
 * Decides whether an incoming ability action matches this status's reflection filters at a given
 * reflect order. IsReflected first needs reflection switched on and the order to match. It then
 * applies each filter list that has entries, and an empty list places no limit on that property.
 * One match within a list is enough, but every non-empty list must match.
 */
using System;
using System.Collections.Generic;

//Class used to handle reflecting actions as well as ignoring actions on a character
//Applied to BaseStatus
[Serializable]
public class StatusReflection
{
    public bool m_doReflect;
    public enum ReflectOrder
    {
        Before_Hit,
        After_Hit,
    }
    public ReflectOrder m_reflectOrder;

    public List<BaseAbility.AbilityType> m_types = new List<BaseAbility.AbilityType>();
    public List<BaseAbility.ModifyStatType> m_modifyTypes = new List<BaseAbility.ModifyStatType>();
    public List<BaseAbility.Formula> m_formulaTypes = new List<BaseAbility.Formula>();
    public List<BaseAbility.ModifyStatFormula> m_formulas = new List<BaseAbility.ModifyStatFormula>();
    public List<AbilityComponent.ModInfo.Element> m_elements = new List<AbilityComponent.ModInfo.Element>();
    public List<AbilityComponent.ModInfo.ModTrait> m_traits = new List<AbilityComponent.ModInfo.ModTrait>();

    /// <summary>
    /// Example: with only one type in m_types and every other list empty, any action of that type
    /// is reflected whatever its elements; an action of another type returns false at the first
    /// filter.
    /// </summary>
    public bool IsReflected(AbilityAction action, ReflectOrder reflectOrder)
    {
        if (!m_doReflect)
        {
            return false;
        }
        if (m_reflectOrder != reflectOrder)
        {
            return false;
        }
        if (m_types.Count > 0)
        {
            BaseAbility.AbilityType actionType = action.GetAbilityType();
            bool IsType = false;
            for (int j = 0; j < m_types.Count; j++)
            {
                if (actionType == m_types[j])
                {
                    IsType = true;                    
                }
            }
            if(!IsType)
            {
                return false;
            }
        }
        if (m_formulaTypes.Count > 0)
        {
            // All formulas reported by the component are compared, so sharing one formula is
            // enough.
            List<BaseAbility.Formula> formulaTypes = action.abilityComponent.GetFormuals();

            if (!ContainsAnySameElement(formulaTypes, m_formulaTypes))
            {
                return false;
            }
        }
        if (m_elements.Count > 0)
        {
            List<AbilityComponent.ModInfo.Element> elements = action.abilityComponent.GetElements();

            if (!ContainsAnySameElement(elements, m_elements))
            {
                return false;
            }
        }
        if(m_modifyTypes.Count > 0)
        {
            // Only the stat attack's single modify type is compared, unlike the list-based
            // filters.
            BaseAbility.ModifyStatType modifyType = action.abilityComponent.m_statAttack.m_modifyStatType;

            bool IsType = false;
            for (int j = 0; j < m_modifyTypes.Count; j++)
            {
                if (modifyType == m_modifyTypes[j])
                {
                    IsType = true;
                }
            }
            if (!IsType)
            {
                return false;
            }
        }
        if (m_traits.Count > 0)
        {
            List<AbilityComponent.ModInfo.ModTrait> traits = action.abilityComponent.GetTraits();

            if (!ContainsAnySameElement(traits, m_traits))
            {
                return false;
            }
        }
        return true;
    }


    /// <summary>
    /// Compares every pair with Equals and stops at the first match; if either list is empty it
    /// returns false.
    /// </summary>
    private bool ContainsAnySameElement<T>(List<T> list1, List<T> list2)
    {
        for (int i = 0; i < list1.Count; i++)
        {
            for (int j = 0; j < list2.Count; j++)
            {
                if (list1[i].Equals(list2[j]))
                {
                    return true;
                }
            }
        }
        return false;
    }
}

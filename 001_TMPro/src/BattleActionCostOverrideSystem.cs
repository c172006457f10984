/*
 * Maps action costs, utility actions and ability IDs to replacement costs for a status. Each of
 * the three float lookups scans its own list of ActionCostOverride entries, and the two GetCost
 * overloads map a utility action or an ability ID to a different ActionCost. Every lookup returns
 * the first matching entry, so a later duplicate key is never reached. A miss returns false and
 * sets the out value to 0 or ActionCost.Non.
 */
using System;
using System.Collections.Generic;

//Data driven system to handle changing action costs
[Serializable]
public class BattleActionCostOverrideSystem
{
    //Handle change cost to movement cost by file

    public List<ActionCostOverride> m_actionCosts = new List<ActionCostOverride>();
    /// <summary>
    /// Same entry type as m_actionCosts but read only by GetActionAbilityCost, so ability costs and
    /// plain action costs are replaced separately.
    /// </summary>
    public List<ActionCostOverride> m_actionAbilityCosts = new List<ActionCostOverride>();
    public List<AbilityCostOverride> m_abilityCosts = new List<AbilityCostOverride>();

    public List<ActionCostOverride> m_actionUtilityCosts = new List<ActionCostOverride>();
    /// <summary>
    /// Read by the utility-action GetCost overload, which picks the cost category for a utility
    /// action.
    /// </summary>
    public List<UtilityCostOverride> m_utilityCosts = new List<UtilityCostOverride>();

    [Serializable]
    public class ActionCostOverride
    {
        public BattleAction.ActionCost m_actionCost;
        public float m_newCost;
    }

    [Serializable]
    public class UtilityCostOverride
    {
        public AbilityManager.UtilityAction m_utilityAction;
        public BattleAction.ActionCost m_actionCost;
    }

    [Serializable]
    public class AbilityCostOverride
    {
        public int m_abilityID;
        public BattleAction.ActionCost m_actionCost;
    }

    /// <summary>
    /// Example: entries (X, 2.5) then (X, 4) return true with 2.5 for X; an empty list returns
    /// false with costValue 0.
    /// </summary>
    public bool GetActionCost(BattleAction.ActionCost actionCost, out float costValue)
    {
        for (int i = 0; i < m_actionCosts.Count; i++)
        {
            if (m_actionCosts[i].m_actionCost == actionCost)
            {
                costValue = m_actionCosts[i].m_newCost;
                return true;
            }
        }
        costValue = 0;
        return false;
    }
    public bool GetActionAbilityCost(BattleAction.ActionCost actionCost, out float costValue)
    {
        for (int i = 0; i < m_actionAbilityCosts.Count; i++)
        {
            if (m_actionAbilityCosts[i].m_actionCost == actionCost)
            {
                costValue = m_actionAbilityCosts[i].m_newCost;
                return true;
            }
        }
        costValue = 0;
        return false;
    }
    public bool GetActionUtilityCost(BattleAction.ActionCost actionCost, out float costValue)
    {
        for (int i = 0; i < m_actionUtilityCosts.Count; i++)
        {
            if (m_actionUtilityCosts[i].m_actionCost == actionCost)
            {
                costValue = m_actionUtilityCosts[i].m_newCost;
                return true;
            }
        }
        costValue = 0;
        return false;
    }




    public bool GetCost(AbilityManager.UtilityAction utilityAction, out BattleAction.ActionCost actionCost)
    {
        for (int i = 0; i < m_utilityCosts.Count; i++)
        {
            if (m_utilityCosts[i].m_utilityAction == utilityAction)
            {
                actionCost = m_utilityCosts[i].m_actionCost;
                return true;
            }
        }
        actionCost = BattleAction.ActionCost.Non;
        return false;
    }


    /// <summary>
    /// Ability IDs are matched with FoMGUID.IsID, while the enum lookups use ==.
    /// </summary>
    public bool GetCost(int abilityID, out BattleAction.ActionCost actionCost)
    {
        for (int i = 0; i < m_abilityCosts.Count; i++)
        {
            if (FoMGUID.IsID(m_abilityCosts[i].m_abilityID, abilityID))
            {
                actionCost = m_abilityCosts[i].m_actionCost;
                return true;
            }
        }
        actionCost = BattleAction.ActionCost.Non;
        return false;
    }
}

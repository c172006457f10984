/*
 * Holds the per-battle use counter and charge level of one database ability and decides whether it
 * can be used. Charges build up through Charge, Use clears them, and a matching hit or status
 * clears them early.
 */
using UnityEngine;

public class BattleAbility
{
    /// <summary>
    /// Set once in the constructor and used to fetch the ability asset from DatabaseLoader.
    /// </summary>
    int m_abilityID;
    /// <summary>
    /// Counts uses and is not reset anywhere in this class, so a use limit holds for the object's
    /// whole life.
    /// </summary>
    int m_counter;
    int m_charge;
    BaseAbility m_ability;

    public BattleAbility(int id)
    {
        m_abilityID = id;
        m_ability = DatabaseLoader.Abilities.GetAsset(m_abilityID);
    }
    public BaseAbility Ability
    {
        get
        {
            return m_ability;
        }
    }

    /// <summary>
    /// Blocks use when counting is on and the limit is reached, or when charging is required and
    /// too few charges are stored. With m_requiredCharges 3 and m_charge 2 this returns false.
    /// </summary>
    public bool CanUse
    {
        get
        {
            if (Ability.m_counter.m_doCount)
            {
                if (m_counter >= Ability.m_counter.m_maximumCount)
                {
                    return false;
                }
            }
           
            if(Ability.m_charger.m_chargeType == AbilityCharger.ChargeType.Requires_Charging)
            {
                if(m_charge < Ability.m_charger.m_requiredCharges)
                {
                    return false;
                }
            }

            //if not cheked anything then it should be able to use
            return true;
        }
    }

    public void Use()
    {
        m_charge = 0;
        m_counter++;
    }

    /// <summary>
    /// Returns whether the threshold is met after adding one charge. With 3 required, the third
    /// call returns true.
    /// </summary>
    public bool Charge()
    {
        m_charge++;
        return m_charge >= Ability.m_charger.m_requiredCharges;
    }

    /// <summary>
    /// An ability with no charger is never interrupted.
    /// </summary>
    public void HitByAbility(BaseAbility ability)
    {
        if(m_ability.m_charger != null)
        {
            if (m_ability.m_charger.m_interruptions.InterruptedBy(ability))
            {
                Interrupt();
            }
        }

    }

    public void StatusInflicted(BaseStatus status)
    {
        if (m_ability.m_charger != null)
        {
            if (m_ability.m_charger.m_interruptions.InterruptedBy(status))
            {
                Interrupt();
            }
        }
    }

    void Interrupt()
    {
        m_charge = 0;
    }
}

/*
 * Serializable charge, flee and charge-interruption settings. Only ChargesAbility and the two
 * InterruptedBy overloads hold logic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AbilityCharger
{
	public enum ChargeType
	{
		Non,
		Requires_Charging,
		Charges_Ability
	}

	
	public ChargeType m_chargeType;
	public int m_chargeAbilityID;
	public int m_requiredCharges = 0;
	public BattlePromptSelection m_chargingMessage;
	public BattlePromptSelection m_chargedMessage;
	public AbilityChargerInterruption m_interruptions;

	public bool ChargesAbility
	{
		get
		{
			return m_chargeType == ChargeType.Charges_Ability;
		}
	}
}

[Serializable]
public class AbilityFlee
{
	public enum FleeType
	{
		None,
		Flee,
		Feign_Death
	}

	
	public FleeType m_fleeType;
	public BattlePromptSelection m_fleeMessage;
	public BattlePromptSelection m_failedMessage;

}

[Serializable]
public class AbilityChargerInterruption
{
	public bool m_canBeInterrupted;
	public List<int> m_interruptAbilities = new List<int>();
	public List<int> m_interruptStatuses = new List<int>();

	/// <summary>
	/// Both overloads only test whether the ID is in their list, and m_canBeInterrupted is not read
	/// here. Passing a null ability or status throws, because ID is dereferenced.
	/// </summary>
	public bool InterruptedBy(BaseAbility ability )
	{
		return m_interruptAbilities.Contains(ability.ID);
	}

	public bool InterruptedBy(BaseStatus status)
	{
		return m_interruptStatuses.Contains(status.ID);
	}
}

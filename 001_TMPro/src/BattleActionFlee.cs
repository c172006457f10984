/*
 * Makes one or more characters flee by adding one flee task per target, all sharing the same flee
 * info, and is charged as the Flee utility action. By default the only target is the source.
 */
using UnityEngine;
using System.Collections.Generic;


public class BattleActionFlee : BattleActionCharacter
{
	private AbilityFlee m_fleeInfo;
	private List<BattleCharacter> m_targets = new List<BattleCharacter>(); 
	
	public BattleActionFlee(BattleCharacter source, AbilityFlee.FleeType fleeType) : base(source, AbilityManager.UtilityAction.Flee)
	{
		m_targets.Add(source);

		m_fleeInfo = new AbilityFlee();
		m_fleeInfo.m_fleeType = fleeType;
		// Only Flee and Feign_Death get a message from global settings; any other flee type leaves
		// the message unset.
		if(m_fleeInfo.m_fleeType == AbilityFlee.FleeType.Flee)
		{
			m_fleeInfo.m_fleeMessage = GlobalSettings.Instance.battle.m_fleeMessage;
		}
		else if(m_fleeInfo.m_fleeType == AbilityFlee.FleeType.Feign_Death)
		{
			m_fleeInfo.m_fleeMessage = GlobalSettings.Instance.battle.m_partyFeignedDeathMessage;
		}
	}

	public BattleActionFlee(BattleCharacter source, AbilityFlee fleeInfo) : base(source, AbilityManager.UtilityAction.Flee)
	{
		m_targets.Add(source);
		m_fleeInfo = fleeInfo;
		
	}

	public BattleActionFlee(BattleCharacter source, List<BattleCharacter> targets, AbilityFlee fleeInfo) : base(source, AbilityManager.UtilityAction.Flee)
	{
		// The caller's list replaces the default one, so the source is affected only if that list
		// contains it.
		m_targets = targets;
		m_fleeInfo = fleeInfo;
		
	}
	
	protected override void Execute ()
	{
		for (int i = 0; i < m_targets.Count; i++)
		{
			AddNewTask(new BattleTaskFlee(m_targets[i], m_fleeInfo));
		}
	}
	
	public override string ToString ()
	{
		return "Flee!";
	}

	public override bool IsValid()
	{
		return Character != null;
	}
}

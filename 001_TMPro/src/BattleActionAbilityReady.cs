/*
 * Prepares an ability before it resolves: it fires a battle event for the character, ability and
 * targets, then queues a BattleActionAbility with the same data on the turn manager, so the
 * ability itself runs as a later action. It is valid only while the character is active.
 */
using System.Collections.Generic;

public class BattleActionAbilityReady : BattleActionCharacter
{	
	public BaseAbility m_ability;
	public List<BattleCharacter> m_targets;
	
	public BattleActionAbilityReady(BattleCharacter character, BaseAbility ability) : base(character)
	{
		m_ability = ability;
	}

	public BattleActionAbilityReady(BattleCharacter character, BaseAbility ability, BattleCharacter[] targets) : this(character, ability)
	{
		m_targets = new List<BattleCharacter>();
		// Null entries are dropped, so {A, null, B} becomes [A, B], and that filtered list is also
		// stored as the ability manager's last player targeted group.
		for(int i = 0; i < targets.Length; i++)
		{
			if(targets[i] != null)
			{
				m_targets.Add(targets[i]);
			}
		}

		GameManager.BattleManager.abilityManager.LastPlayerTargetedGroup = m_targets;
	}
	
	public BattleActionAbilityReady(BattleCharacter character, BaseAbility ability, List<BattleCharacter> targets) : this(character, ability)
	{		
		m_targets = targets;
	}

	public BattleActionAbilityReady(BattleCharacter character, BaseAbility ability, BattleCharacter target) : this(character, ability)
	{
		m_targets = new List<BattleCharacter>();
		m_targets.Add(target);
	}
	
	protected override void Execute ()
	{
		GameManager.BattleManager.DoBattleEvent(this.Character, m_ability, m_targets);
		BattleManager.Instance.turnManager.AddAction(new BattleActionAbility(Character, m_ability, m_targets));
	}

	public override bool IsValid()
	{
		return Character != null && Character.IsActive;
	}
}

/*
 * Turns a character's chosen ability into a battle action. On execution it records the use.
 * Outside the battle test state it also announces the ability and spends the character's
 * resources. It then adds a targeted or self ability task, depending on whether the ability takes
 * targets. The time cost comes from the ability through the base constructor, and completion marks
 * the character's turn as performed.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleActionAbility : BattleActionCharacter
{		
	public BaseAbility ability;
		
	public List<BattleCharacter> targets;
	
	public BattleActionAbility(BattleCharacter character, BaseAbility ability) : base(character, ability)
	{
		this.ability = ability;
	}

	public BattleActionAbility(BattleCharacter character, BaseAbility ability, List<BattleCharacter> targets) : this(character, ability)
	{
		this.targets = targets;
	}

	/// <summary>
	/// Wraps the single target in a one-element list so it follows the same path as the list
	/// constructor.
	/// </summary>
	public BattleActionAbility(BattleCharacter character, BaseAbility ability, BattleCharacter target) : this(character, ability, new List<BattleCharacter>{ target})
	{

	}
	
	private static ActionCost GetAbilityCost(BattleCharacter character, BaseAbility ability)
	{		
		ActionCost actionCost = ActionCost.Non;
		if (!character.gameCharacter.statuses.GetAbilityCost (ability.ID, out actionCost))
		{
			actionCost = ability.m_timeCost;
		}
		return actionCost;
	}
	
	protected override void Execute ()
	{
		Character.BattleAbilities.Use(ability.ID);

		// In the battle test state the prompt and resource spending are skipped, but the use
		// recorded above still happens.
		if(GameManager.CurrentGameState !=  GameManager.GameState.BattleTest)
		{
			GameManager.BattleManager.promptManager.AbilityUsed(ability, Character.gameCharacter);
			Character.UseResources(ability);
		}
				
		if(ability.IsTargetable)
		{
			AddNewTask(new BattleTaskTargetAbility(Character, ability, targets));
		}
		else
		{
			AddNewTask(new BattleTaskSelfAbility(Character, ability));
		}
	}

	protected override void Completed ()
	{		
		
		base.Completed ();
		
		Character.PerformedTurn();
	}
	
	public override string ToString ()
	{
		return Character.Name + ": Uses ability: " + ability.Name;
	}

	public override bool IsValid()
	{
		return Character != null && !Character.IsDead;
	}
}

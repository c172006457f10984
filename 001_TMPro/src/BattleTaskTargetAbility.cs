/*
 * Runs an ability against a list of targets. It drops targets that cannot be hit, resolves every
 * result up front, and hands the results to a perform task alongside a self-hit task. When the
 * perform task climaxes, a battle event with the results fires and this task completes, ending
 * once its subtasks have finished. If no targets are given, AI targeting picks them.
 */
using System.Collections.Generic;
using UnityEngine;


public class BattleTaskTargetAbility : BaseBattleTask
{
	private BattleCharacter m_character;
	private BaseAbility m_ability;
	private List<BattleCharacter> m_targets;

	private TargetResults targetResults;
	
	
	public BattleTaskTargetAbility(BattleCharacter character, BaseAbility ability, List<BattleCharacter> targets)
	{
		m_character = character;
		m_ability = ability;
		m_targets = targets;

		// A null or empty list falls back to AI targets; BattleActionFinalAttack relies on this by
		// passing null.
		if(m_targets == null || m_targets.Count == 0)
		{
			m_targets = AbilityManager.GetAITargets(ability, character);
		}
	}

	protected override void ExecuteTask ()
	{
		List<BattleCharacter> battleTargets= new List<BattleCharacter>();
		for(int i = 0; i < m_targets.Count; i++)
		{
			BattleCharacter hitCharacter = CanHitCharacter(m_targets[i], m_ability);
			if(hitCharacter != null)
			{
				battleTargets.Add(hitCharacter);
			}
		}

		// Results must exist before the perform task is built, because it receives targetResults
		// at construction.
		CalculateResult(battleTargets);

		BattleTaskPerformAbility abilityTask = new BattleTaskPerformAbility(m_character, m_ability, targetResults);
		abilityTask.RegisterClimaxHandler(Finish);

		NewSubTask(abilityTask);
		NewSubTask(new BattleTaskHitSelfAbility(m_character, m_ability));
	}

	void Finish(BaseBattleTask task)
	{		
		GameManager.BattleManager.DoBattleEvent(m_character, m_ability, targetResults);
		TaskComplete();
	}
		
	// Big block of logic that determines the damage for each character hit by an ability (must happen before dmg task)
	private void CalculateResult(List<BattleCharacter> battleTargets)
	{
		targetResults = new TargetResults();
		
		if(m_ability.components.Count == 0)
		{
			return;
		}

		for(int targetIndex = 0; targetIndex < battleTargets.Count; targetIndex++)
		{
			BattleCharacter target = battleTargets[targetIndex];

			AbilityComponent component = m_ability.GetComponentForCharacter(m_character.gameCharacter);
			// The component is chosen per caster, so it is the same for every target, and the
			// count passed is from the original list: three chosen targets with one unhittable
			// still pass 3.
			AbilityAction action = new AbilityAction(m_character.gameCharacter, target.gameCharacter, component, m_targets.Count, m_ability);
			AbilityResult abilityResult = AbilityResolver.ResolveAbility(action);

			targetResults.Add(battleTargets[targetIndex], abilityResult);
		}

		if(m_ability.UseSelfComponent)
		{
			// If the self component's requirements are not met, only the self result is skipped;
			// the target results already added are kept.
			if(m_ability.m_selfComponent.m_characterRequirements.HasRequirements() && !m_ability.m_selfComponent.m_characterRequirements.IsRequirementMet(m_character.gameCharacter))
				return;
			
			AbilityAction action = new AbilityAction(m_character.gameCharacter, m_character.gameCharacter, m_ability.m_selfComponent, 1, m_ability );
			AbilityResult abilityResult = AbilityResolver.ResolveAbility(action);
			targetResults.Add(m_character, abilityResult);
		}	
	}

	//Stores the data needed to process target results
	public class TargetResults
	{
		/// <summary>
		/// Parallel lists: the same index in both refers to one hit, and Add keeps them in step.
		/// </summary>
		List<BattleCharacter> targets;
		List<AbilityResult> results;

		public bool m_visualsOnly; 

		public TargetResults()
		{
			targets = new List<BattleCharacter>();
			results = new List<AbilityResult>();
		}

		public TargetResults(TargetResults targetResults)
		{
			// The copy shares the other instance's lists, so adding to either one adds to both;
			// m_visualsOnly is not copied.
			targets = targetResults.Targets;
			results = targetResults.Results;
		}

		public void Add(BattleCharacter target, AbilityResult result)
		{
			targets.Add(target);
			results.Add(result);
		}

		public TargetResult this[int index]
		{
			get
			{
				// Each access builds a new TargetResult carrying the collection's current
				// m_visualsOnly.
				return new TargetResult(targets[index], results[index], m_visualsOnly);
			}
		}

		public int SuccessRate
		{
			get
			{
				int rate = 0;
				if(results.Count > 0)
				{
					for(int i = 0; i < results.Count; i++)
					{
						rate += results[i].m_successValue;
					}
					// Truncated integer average of success values: 50, 75 and 80 sum to 205 and
					// give 68; empty results give 0.
					rate = (int)((float)rate / (float)results.Count);
				}
				
				return rate;
			}
		}

		public int Count
		{
			get
			{
				return targets.Count;
			}
		}

		public List<BattleCharacter> Targets
		{
			get
			{
				return targets;
			}
		}

		public List<AbilityResult> Results
		{
			get
			{
				return results;
			}
		}
	}

	public class TargetResult
	{
		public BattleCharacter target;
		public AbilityResult result;
		public bool m_visualsOnly;

		public TargetResult(BattleCharacter target, AbilityResult result, bool visualsOnly)
		{
			this.target = target;
			this.result = result;
			m_visualsOnly = visualsOnly;
		}
	}


	private BattleCharacter CanHitCharacter(BattleCharacter character, BaseAbility ability)
	{
		// Returns the character only if it is non-null and can be hit by this caster with this
		// ability; otherwise it returns null, which the caller drops.
		if(character != null && character.CanBeHit(m_character, ability))
		{
			return character;
		}
		return null;
	}
}

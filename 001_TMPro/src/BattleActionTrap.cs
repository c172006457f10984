/*
 * Springs a trap component on a character. It plays the ability's action animation and starts a
 * one-second timer, and the component is resolved and its hit shown only when that timer
 * completes. The hit then follows the same effect-or-direct path as the damage-over-time action,
 * but every result task is built with a null source.
 */
using UnityEngine;

public class BattleActionTrap : BattleActionCharacter
{
	BaseAbility m_ability;
	AbilityComponent m_trapComponent;
	AbilityResult m_savedResult;
	BaseStatus m_statusSource;
	BattleCharacter m_source;

	public BattleActionTrap(BattleCharacter target, BattleCharacter source, BaseAbility ability, AbilityComponent abilityComponent, BaseStatus statusSource) : base(target)
	{
		m_source = source;
		m_ability = ability;
		m_trapComponent = abilityComponent;
		m_statusSource = statusSource;
	}
	
	protected override void Execute ()
	{
		AddNewTask(new BattleTaskActionAnimation(Character, m_ability.actionAnimation));
		
		BattleTaskTimer trapTimer = new BattleTaskTimer(1.0f);
		trapTimer.RegisterCompleteHandler(DoDoTEffect);
		AddNewTask(trapTimer);
	}

	private void DoDoTEffect(BaseBattleTask task)
	{
		// Resolution waits for the timer, so the outcome is computed one second after the
		// animation started; m_source is dereferenced here and must not be null.
		m_savedResult =  AbilityResolver.ResolveAbility(new AbilityAction(m_source.gameCharacter, Character.gameCharacter, m_trapComponent, 1, m_statusSource));

		if(m_trapComponent.m_visuals.m_useVisuals && !FoMGUID.IsEmpty(m_trapComponent.m_visuals.m_particleEffectID))
		{
			Vector3 spawnSource = Character.view.GetHitPosition(m_trapComponent.m_visuals.m_targetHitSocket);
			
			BattleTaskEffect effect = new BattleTaskEffect(m_trapComponent.m_visuals.m_particleEffectID, spawnSource, Character.currentSlot.transform.rotation);
			effect.RegisterClimaxHandler(OnHit);
			effect.RegisterSimpleHitHandler(SimpleHit);
			AddNewTask(effect);
		}
		else
		{
			OnHit(null);
		}

	}

	private void SimpleHit()
	{
		BattleTaskResult hitTask = new BattleTaskResult(null, Character, m_savedResult, m_trapComponent.m_visuals.m_useVisuals, false);
		AddNewTask(hitTask);
	}

	private void OnHit(BaseBattleTask effect)
	{
		BattleTaskResult hitTask = new BattleTaskResult(null, Character, m_savedResult, m_trapComponent.m_visuals.m_useVisuals);
		AddNewTask(hitTask);
	}

	public override bool IsValid()
	{
		return Character != null;
	}
}

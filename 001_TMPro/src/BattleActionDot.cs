/*
 * Applies one tick of an ability component to a character, resolving the result at once and then
 * showing it. If the component uses visuals with a particle effect, the hit is shown through an
 * effect task whose climax or simple hit adds a result task. Otherwise the result task is added
 * immediately. The source may be null, in which case the action is resolved with no source
 * character.
 */
using UnityEngine;

public class BattleActionDot : BattleActionCharacter
{
	AbilityComponent m_component;
	BattleCharacter m_source;
	AbilityResult savedResult;
	BaseStatus m_statusSource;
	LocalizationInfo m_actionName;

	public BattleActionDot(BattleCharacter target, BattleCharacter source, AbilityComponent abilityComponent, BaseStatus statusSource, LocalizationInfo actionName = null) : base(target)
	{	
		m_component = abilityComponent;
		m_source = source;
		m_statusSource = statusSource;
		m_actionName = actionName;
	}

	protected override void Execute ()
	{
		AbilityAction action;

		if(m_source != null)
		{
			action = new AbilityAction(m_source.gameCharacter, Character.gameCharacter, m_component, 1, m_statusSource);
		}
		else
		{
			action = new AbilityAction(null, Character.gameCharacter, m_component, 1, m_statusSource);
		}
		// The result is resolved before any visuals play and kept in savedResult, so OnHit and
		// SimpleHit both display this same outcome.
		savedResult = AbilityResolver.ResolveAbility(action);

		if(m_component.m_visuals.m_useVisuals && !FoMGUID.IsEmpty(m_component.m_visuals.m_particleEffectID))
		{
			Vector3 spawnSource = Character.view.GetHitPosition(m_component.m_visuals.m_targetHitSocket);

			BattleTaskEffect effect = new BattleTaskEffect(m_component.m_visuals.m_particleEffectID, spawnSource, Character.currentSlot.transform.rotation);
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
		// Same as OnHit but passes false as the last argument and spawns no pop-up text.
		BattleTaskResult hitTask = new BattleTaskResult(m_source, Character, savedResult, m_component.m_visuals.m_useVisuals, false);
		AddNewTask(hitTask);
	}

	private void OnHit(BaseBattleTask effect)
	{
		
		BattleTaskResult hitTask = new BattleTaskResult(m_source, Character, savedResult, m_component.m_visuals.m_useVisuals);
		AddNewTask(hitTask);

		if(m_actionName != null && Character.view != null)
		{
			GameManager.TextManager.PopUpText.SpawnText(Character.view, Character.view.VisualCharacter.GetDamageNumberPosition(), BattleOutput.OutputType.Status_Negative, BattleDamagePrompt.MovementType.Swirl, m_actionName, null, 1.0f);
		}
	}

	public override string ToString ()
	{
		return Character.Name + ": Hit By Component";
	}

	public override bool IsValid()
	{
		return Character != null && !Character.IsDead;
	}
}

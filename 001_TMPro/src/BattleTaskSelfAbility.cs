/*
 * Plays an ability aimed at the caster. It starts the ability camera, emote, action animation and
 * source effect as subtasks, and the animation's climax adds the self-hit task. TaskComplete is
 * called right away, but the task only ends after all of its subtasks have finished, including the
 * hit added at climax. When the animation completes, the character returns to the Normal emote.
 */
using UnityEngine;

public class BattleTaskSelfAbility : BaseBattleTask
{
	private BattleCharacter m_character;
	private BaseAbility m_ability;
	
	public BattleTaskSelfAbility(BattleCharacter character, BaseAbility ability)
	{
		m_character = character;
		m_ability = ability;
	}
	
	protected override void ExecuteTask ()
	{
		NewSubTask(new BattleTaskAbilityCamera(m_ability, BattleCameraManager.CameraControlSettings.State.Start));
		
		// pre-animation effect should just invoke straight away (ex. shaking his first)
		NewSubTask(new BattleTaskEmote(m_character, m_ability.actionEmote));
		BattleTaskActionAnimation abilityActionAnimation = new BattleTaskActionAnimation(m_character, m_ability.actionAnimation);
		abilityActionAnimation.RegisterClimaxHandler(StartHitAbility);
		abilityActionAnimation.RegisterCompleteHandler(ActionAnimationComplete);
		abilityActionAnimation.RegisterSimpleClimaxHandler(SimpleHit);
		NewSubTask(abilityActionAnimation);
		NewSubTask(new BattleTaskEffect(m_ability.actionEffectID, m_character.view.VisualCharacter.Sockets.GetSocket(m_ability.sourceEffectSocket)));
		
		TaskComplete();
	}
	
	private void StartHitAbility(BaseBattleTask task)
	{
		NewSubTask(new BattleTaskHitSelfAbility(m_character, m_ability));
		TaskComplete();
	}
	
	private void ActionAnimationComplete(BaseBattleTask task)
	{
		NewSubTask(new BattleTaskEmote(m_character, EmoteSystem.EmoteType.Normal));
	}
	
	private void SimpleHit(BaseBattleTask task)
	{
		
	}
}

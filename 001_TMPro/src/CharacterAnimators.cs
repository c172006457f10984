/*
 * Drives a character's animator through its VisualCharacter: it picks the animator controller (the
 * actor controller or a weapon set's controller), sets idle flags, plays battle, hit, gesture and
 * idle clips, and plays the matching audio. One play state, Playing or None, is set whenever a
 * clip, transition or behaviour starts. AnimationComplete resets it when the main animation
 * reports completion or a behaviour ends. The Subscribe methods pass handlers to the main
 * animation only while that state is Playing and an animation exists; otherwise most of them call
 * the handler at once, so callers can wait for completion the same way whether or not anything
 * played. Init must run before any member that reaches the visual character, and StartBattle or
 * TransitionTo must set a weapon set before the battle-clip and idle methods read it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterAnimators : MonoBehaviour
{
    private VisualCharacter m_visualCharacter;

    /// <summary>
    /// None until a clip, transition or behaviour starts, and back to None once AnimationComplete
    /// runs; every Subscribe method checks it.
    /// </summary>
    private AnimationPlayState m_animationPlayState;

    /// <summary>
    /// Read by HasAnimation, SetIdle and the battle-clip playback, so it must be set by StartBattle
    /// or TransitionTo before those run.
    /// </summary>
    private CharacterWeaponSets.WeaponSet m_currentWeaponSet;

    private float m_currentMoveSpeed;

    /// <summary>
    /// Set only by Init; OnEnable replays the actor idle only when this is true, because
    /// m_visualCharacter is unset before Init.
    /// </summary>
    private bool m_init;

    private CharacterAnimation.AnimationEvent m_onBehavioursStartComplete;

    private CharacterAnimation.AnimationEvent m_onBehaviourEndComplete;

    private const int m_endBehaviourTriggerHash = 0;

    /// <summary>
    /// Updated by UpdateActorIdle so that OnEnable can restore the same actor idle after the
    /// component is disabled and enabled again.
    /// </summary>
    private CutsceneActor.Idles m_currentIdle = CutsceneActor.Idles.Normal;

    /// <summary>
    /// Re-applies the last actor idle on re-enable; if the character lacks that idle,
    /// PlayAnimation(Idles) returns false and changes nothing.
    /// </summary>
    private void OnEnable()
	{
		if (m_init)
		{
            PlayAnimation(m_currentIdle);
		}
	}

	public void Init(VisualCharacter character)
	{
		m_init = true;
		m_visualCharacter = character;
	}

	/// <summary>
	/// Differs from InitAsActor only in the value written to the actor-mode bool: false here, true
	/// there. The controller is swapped only when a Character is present.
	/// </summary>
	public void InitAsController()
	{
		if (m_visualCharacter.Character)
		{
			SetController(m_visualCharacter.Character.actorController);
		}
		SetBool(AnimationManager.GetActorMode(), value: false);
	}

	public void InitAsActor()
	{
		if (m_visualCharacter.Character)
		{
			SetController(m_visualCharacter.Character.actorController);
		}
		SetBool(AnimationManager.GetActorMode(), value: true);
	}

	/// <summary>
	/// A null weapon set is replaced by a new unarmed set, so later reads of
	/// m_currentWeaponSet.info always find a set.
	/// </summary>
	public void StartBattle(CharacterWeaponSets.WeaponSet weaponSet)
	{
		if (weaponSet != null)
		{
			m_currentWeaponSet = weaponSet;
		}
		else
		{
			m_currentWeaponSet = new CharacterWeaponSets.WeaponSet(BaseWeapon.WeaponType.Unarmed);
		}
		// Unity's bool conversion on the object is false for a missing or destroyed visual
		// character; in that case the controller is not applied.
		if ((bool)m_visualCharacter)
		{
			SetController(m_currentWeaponSet.controller);
		}
	}

	/// <summary>
	/// An animated transition needs all four parts: a Character, its transition network, a new set
	/// that allows transitioning to, and a current set that allows transitioning from. Otherwise
	/// the new controller is applied directly and the idle is re-set. The Transition_From audio
	/// uses the old set, so the swap must come after it.
	/// </summary>
	public void TransitionTo(CharacterWeaponSets.WeaponSet newWeaponSet, AnimationManager.AnimationIdleType currentIdle)
	{
		if (m_visualCharacter.Character && m_visualCharacter.Character.weaponSets.m_transitionNetwork && newWeaponSet.m_transitionTo && m_currentWeaponSet.m_transitionFrom)
		{
			m_visualCharacter.VisualPart.AnimationsTransitionTo(m_currentWeaponSet, newWeaponSet, currentIdle, m_visualCharacter.Character.weaponSets.m_transitionNetwork);
			m_visualCharacter.CharacterAudio.PlayAudio(AnimationManager.BattleAnimation.Transition_From, m_currentWeaponSet);
			m_currentWeaponSet = newWeaponSet;
			// The state must be Playing before the two subscriptions. If it were None, each
			// Subscribe call would run its handler at once, ending the transition immediately.
			m_animationPlayState = AnimationPlayState.Playing;
			m_visualCharacter.CharacterAnimators.SubscribeToAnimationCompleteEvent(AnimationComplete);
            m_visualCharacter.CharacterAnimators.SubscribeToTransitionToEnteredEvent(new CharacterAnimation.AnimationEvent(EnteredTransitionTo));
		}
		else
		{
			m_currentWeaponSet = newWeaponSet;
			SetController(newWeaponSet.controller);
			SetIdle(currentIdle);
			m_animationPlayState = AnimationPlayState.None;
		}
	}

    /// <summary>
    /// Runs when the transition-to state is entered. By then m_currentWeaponSet already holds the
    /// new set, so the Transition_To audio comes from the new weapon set.
    /// </summary>
    private void EnteredTransitionTo()
    {
        m_visualCharacter.CharacterAudio.PlayAudio(AnimationManager.BattleAnimation.Transition_To, m_currentWeaponSet);
    }

    public void PlayBattleIdle(AnimationManager.AnimationIdleType idleType, AnimationManager.AnimationSpeed speed, float speedOffset = 0f, float updateTime = 0f)
	{
		m_visualCharacter.VisualPart.AnimationsPlayBattleIdle(idleType, speed, speedOffset, updateTime);
	}

	/// <summary>
	/// A nonzero state means Playing. When nothing is playing or there is no main animation, the
	/// handler runs synchronously and the method returns false. For example, a caller waiting for
	/// completion while the state is None gets its callback before this method returns.
	/// </summary>
	public bool SubscribeToAnimationCompleteEvent(CharacterAnimation.AnimationEvent completeHandler)
	{
		if (m_animationPlayState != 0 && HasAnimators())
		{
			m_visualCharacter.VisualPart.AnimationMain.SubscribeToAnimationCompleteEvent(completeHandler);
			return true;
		}
		if (completeHandler != null)
		{
			completeHandler();
		}
		return false;
	}

	public bool SubscribeToAnimationBehaviourStartCompleteEvent(CharacterAnimation.AnimationEvent completeHandler)
	{
		if (m_animationPlayState != 0 && HasAnimators())
		{
			m_visualCharacter.VisualPart.AnimationMain.SubscribeToAnimationBehaviourStartCompleteEvent(completeHandler);
			return true;
		}
		if (completeHandler != null)
		{
			completeHandler();
		}
		return false;
	}

	public bool SubscribeToAnimationBehaviourEndCompleteEvent(CharacterAnimation.AnimationEvent completeHandler)
	{
		if (m_animationPlayState != 0 && HasAnimators())
		{
			m_visualCharacter.VisualPart.AnimationMain.SubscribeToAnimationBehaviourEndCompleteEvent(completeHandler);
			return true;
		}
		if (completeHandler != null)
		{
			completeHandler();
		}
		return false;
	}

	public bool SubscribeToTransitionToEnteredEvent(CharacterAnimation.AnimationEvent transitionToEnteredHandler)
	{
		if (m_animationPlayState != 0 && HasAnimators())
		{
			m_visualCharacter.VisualPart.AnimationMain.SubscribeToTransitionToEnteredEvent(transitionToEnteredHandler);
			return true;
		}
		if (transitionToEnteredHandler != null)
		{
			transitionToEnteredHandler();
		}
		return false;
	}

	public bool SubscribeToHitEvent(CharacterAnimation.AnimationEvent hitHandler)
	{
		if (m_animationPlayState != 0 && HasAnimators())
		{
			m_visualCharacter.VisualPart.AnimationMain.SubscribeToHitEvent(hitHandler);
			return true;
		}
		if (hitHandler != null)
		{
			hitHandler();
		}
		return false;
	}

	/// <summary>
	/// With allEvents the handler is registered whatever the play state. Unlike most Subscribe
	/// methods, the handler is never called immediately; false only means nothing was registered.
	/// </summary>
	public bool SubscribeToWeaponToggleEvent(CharacterAnimation.AnimationToggleEvent weaponToggleHandler, bool allEvents = false)
	{
		if (HasAnimators() && (allEvents || m_animationPlayState != 0))
		{
			if (!allEvents)
			{
				m_visualCharacter.VisualPart.AnimationMain.SubscribeToWeaponToggleEvent(weaponToggleHandler);
			}
			else
			{
				m_visualCharacter.VisualPart.AnimationMain.SubscribeToAllWeaponToggleEvent(weaponToggleHandler);
			}
			return true;
		}
		return false;
	}

	public void UnSubscribeFromWeaponToggleEvent(CharacterAnimation.AnimationToggleEvent weaponToggleHandler)
	{
		if (HasAnimators())
		{
			m_visualCharacter.VisualPart.AnimationMain.UnSubscribeFromWeaponToggleEvent(weaponToggleHandler);
		}
	}

	/// <summary>
	/// Unlike SubscribeToHitEvent, a handler that cannot be registered is dropped rather than
	/// called at once.
	/// </summary>
	public bool SubscribeToSimpleHitEvent(CharacterAnimation.AnimationEvent hitHandler)
	{
		if (m_animationPlayState != 0 && HasAnimators())
		{
			m_visualCharacter.VisualPart.AnimationMain.SubscribeToSimpleHitEvent(hitHandler);
			return true;
		}
		return false;
	}

	public bool SubscribeToAnimationInteractEvent(CharacterAnimation.AnimationEvent interactHandler)
	{
		if (m_animationPlayState != 0 && HasAnimators())
		{
			m_visualCharacter.VisualPart.AnimationMain.SubscribeToAnimationInteractEvent(interactHandler);
			return true;
		}
		if (interactHandler != null)
		{
			interactHandler();
		}
		return false;
	}

	/// <summary>
	/// Registers whenever a main animation exists, regardless of the play state, and gives no
	/// result.
	/// </summary>
	public void SubscribeToAttachmentEvent(CharacterAnimation.AttachmentEvent attachmentHandler)
	{
		if (HasAnimators())
		{
			m_visualCharacter.VisualPart.AnimationMain.SubscribeToAttachmentEvent(attachmentHandler);
		}
	}

	public bool HasAnimation(AnimationManager.BattleAnimation animation)
	{
		return m_currentWeaponSet.info.BattleAnimationExist(animation);
	}

	/// <summary>
	/// Converts the action to its battle animation first, so both overloads check the same
	/// per-weapon-set table.
	/// </summary>
	public bool HasAnimation(AnimationManager.ActionAnimation action)
	{
		AnimationManager.BattleAnimation animation = AnimationManager.ActionAnimationToBattleAnimation(action);
		return m_currentWeaponSet.info.BattleAnimationExist(animation);
	}

	public bool IsPlaying()
	{
		return m_animationPlayState != AnimationPlayState.None;
	}

	public void Pause()
	{
		m_visualCharacter.VisualPart.AnimationPause();
	}

	public void Resume()
	{
		m_visualCharacter.VisualPart.AnimationResume();
	}

	public void SetMoveSpeed(float value)
	{
		m_currentMoveSpeed = value;
		m_visualCharacter.VisualPart.AnimationsSetSpeed(value);
	}

    public void SetTailWag(float value)
    {
        m_visualCharacter.VisualPart.AnimationsSetTailWag(value);
    }

    public void SetLayerWeight(int layer, float value)
	{
		m_visualCharacter.VisualPart.AnimationsSetLayerWeight(layer, value);
	}

	public float GetMoveSpeed()
	{
		return m_currentMoveSpeed;
	}

	private bool HasAnimators()
	{
		return !(m_visualCharacter.VisualPart.AnimationMain == null);
	}

	/// <summary>
	/// An idle the current weapon set lacks falls back to Normal. For example, asking for Victory
	/// on a set with no Victory idle sets the Normal flag instead.
	/// </summary>
	public void SetIdle(AnimationManager.AnimationIdleType idle)
	{
		idle = GetValidIdleAnimation(idle);
		UpdateToIdle(idle);
	}

	private AnimationManager.AnimationIdleType GetValidIdleAnimation(AnimationManager.AnimationIdleType idle)
	{
		if (m_currentWeaponSet.info.IdleAnimationExist(idle))
		{
			return idle;
		}
		return AnimationManager.AnimationIdleType.Normal;
	}

	/// <summary>
	/// Sets exactly one idle bool true and all others false, so the animator sees a single active
	/// idle. An idle missing from the dictionary would leave every flag false.
	/// </summary>
	private void UpdateToIdle(AnimationManager.AnimationIdleType idle)
	{
		foreach (KeyValuePair<AnimationManager.AnimationIdleType, AnimationManager.AnimatorHash> item in AnimationManager.idleAnimationDictionary)
		{
			if (item.Key == idle)
			{
				SetBool(item.Value.triggerHash, value: true);
			}
			else
			{
				SetBool(item.Value.triggerHash, value: false);
			}
		}
		// Jumps to idle only while nothing is playing, so a running clip is not cut off; the flag
		// set above takes effect afterwards.
		if (m_animationPlayState == AnimationPlayState.None)
		{
			GoToIdle();
		}
	}

	public void GoToIdle()
	{
		m_visualCharacter.VisualPart.AnimationsGotToIdle();
	}

	private void SetBool(int boolHash, bool value)
	{
		m_visualCharacter.VisualPart.AnimationsSetBool(boolHash, value);
	}

	public void SetNewSpeed(AnimationManager.AnimationSpeed speed)
	{
		m_visualCharacter.VisualPart.AnimationsSetNewSpeed(speed);
	}

	/// <summary>
	/// An action value of 0 counts as no action: nothing plays and the result is false.
	/// </summary>
	public bool PlayActionAnimation(AnimationManager.ActionAnimation action)
	{
		if (action != 0)
		{
			AnimationManager.BattleAnimation clip = AnimationManager.ActionAnimationToBattleAnimation(action);
			return PlayAnimation(clip);
		}
		return false;
	}

	public bool ApplyHitAnimation(AnimationManager.GetHitAnimation getHitAnimation, AnimationManager.GetHitType getHitType)
	{
		AnimationManager.BattleAnimation clip = AnimationManager.HitAnimationToBattleAnimation(getHitAnimation, getHitType);
		return PlayAnimation(clip);
	}

	/// <summary>
	/// Plays the fall reaction straight on each swarm part's own animators and then marks them
	/// Dead. This bypasses this object's weapon-set check, play state and audio.
	/// </summary>
	public void PlaySwarmDeath(List<VisualCharacterPart> swarm)
	{
		AnimationManager.AnimatorHash animation = AnimationManager.GetAnimation(AnimationManager.BattleAnimation.HitReaction_Fall);
		for (int i = 0; i < swarm.Count; i++)
		{
			swarm[i].Animators.PlayAnimation(animation.stateHash, animation.triggerHash);
			swarm[i].Animators.UpdateToIdle(AnimationManager.AnimationIdleType.Dead);
		}
	}

	public bool PlayFleeAnimation()
	{
		return PlayAnimation(AnimationManager.BattleAnimation.Flee);
	}

	public bool PlaySpawnAnimation()
	{
		return PlayAnimation(AnimationManager.BattleAnimation.Spawn);
	}

	/// <summary>
	/// The Victory idle is set only if the victory clip exists. Because the clip has just made the
	/// state Playing, UpdateToIdle sets the flag but does not call GoToIdle.
	/// </summary>
	public bool PlayVictoryAnimation()
	{
		if (PlayAnimation(AnimationManager.BattleAnimation.Victory))
		{
			SetIdle(AnimationManager.AnimationIdleType.Victory);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns false without touching the animator when the current weapon set lacks the clip.
	/// Audio is played only when a CharacterAudio is present.
	/// </summary>
	private bool PlayAnimation(AnimationManager.BattleAnimation clip)
	{
		if (m_currentWeaponSet.info.BattleAnimationExist(clip))
		{
			PlayAnimation(AnimationManager.GetAnimation(clip));
			if ((bool)m_visualCharacter.CharacterAudio)
			{
				m_visualCharacter.CharacterAudio.PlayAudio(clip, m_currentWeaponSet);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Requires a Character whose actorInfo lists the gesture; otherwise it returns false and
	/// nothing plays.
	/// </summary>
	public bool PlayAnimation(CutsceneActor.Gestures gesture)
	{
		if ((bool)m_visualCharacter.Character && m_visualCharacter.Character.actorInfo.AnimationExist(gesture))
		{
			PlayAnimation(AnimationManager.GetAnimation(gesture));
			if ((bool)m_visualCharacter.CharacterAudio)
			{
				m_visualCharacter.CharacterAudio.PlayAudio(gesture);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Unlike PlayAnimation(Gestures), this does not check actorInfo for the gesture; it only needs
	/// a Character.
	/// </summary>
	public bool TriggerExit(CutsceneActor.Gestures gesture)
	{
		if ((bool)m_visualCharacter.Character)
		{
			PlayAnimationTest(AnimationManager.GetAnimation(gesture));
			if ((bool)m_visualCharacter.CharacterAudio)
			{
				m_visualCharacter.CharacterAudio.PlayAudio(gesture);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Unlike SetIdle, this calls GoToIdle regardless of the play state, so any running clip is
	/// interrupted once the actor idle exists.
	/// </summary>
	public bool PlayAnimation(CutsceneActor.Idles idle)
	{
		if (SetActorIdle(idle))
		{
			GoToIdle();
			return true;
		}
		return false;
	}

	public bool SetActorIdle(CutsceneActor.Idles idle)
	{
		if ((bool)m_visualCharacter.Character && m_visualCharacter.Character.actorInfo.AnimationExist(idle))
		{
			UpdateActorIdle(idle);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Records the idle before the flags are written so that OnEnable can replay it. As in
	/// UpdateToIdle, exactly one flag ends up true.
	/// </summary>
	private void UpdateActorIdle(CutsceneActor.Idles idle)
	{
        m_currentIdle = idle;
        foreach (KeyValuePair<CutsceneActor.Idles, AnimationManager.AnimatorHash> item in AnimationManager.m_actorIdlesDictionary)
		{
			if (item.Key == idle)
			{
				SetBool(item.Value.triggerHash, value: true);
			}
			else
			{
				SetBool(item.Value.triggerHash, value: false);
			}
		}
	}

	private void SetController(RuntimeAnimatorController controller)
	{
		m_visualCharacter.VisualPart.AnimationsSetController(controller);
	}

	/// <summary>
	/// The state is set to Playing before AnimationComplete is registered. Reversing the order
	/// would make the subscription run AnimationComplete at once and leave the state None while the
	/// clip plays.
	/// </summary>
	private void PlayAnimation(AnimationManager.AnimatorHash hash)
	{
		m_visualCharacter.VisualPart.AnimationsPlayAnimation(hash.stateHash, hash.triggerHash);
		m_animationPlayState = AnimationPlayState.Playing;
		m_visualCharacter.CharacterAnimators.SubscribeToAnimationCompleteEvent(AnimationComplete);
	}

    private void PlayAnimationTest(AnimationManager.AnimatorHash hash)
    {
        m_visualCharacter.VisualPart.AnimationsPlayAnimation(hash.stateHash, hash.triggerHash);
        m_animationPlayState = AnimationPlayState.Playing;
        m_visualCharacter.CharacterAnimators.SubscribeToAnimationCompleteEvent(AnimationComplete);
    }

    /// <summary>
    /// No completion handler is registered here, so the state stays Playing until the behaviour
    /// ends through EndAnimationBehaviour's end event.
    /// </summary>
    public void BeginAnimationBehaviour(int triggerHash, CharacterAnimation.AnimationEvent startCompleteHandler)
	{
		m_visualCharacter.VisualPart.AnimationsDoAnimationBehaviour(triggerHash);
		m_animationPlayState = AnimationPlayState.Playing;
		// Handlers are combined, so several callers can wait for one behaviour start; all of them
		// are cleared and then invoked once.
		m_onBehavioursStartComplete = (CharacterAnimation.AnimationEvent)Delegate.Combine(m_onBehavioursStartComplete, startCompleteHandler);
		m_visualCharacter.CharacterAnimators.SubscribeToAnimationBehaviourStartCompleteEvent(AnimationBehaviourStartComplete);
	}

	/// <summary>
	/// Does not set the play state itself. If the state is already None, the subscription below
	/// runs AnimationBehaviourEndComplete immediately.
	/// </summary>
	public void EndAnimationBehaviour(CharacterAnimation.AnimationEvent endCompleteHandler)
	{
		m_visualCharacter.VisualPart.AnimationsDoAnimationBehaviour(AnimationManager.GetEndBehaviourTrigger());
		m_onBehaviourEndComplete = (CharacterAnimation.AnimationEvent)Delegate.Combine(m_onBehaviourEndComplete, endCompleteHandler);
		m_visualCharacter.CharacterAnimators.SubscribeToAnimationBehaviourEndCompleteEvent(AnimationBehaviourEndComplete);
	}

	/// <summary>
	/// The combined handlers are copied and the field is cleared before the call. A handler that
	/// starts another behaviour therefore adds to a fresh delegate instead of being invoked twice
	/// or wiped out.
	/// </summary>
	private void AnimationBehaviourStartComplete()
	{
		if (m_onBehavioursStartComplete != null)
		{
			CharacterAnimation.AnimationEvent onStartComplete = m_onBehavioursStartComplete;
			m_onBehavioursStartComplete = null;
			onStartComplete();
		}
	}

	/// <summary>
	/// The play state is reset before the handlers run, so they see IsPlaying() as false and can
	/// start new animations.
	/// </summary>
	private void AnimationBehaviourEndComplete()
	{
		AnimationComplete();
		if (m_onBehaviourEndComplete != null)
		{
			CharacterAnimation.AnimationEvent onEndComplete = m_onBehaviourEndComplete;
			m_onBehaviourEndComplete = null;
			onEndComplete();
		}
	}

	private void AnimationComplete()
	{
		m_animationPlayState = AnimationPlayState.None;
	}

	/// <summary>
	/// None must stay 0, because the Subscribe methods and PlayActionAnimation compare against the
	/// literal 0.
	/// </summary>
	private enum AnimationPlayState
	{
		None = 0,
		Playing = 1
	}
}

using System.Collections;
using UnityEngine;

/// <summary>
/// Drives one Animator of a character and turns its clips into events for the game: a one-shot
/// clip (action, hit reaction, gesture) reaches its hit point and then completes; a behaviour
/// (a looping action started and ended by triggers) reports when its start and its end have
/// played; a stance transition reports when the new stance is entered and toggles the weapon.
/// Clips are timed here (m_clipLength at the animator's speed), so the events arrive whether or
/// not the animator plays real clips. Handlers subscribed to a one-shot event are called once and
/// then cleared; the look-at, attachment and all-weapon-toggle handlers stay subscribed.
/// </summary>
public class CharacterAnimation : MonoBehaviour
{
	public delegate void AnimationEvent();
	public delegate void AnimationToggleEvent(bool toggle, float scaleTime);
	public delegate void AttachmentEvent(Transform attachment, bool show);

	private enum PlayState
	{
		None,
		Clip,
		BehaviourStart,
		BehaviourEnd,
		Transition
	}

	/// <summary>
	/// Seconds a clip takes at speed 1.
	/// </summary>
	[SerializeField]
	private float m_clipLength = 1.0f;

	/// <summary>
	/// Share of the clip at which the hit (and a transition's stance switch) happens.
	/// </summary>
	[SerializeField]
	private float m_hitPoint = 0.5f;

	private Animator m_animator;
	private HeadLookAnimator m_headLook;

	private PlayState m_playState = PlayState.None;
	private float m_playTime;
	private bool m_hitFired;
	private bool m_paused;
	private float m_speed = 1.0f;
	private float m_speedOffset;
	private RuntimeAnimatorController m_transitionController;

	private AnimationEvent m_onAnimationComplete;
	private AnimationEvent m_onHit;
	private AnimationEvent m_onSimpleHit;
	private AnimationEvent m_onBehaviourStartComplete;
	private AnimationEvent m_onBehaviourEndComplete;
	private AnimationEvent m_onTransitionToEntered;
	private AnimationEvent m_onInteract;
	private AnimationEvent m_onResumeLookAt;
	private AnimationToggleEvent m_onWeaponToggle;
	private AnimationToggleEvent m_onAllWeaponToggle;
	private AttachmentEvent m_onAttachment;

	public HeadLookAnimator HeadLook
	{
		get
		{
			if (!m_headLook)
			{
				m_headLook = GetComponent<HeadLookAnimator>();
			}
			return m_headLook;
		}
	}

	public void SetAnimator(Animator animator)
	{
		m_animator = animator;
		ApplySpeed();
	}

	public void SetController(RuntimeAnimatorController controller)
	{
		if (m_animator && controller)
		{
			m_animator.runtimeAnimatorController = controller;
		}
	}

	#region Playing

	/// <summary>
	/// Starts a one-shot clip. A clip still running is cut off: its waiters are carried over and
	/// called when the new clip reaches the same points.
	/// </summary>
	public void PlayAnimation(int state, int trigger)
	{
		SetTrigger(trigger);
		BeginPlay(PlayState.Clip);
	}

	/// <summary>
	/// Starts (or, with the end trigger, ends) a behaviour; the matching start or end event fires
	/// when that part has played.
	/// </summary>
	public void PlayAnimationBehaviour(int trigger)
	{
		SetTrigger(trigger);

		if (trigger == AnimationManager.GetEndBehaviourTrigger())
		{
			BeginPlay(PlayState.BehaviourEnd);
		}
		else
		{
			BeginPlay(PlayState.BehaviourStart);
		}
	}

	/// <summary>
	/// Plays the stance transition through the transition network; at its hit point the new stance
	/// is entered (its controller set and the weapon toggled in), and the character is left in the
	/// current idle when it completes.
	/// </summary>
	public void TransitionTo(CharacterWeaponSets.WeaponSet currentWeaponSet, CharacterWeaponSets.WeaponSet newWeaponSet, AnimationManager.AnimationIdleType currentIdle, RuntimeAnimatorController runtimeAnimatorController)
	{
		SetController(runtimeAnimatorController);
		SetTrigger(AnimationManager.GetWeaponTransitionFrom(currentWeaponSet.WeaponType).triggerHash);

		m_transitionController = newWeaponSet.controller;
		UpdateToIdle(currentIdle);

		BeginPlay(PlayState.Transition);
	}

	/// <summary>
	/// Sets the idle and the speed (with a small offset so fighters differ) after a start delay.
	/// </summary>
	public void PlayBattleIdle(AnimationManager.AnimationIdleType idleType, AnimationManager.AnimationSpeed speed, float speedOffset = 0.0f, float updateTime = 0.0f)
	{
		if (updateTime > 0.0f && gameObject.activeInHierarchy)
		{
			StartCoroutine(DelayBattleIdle(idleType, speed, speedOffset, updateTime));
		}
		else
		{
			SetBattleIdle(idleType, speed, speedOffset);
		}
	}

	IEnumerator DelayBattleIdle(AnimationManager.AnimationIdleType idleType, AnimationManager.AnimationSpeed speed, float speedOffset, float delay)
	{
		yield return new WaitForSeconds(delay);
		SetBattleIdle(idleType, speed, speedOffset);
	}

	void SetBattleIdle(AnimationManager.AnimationIdleType idleType, AnimationManager.AnimationSpeed speed, float speedOffset)
	{
		m_speedOffset = speedOffset;
		SetNewSpeed(speed);
		UpdateToIdle(idleType);
		GoToIdle();
	}

	/// <summary>
	/// Exactly one idle bool is left true.
	/// </summary>
	public void UpdateToIdle(AnimationManager.AnimationIdleType animationIdleType)
	{
		foreach (var pair in AnimationManager.idleAnimationDictionary)
		{
			SetBool(pair.Value.triggerHash, pair.Key == animationIdleType);
		}
	}

	public void GoToIdle()
	{
		SetTrigger(AnimationManager.GetIdleTrigger());
	}

	#endregion

	#region Parameters

	public void SetBool(int boolHash, bool value)
	{
		if (m_animator)
		{
			m_animator.SetBool(boolHash, value);
		}
	}

	public void SetMoveSpeed(float value)
	{
		if (m_animator)
		{
			m_animator.SetFloat(AnimationManager.GetMoveSpeed(), value);
		}
	}

	public void SetTailWag(float value)
	{
		if (m_animator)
		{
			m_animator.SetFloat(AnimationManager.GetTailWag(), value);
		}
	}

	public void SetLayerWeight(int layer, float weight)
	{
		if (m_animator)
		{
			m_animator.SetLayerWeight(layer, weight);
		}
	}

	/// <summary>
	/// None leaves the speed as it is; Freeze stops the clips (and their events) until another
	/// speed is set.
	/// </summary>
	public void SetNewSpeed(AnimationManager.AnimationSpeed speed)
	{
		switch (speed)
		{
			case AnimationManager.AnimationSpeed.Normal: m_speed = 1.0f; break;
			case AnimationManager.AnimationSpeed.SpeedUp: m_speed = 1.5f; break;
			case AnimationManager.AnimationSpeed.SlowDown: m_speed = 0.5f; break;
			case AnimationManager.AnimationSpeed.Freeze: m_speed = 0.0f; break;
		}
		ApplySpeed();
	}

	public void Pause()
	{
		m_paused = true;
		ApplySpeed();
	}

	public void Resume()
	{
		m_paused = false;
		ApplySpeed();
	}

	float CurrentSpeed
	{
		get
		{
			if (m_paused || m_speed <= 0.0f)
			{
				return 0.0f;
			}
			return Mathf.Max(0.0f, m_speed + m_speedOffset);
		}
	}

	void ApplySpeed()
	{
		if (m_animator)
		{
			m_animator.speed = CurrentSpeed;
		}
	}

	void SetTrigger(int trigger)
	{
		if (m_animator)
		{
			m_animator.SetTrigger(trigger);
		}
	}

	#endregion

	#region Timing

	void BeginPlay(PlayState state)
	{
		m_playState = state;
		m_playTime = 0.0f;
		m_hitFired = false;
	}

	void Update()
	{
		if (m_playState == PlayState.None)
		{
			return;
		}

		m_playTime += Time.deltaTime * CurrentSpeed;

		if (!m_hitFired && m_playTime >= m_clipLength * m_hitPoint)
		{
			ReachedHitPoint();
		}

		if (m_playTime >= m_clipLength)
		{
			FinishPlaying();
		}
	}

	void ReachedHitPoint()
	{
		m_hitFired = true;

		switch (m_playState)
		{
			case PlayState.Clip:
				Fire(ref m_onSimpleHit);
				Fire(ref m_onHit);
				Fire(ref m_onInteract);
				break;

			case PlayState.Transition:
				SetController(m_transitionController);
				SetTrigger(AnimationManager.GetTransitionTo().triggerHash);
				Fire(ref m_onTransitionToEntered);

				float scaleTime = m_clipLength * (1.0f - m_hitPoint);
				AnimationToggleEvent toggle = m_onWeaponToggle;
				m_onWeaponToggle = null;
				if (toggle != null)
				{
					toggle(true, scaleTime);
				}
				if (m_onAllWeaponToggle != null)
				{
					m_onAllWeaponToggle(true, scaleTime);
				}
				break;
		}
	}

	/// <summary>
	/// Ends what is playing: a hit point not yet reached is reached first (it always is by the
	/// end), then the completion events fire in order and the one-shot handlers are cleared.
	/// </summary>
	void FinishPlaying()
	{
		if (m_playState == PlayState.None)
		{
			return;
		}

		if (!m_hitFired)
		{
			ReachedHitPoint();
		}

		PlayState state = m_playState;
		m_playState = PlayState.None;

		switch (state)
		{
			case PlayState.BehaviourStart:
				Fire(ref m_onBehaviourStartComplete);
				break;

			case PlayState.BehaviourEnd:
				Fire(ref m_onBehaviourEndComplete);
				Fire(ref m_onAnimationComplete);
				break;

			default:
				m_onWeaponToggle = null;
				Fire(ref m_onAnimationComplete);
				if (m_onResumeLookAt != null)
				{
					m_onResumeLookAt();
				}
				break;
		}
	}

	static void Fire(ref AnimationEvent handlers)
	{
		AnimationEvent call = handlers;
		handlers = null;
		if (call != null)
		{
			call();
		}
	}

	#endregion

	#region Subscriptions

	public void SubscribeToAnimationCompleteEvent(AnimationEvent completeHandler)
	{
		m_onAnimationComplete += completeHandler;
	}

	public void SubscribeToAnimationBehaviourStartCompleteEvent(AnimationEvent completeHandler)
	{
		m_onBehaviourStartComplete += completeHandler;
	}

	public void SubscribeToAnimationBehaviourEndCompleteEvent(AnimationEvent completeHandler)
	{
		m_onBehaviourEndComplete += completeHandler;
	}

	public void SubscribeToTransitionToEnteredEvent(AnimationEvent transitionToEnteredHandler)
	{
		m_onTransitionToEntered += transitionToEnteredHandler;
	}

	public void SubscribeToHitEvent(AnimationEvent hitHandler)
	{
		m_onHit += hitHandler;
	}

	public void SubscribeToSimpleHitEvent(AnimationEvent hitHandler)
	{
		m_onSimpleHit += hitHandler;
	}

	public void SubscribeToAnimationInteractEvent(AnimationEvent interactHandler)
	{
		m_onInteract += interactHandler;
	}

	public void SubscribeToWeaponToggleEvent(AnimationToggleEvent weaponToggleHandler)
	{
		m_onWeaponToggle += weaponToggleHandler;
	}

	public void SubscribeToAllWeaponToggleEvent(AnimationToggleEvent weaponToggleHandler)
	{
		m_onAllWeaponToggle += weaponToggleHandler;
	}

	public void UnSubscribeFromWeaponToggleEvent(AnimationToggleEvent weaponToggleHandler)
	{
		m_onWeaponToggle -= weaponToggleHandler;
		m_onAllWeaponToggle -= weaponToggleHandler;
	}

	public void SubscribeToAttachmentEvent(AttachmentEvent attachmentHandler)
	{
		m_onAttachment += attachmentHandler;
	}

	/// <summary>
	/// Called each time a clip completes, so a head look paused for a gesture can resume.
	/// </summary>
	public void SubscribeToResumeLookAtEvent(AnimationEvent resumeHandler)
	{
		m_onResumeLookAt += resumeHandler;
	}

	#endregion
}

/*
 * Collects a CharacterAnimation wrapper for each Animator found in a character's hierarchy and
 * passes every command on to all of them. The Find methods fill the list, and Main is simply the
 * first entry found. Play requests on several animators are staggered by a random 0–0.25 s per
 * animator using coroutines, so the parts don't move in unison. A single animator plays at once,
 * and an empty list does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VisualCharacterAnimators : MonoBehaviour {

	/// <summary>
	/// Kept in discovery order. Index 0 is what Main returns.
	/// </summary>
	List<CharacterAnimation> m_animations = new List<CharacterAnimation>();

    public VisualCharacterAnimators() { }

    public int Count { get { return m_animations.Count; } }
    /// <summary>
    /// Throws when no animator has been found, since the list is then empty.
    /// </summary>
    public CharacterAnimation Main { get { return m_animations[0]; } }

    /// <summary>
    /// Looks only at the target itself, not its children.
    /// </summary>
    public void FindAnimator(Transform target) {

        Animator animator = target.GetComponent<Animator>();

        if(animator) {
            AddAnimator(animator);
        }
    }

    /// <summary>
    /// GetComponentsInChildren also includes the target itself. AddAnimator does not check for
    /// duplicates, so scanning the same transform twice registers its animators twice.
    /// </summary>
    public void FindAnimators(Transform target) {

        Animator[] animators = target.GetComponentsInChildren<Animator>();

        for(int i = 0; i < animators.Length; ++i) {
            AddAnimator(animators[i]);
        }
    }

    /// <summary>
    /// Reuses an existing CharacterAnimation on the animator's GameObject or adds one, then binds
    /// it to the animator before storing it.
    /// </summary>
    void AddAnimator(Animator animator) {

        CharacterAnimation characterAnimation = animator.gameObject.GetComponent<CharacterAnimation>();

        if(!characterAnimation) {
            characterAnimation = animator.gameObject.AddComponent<CharacterAnimation>();
        }

        characterAnimation.SetAnimator(animator);

        m_animations.Add(characterAnimation);
    }

    public void TransitionTo(CharacterWeaponSets.WeaponSet currentWeaponSet, CharacterWeaponSets.WeaponSet newWeaponSet, AnimationManager.AnimationIdleType currentIdle, RuntimeAnimatorController runtimeAnimatorController) {

        for(int i = 0; i < m_animations.Count; ++i) {
            m_animations[i].TransitionTo(currentWeaponSet, newWeaponSet, currentIdle, runtimeAnimatorController);
        }
    }

    public void PlayBattleIdle(AnimationManager.AnimationIdleType idleType, AnimationManager.AnimationSpeed speed, float speedOffset = 0.0f, float updateTime = 0.0f) {

        for(int i = 0; i < m_animations.Count; ++i) {
            m_animations[i].PlayBattleIdle(idleType, speed, speedOffset, updateTime);
        }
    }

    public void Pause() {

        for(int i = 0; i < m_animations.Count; ++i) {
            m_animations[i].Pause();
        }
    }

    public void Resume() {

        for(int i = 0; i < m_animations.Count; ++i) {
            m_animations[i].Resume();
        }
    }

    public void SetSpeed(float value) {

        for(int i = 0; i < m_animations.Count; ++i) {
            m_animations[i].SetMoveSpeed(value);
        }
    }

    public void SetTailWag(float value) {

        for(int i = 0; i < m_animations.Count; ++i) {
            m_animations[i].SetTailWag(value);
        }
    }

    public void SetLayerWeight(int layer, float weight) {

        for(int i = 0; i < m_animations.Count; ++i) {
            m_animations[i].SetLayerWeight(layer, weight);
        }
    }

    public void GotToIdle() {

        for(int i = 0; i < m_animations.Count; ++i) {
            m_animations[i].GoToIdle();
        }
    }

    public void SetBool(int boolHash, bool value) {

		for(int i = 0; i < m_animations.Count; ++i) {
            m_animations[i].SetBool(boolHash, value);
        }
    }

    public void SetNewSpeed(AnimationManager.AnimationSpeed speed) {

		for(int i = 0; i < m_animations.Count; ++i) {
			m_animations[i].SetNewSpeed(speed);
		}	
	}

    public void SetController(RuntimeAnimatorController controller) {

		for(int i = 0; i < m_animations.Count; ++i) {
			m_animations[i].SetController(controller);
		}	
	}

    /// <summary>
    /// With two or more animators, each one plays after its own random delay. For example, three
    /// animators might start at 0.05, 0.21 and 0.12 s. A lone animator plays immediately.
    /// </summary>
    public void PlayAnimation(int state, int trigger) {

        if(m_animations.Count > 1) {
            for(int i = 0; i < m_animations.Count; ++i) {
                StartCoroutine(DelayPlay(state, trigger, m_animations[i], Random.Range(0.0f, 0.25f)));
            }
        }
        else if(m_animations.Count > 0) {
            m_animations[0].PlayAnimation(state, trigger);
        }
    }
        
    /// <summary>
    /// Uses the same staggering rule as PlayAnimation, for behaviour triggers.
    /// </summary>
    public void PlayAnimationBehaviour(int trigger) {

        if(m_animations.Count > 1) {
            for(int i = 0; i < m_animations.Count; ++i) {
                StartCoroutine(DelayPlayBehaviour(trigger, m_animations[i], Random.Range(0.0f, 0.25f)));
            }
        }
        else if(m_animations.Count > 0) {
            m_animations[0].PlayAnimationBehaviour(trigger);
        }
    }

    /// <summary>
    /// Waits the given time, then plays on that one animation.
    /// </summary>
    IEnumerator DelayPlay(int state, int trigger, CharacterAnimation animation, float time) {
        yield return new WaitForSeconds(time);
        animation.PlayAnimation(state, trigger);
    }

    IEnumerator DelayPlayBehaviour(int trigger, CharacterAnimation animation, float time) {
        yield return new WaitForSeconds(time);
        animation.PlayAnimationBehaviour(trigger);
    }

    public void UpdateToIdle(AnimationManager.AnimationIdleType animationIdleType)
    {
        for (int i = 0; i < m_animations.Count; ++i)
        {
            m_animations[i].UpdateToIdle(animationIdleType);
        }
    }
}

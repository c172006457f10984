/*
 * Plays one of a configured list of Animator states on request, times it by that state's clip
 * length, and reports completion to the action system. ActivateAction is not used here:
 * ActivateAnimation chooses the index, starts the state, and reads its length and loop flag.
 * Update counts time while the state is Playing, then FinishAnimation marks it Looping or Played,
 * saves, and calls Completed. GetStates stores the state and the index, and LoadState reads them
 * back: a Played state jumps to its last frame, and a Playing or Looping state restarts at a
 * random point.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ActionAnimationObject : ActionBaseObject
{
    [System.Serializable]
    public class ActionAnimationInfo
    {
        public string m_animationStateName;
    }

    enum PlayState
    {
        Non,
        Playing,
        Looping,
        Played,
    }


    /// <summary>
    /// Entries are addressed by index, so reordering the list changes what a saved index refers to.
    /// </summary>
    public System.Collections.Generic.List<ActionAnimationInfo> m_animationStates = new System.Collections.Generic.List<ActionAnimationInfo>();
    PlayState m_state = PlayState.Non;
    private float m_timer = 0.0f;
    float m_time = 0;
    bool m_looping = false;

    Animator animator = null;
    /// <summary>
    /// -1 means no state has been chosen, and LoadState skips restoring in that case.
    /// </summary>
    int m_currentAnimStateIndex = -1;

    void Update()
    {
        if (m_state == PlayState.Playing)
        {
            m_timer += Time.deltaTime;
            // For example, with a length of 2.0, this runs on the first frame where the summed
            // deltaTime reaches 2.0. A looping clip also finishes once here, and after that the
            // Looping state stops the counting.
            if (m_timer >= m_time)
            {
                FinishAnimation();
            }
        }
    }

    void FinishAnimation()
    {
        if (m_looping)
        {
            m_state = PlayState.Looping;
        }
        else
        {
            m_state = PlayState.Played;
        }
        SaveState();
        Completed();
    }
	
	public void ActivateAnimation(int animationStateIndex)
    {
        // An index outside the list is ignored, so nothing is played, saved or completed.
        if (animationStateIndex >=0 && animationStateIndex < m_animationStates.Count)
        {
            m_currentAnimStateIndex = animationStateIndex;
            animator = GetComponent<Animator>();
            PlayAnimation();
            // Advancing the animator by a small step makes GetCurrentAnimatorStateInfo describe
            // the state just requested, so the length and loop flag come from the new clip and not
            // the previous one.
            animator.Update(0.01F);
            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
            m_time = stateInfo.length;
            m_timer = 0;
            m_looping = stateInfo.loop;
            m_state = PlayState.Playing;
            SaveState();
        }
    }

    public override void LoadState()
    {
        int[] states = GetSavedStates();
        if (states != null)
        {
            animator = GetComponent<Animator>();
            m_currentAnimStateIndex = states[1];
            if (m_currentAnimStateIndex > -1)
            {
                // states[0] is the PlayState and states[1] the list index, the same layout that
                // GetStates writes.
                m_state = (PlayState)states[0];
                if (m_state == PlayState.Played)
                {
                    SetPlayed();
                }
                else if (m_state == PlayState.Playing || m_state == PlayState.Looping)
                {
                    PlayAnimationRandomTime();
                }
            }
        }
    }

    void PlayAnimation()
    {
        string animationState = m_animationStates[m_currentAnimStateIndex].m_animationStateName;
        animator.Play(animationState);
    }

    void SetPlayed()
    {
        string animationState = m_animationStates[m_currentAnimStateIndex].m_animationStateName;
        // A normalized time of 1.0 places the state at its last frame without playing through it.
        animator.Play(animationState, 0, 1.0f);
    }

    void PlayAnimationRandomTime()
    {
        string animationState = m_animationStates[m_currentAnimStateIndex].m_animationStateName;
        // A normalized time in the range 0 to 1 picks a random point along the clip.
        float randomtime = Random.Range(0.0f, 1.0f);
        animator.Play(animationState, 0, randomtime);
    }

    protected override int[] GetStates()
    {
        int[] states = new int[2];
        states[0] = (int)m_state;
        states[1] = m_currentAnimStateIndex;
        return states;
    }

    public string[] GetStateNames()
    {
        string[] states = new string[m_animationStates.Count];
        for (int i = 0; i < m_animationStates.Count; i ++ )
        {
            states[i] = m_animationStates[i].m_animationStateName;
        }
        return states;
    }
}

/*
 * Acts as a one-shot timer on its state. After each entry it calls onSwitchedToIdleEvent once,
 * passing the normalized time, on the first update past 0.5.
 */
using UnityEngine;

public class AnimatorTransitionBehaviour : StateMachineBehaviour
{
    public delegate void SwitchedToIdleEvent(float normalizedTime);

    public SwitchedToIdleEvent onSwitchedToIdleEvent;

    private bool switched;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Clearing the flag here re-arms the callback for the next pass through the state.
        switched = false;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!switched && stateInfo.normalizedTime > 0.5f)
        {
            onSwitchedToIdleEvent(stateInfo.normalizedTime);
            switched = true;
        }
    }
}

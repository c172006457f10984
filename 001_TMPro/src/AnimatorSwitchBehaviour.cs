/*
 * Calls onSwitchedToIdleEvent once per entry into its state, on the first update after the
 * normalized time passes 0.5.
 */
using UnityEngine;

public class AnimatorSwitchBehaviour : StateMachineBehaviour
{
    public delegate void SwitchedToIdleEvent();

    public SwitchedToIdleEvent onSwitchedToIdleEvent;

    /// <summary>
    /// Cleared on each enter, so the event fires again only after the state is re-entered.
    /// </summary>
    private bool switched;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        switched = false;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(!switched && stateInfo.normalizedTime > 0.5f)
        {
            onSwitchedToIdleEvent();
            switched = true;
        }
    }
}

/*
 * A state machine behaviour that raises onEnterEvent when its state is entered. Once per entry, it
 * raises onExitEvent with the state's normalized time when that time first passes m_exitTime.
 */
using UnityEngine;

public class AnimatorExitBehaviour : StateMachineBehaviour
{
    public delegate void ExitEvent(float normalizedTime);
    public delegate void EnterEvent();

    public ExitEvent onExitEvent;
    public EnterEvent onEnterEvent;

    public float m_exitTime = 0.5f;

    /// <summary>
    /// Reset on each enter, so a looping state that passes the threshold again fires only after
    /// being re-entered.
    /// </summary>
    private bool switched;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (onEnterEvent != null)
            onEnterEvent();

        switched = false;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // With m_exitTime 0.5, the first update at, say, 0.53 fires with 0.53, and later updates
        // do nothing.
        if (!switched && stateInfo.normalizedTime > m_exitTime)
        {
            onExitEvent(stateInfo.normalizedTime);
            switched = true;
        }
    }
}

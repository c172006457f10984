/*
 * Waits out a level load and reports how it ended. It calls Completed if the game was focused and
 * running when the load finished, and Canceled if it was unfocused or suspended at that moment.
 */
using UnityEngine;

public class SocialState_LevelLoading : SocialSystemState
{
    private bool m_lostFocus = false;
    private bool m_suspended = false;

    public SocialState_LevelLoading(SocialStateEvent stateCompleteHandler, SocialStateEvent stateCanceledHandler) : base(stateCompleteHandler, stateCanceledHandler) { }

    /// <summary>
    /// The base entry is skipped, so losing focus only sets a flag here rather than pushing a
    /// pause.
    /// </summary>
    protected override void OnStateEnter()
    {
        RegisterToLoadedEvent(LevelLoaded);
        RegisterToLostFocusEvent(LostFocus);
        RegisterToFocusEvent(Focused);
        RegisterToSuspendEvent(Suspended);
        RegisterToResumeEvent(Resumed);
    }

    private void LevelLoaded()
    {
        // Only the state at load end counts: losing focus and regaining it before then still
        // completes.
        if (m_lostFocus || m_suspended)
        {
            Canceled();
        }
        else
        {
            Completed();
        }
    }

    private void Resumed()
    {
        m_suspended = false;
    }

    private void Suspended()
    {
        m_suspended = true;
    }

    private void Focused()
    {
        m_lostFocus = false;
    }

    private void LostFocus()
    {
        m_lostFocus = true;
    }

    protected override void OnStateExit()
    {
        UnRegisterToLoadedEvent(LevelLoaded);
        UnRegisterToLostFocusEvent(LostFocus);
        UnRegisterToFocusEvent(Focused);
        UnRegisterToSuspendEvent(Suspended);
        UnRegisterToResumeEvent(Resumed);
    }
}

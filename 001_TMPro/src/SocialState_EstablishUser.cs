/*
 * Requests a platform sign-in once and turns the outcome into Completed on success, or Canceled on
 * failure or suspend. The result handlers are registered in OnInit and removed only in
 * OnDestroyed, so they stay live while a lost-focus pause has this state exited. If focus returns
 * with no result yet, the state cancels after a short wait.
 */
using UnityEngine;

public class SocialState_EstablishUser : SocialSystemState
{
    /// <summary>
    /// Stops a re-entry after a pause from opening the picker a second time.
    /// </summary>
    private bool m_requestedSignIn = false;
    /// <summary>
    /// Set by every result handler, so the focus-regained check does not cancel a state that has
    /// already finished.
    /// </summary>
    private bool m_actionComplete = false;

    private bool m_grabFromController;

    public SocialState_EstablishUser(SocialStateEvent stateCompleteHandler, SocialStateEvent stateCanceledHandler, bool grabFromController = false) : base(stateCompleteHandler, stateCanceledHandler)
    {
        m_grabFromController = grabFromController;
    }

    protected override void OnInit()
    {
        base.OnInit();

        RegisterUserSignInRequestCompleteEvent(UserSignedIn);
        RegisterToUserSignedInFailedEvent(SignInFailed);
        RegisterToSuspendEvent(OnSuspend);
        RegisterToFocusEvent(GainedFocus);
    }

    private void GainedFocus()
    {
        GameManager.Instance.StartWaitHelper(1, TryToComplete);
    }

    private void TryToComplete()
    {
        if (!m_actionComplete)
        {
            Canceled();
        }
    }

    protected override void OnStateEnter()
    {
        base.OnStateEnter();

        if (!m_requestedSignIn)
        {
            m_requestedSignIn = true;
            // Prompt Gamer picker
            GameManager.SocialManager.RequestSignIn(m_grabFromController);
        }
    }

    private void SignInFailed(int resultType)
    {
        // The result type is ignored; every failure cancels.
        m_actionComplete = true;
        Canceled();
    }

    private void UserSignedIn(int userID)
    {
        m_actionComplete = true;
        Completed();
    }

    private void OnSuspend()
    {
        m_actionComplete = true;
        Canceled();
    }

    protected override void OnStateExit()
    {
        base.OnStateExit();
    }

    protected override void OnDestroyed()
    {
        base.OnDestroyed();

        UnRegisterUserSignInRequestCompleteEvent(UserSignedIn);
        UnRegisterToUserSignedInFailedEvent(SignInFailed);
        UnRegisterToSuspendEvent(OnSuspend);
        UnRegisterToFocusEvent(GainedFocus);
    }
}

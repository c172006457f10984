/*
 * Waits 0.1 before running the sign-in sub state. It then makes the most recently signed-in user
 * current and, when loadProfile is set, loads that user's profile before completing. A cancel from
 * either sub state cancels this state directly.
 */
using UnityEngine;

public class SocialState_EstablishUser_LoadProfile : SocialSystemState
{
    private bool m_loadProfile;
    private bool m_grabFromController;

    public SocialState_EstablishUser_LoadProfile(SocialStateEvent stateCompleteHandler, SocialStateEvent stateCanceledHandler, bool loadProfile, bool grabFromController = false) : base(stateCompleteHandler, stateCanceledHandler)
    {
        m_grabFromController = grabFromController;
        m_loadProfile = loadProfile;
    }

    protected override void OnStateEnter()
    {
        GameManager.Instance.StartWaitHelper(0.1f, WaitCompleted);
        
        base.OnStateEnter();
    }

    private void WaitCompleted()
    {
        NewSubState(new SocialState_EstablishUser(UserEstablished, Canceled, m_grabFromController));
    }

    private void UserEstablished()
    {
        // Reads the ID that the sign-in sub state has just produced; that sub state does not set
        // the user itself.
        GameManager.SocialManager.SetUser(GameManager.SocialManager.System.RecentSignedInUserID);

        if (m_loadProfile)
        {
            NewSubState(new SocialState_LoadProfile(Completed, Canceled));
        }
        else
        {
            Completed();
        }
    }
}

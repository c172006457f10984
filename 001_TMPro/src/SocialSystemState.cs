/*
 * Base for the nested social state machine. A state is entered with EnterState, which runs OnInit
 * once and then OnStateEnter, and it reports back through Completed or Canceled. Both exit the
 * state before calling the handlers its owner passed in. NewSubState exits the owner and enters a
 * child, whose handlers usually point at the owner's EnterState; that call destroys the child and
 * re-enters the owner, so only the innermost state has live handlers. The Register helpers attach
 * handlers to the social system and gamepad events.
 */
using UnityEngine;

public class SocialSystemState
{
    public delegate void SocialStateEvent();
    /// <summary>
    /// These handlers come from the constructor and are fired by Completed and Canceled; either may
    /// be null.
    /// </summary>
    private event SocialStateEvent m_socialStateComplete;
    private event SocialStateEvent m_socialStateCanceled;

    /// <summary>
    /// At most one child exists; it is replaced or destroyed through EndSubState.
    /// </summary>
    private SocialSystemState m_subState;

    private bool m_enteredState = false;
    /// <summary>
    /// Starts true so the first EnterState runs. The two flags flip together, so the enter and exit
    /// hooks alternate and neither runs twice in a row.
    /// </summary>
    private bool m_exitedState = true;

    /// <summary>
    /// Makes OnInit run once per instance, however often the state is re-entered.
    /// </summary>
    private bool m_init = false;

    public SocialSystemState() : this(null, null) { }
    /// <summary>
    /// Handlers are stored as given; a null handler leaves that outcome silent.
    /// </summary>
    public SocialSystemState(SocialStateEvent stateCompleteHandler, SocialStateEvent stateCanceledHandler)
    {
        m_socialStateCanceled = stateCanceledHandler;
        m_socialStateComplete = stateCompleteHandler;
    }

    private void Init()
    {
        if (!m_init)
        {
            OnInit();
            m_init = true;
        }
    }

    protected virtual void OnInit() { }
    /// <summary>
    /// A state that calls the base entry gets a simple pause on losing focus; a state that
    /// overrides it without calling base gets no such pause.
    /// </summary>
    protected virtual void OnStateEnter() { RegisterToLostFocusEvent(LostFocus); }
    protected virtual void OnStateExit() { UnRegisterToLostFocusEvent(LostFocus); }

    /// <summary>
    /// Exits first, so OnStateExit runs before OnDestroyed; on a state that has already exited,
    /// only OnDestroyed runs.
    /// </summary>
    public void Destroy()
    {
        ExitState();
        OnDestroyed();
    }

    protected virtual void OnDestroyed() { }

    public void EnterState()
    {
        // Any child is destroyed first, so a child that calls its owner's EnterState from
        // Completed or Canceled is torn down here.
        EndSubState();

        // Entering a state that is already entered does nothing beyond ending the child.
        if (m_exitedState)
        {
            m_exitedState = false;
            m_enteredState = true;

            Init();
            OnStateEnter();
        }
    }

    private void LostFocus()
    {
        // The pause completes back into EnterState; its cancel has no handler.
        NewSubState(new SocialState_SimpleGamePause(EnterState, null));
    }

    public void ExitState()
    {
        // A child is destroyed even when this state has already exited.
        EndSubState();

        if (m_enteredState)
        {
            m_enteredState = false;
            m_exitedState = true;

            OnStateExit();
        }
    }

    protected void Completed()
    {
        // Exit comes before the handler, so this state's hooks are gone before the owner reacts,
        // and the owner commonly destroys this state in response.
        ExitState();
        
        if (m_socialStateComplete != null)
        {
            m_socialStateComplete();
        }
    }

    protected void Canceled()
    {
        ExitState();
        
        if (m_socialStateCanceled != null)
        {
            m_socialStateCanceled();
        }
    }

    protected void NewSubState(SocialSystemState subState)
    {
        // Example: Gameplay calls NewSubState with GamePause, so Gameplay exits and unregisters,
        // and GamePause enters. When GamePause completes, it exits and calls Gameplay.EnterState.
        // That call destroys GamePause (only its OnDestroyed runs, as it has already exited) and
        // re-enters Gameplay. Exiting here also destroys any earlier child, so the new child
        // replaces it.
        ExitState();

        m_subState = subState;
        m_subState.EnterState();
    }

    private void EndSubState()
    {
        if (m_subState != null)
        {
            // Destroy runs the child's exit if it is still entered, then its OnDestroyed, and the
            // reference is then dropped.
            m_subState.Destroy();
            m_subState = null;
        }
    }

    /// <summary>
    /// These helpers add or remove a delegate on the shared social system or gamepad events;
    /// removing a delegate that is not attached has no effect.
    /// </summary>
    protected void RegisterToSuspendEvent(BaseSocialSystem.SupendEvent suspendHandler) { GameManager.SocialManager.System.m_onSuspend += suspendHandler; }
    protected void UnRegisterToSuspendEvent(BaseSocialSystem.SupendEvent suspendHandler) { GameManager.SocialManager.System.m_onSuspend -= suspendHandler; }

    protected void RegisterToResumeEvent(BaseSocialSystem.ResumeEvent resumeHandler) { GameManager.SocialManager.System.m_onResume += resumeHandler; }
    protected void UnRegisterToResumeEvent(BaseSocialSystem.ResumeEvent resumeHandler) { GameManager.SocialManager.System.m_onResume -= resumeHandler; }

    protected void RegisterToFocusEvent(BaseSocialSystem.FocusedEvent focusedHandler) { GameManager.SocialManager.System.m_onFocused += focusedHandler; }
    protected void UnRegisterToFocusEvent(BaseSocialSystem.FocusedEvent focusedHandler) { GameManager.SocialManager.System.m_onFocused -= focusedHandler; }

    protected void RegisterToLostFocusEvent(BaseSocialSystem.LostFocus lostFocusHandler) { GameManager.SocialManager.System.m_onLostFocus += lostFocusHandler; }
    protected void UnRegisterToLostFocusEvent(BaseSocialSystem.LostFocus lostFocusHandler) { GameManager.SocialManager.System.m_onLostFocus -= lostFocusHandler; }

    protected void RegisterToUserSignedInEvent(BaseSocialSystem.UserSignedInEvent userSignedInHandler) { GameManager.SocialManager.System.m_onUserSignedIn += userSignedInHandler; }
    protected void UnRegisterToUserSignedInEvent(BaseSocialSystem.UserSignedInEvent userSignedInHandler) { GameManager.SocialManager.System.m_onUserSignedIn -= userSignedInHandler; }

    protected void RegisterUserSignInRequestCompleteEvent(BaseSocialSystem.UserSignInRequestCompleteEvent userSignInRequestCompleteHandler) { GameManager.SocialManager.System.m_onUserSignInRequestComplete += userSignInRequestCompleteHandler; }
    protected void UnRegisterUserSignInRequestCompleteEvent(BaseSocialSystem.UserSignInRequestCompleteEvent userSignInRequestCompleteHandler) { GameManager.SocialManager.System.m_onUserSignInRequestComplete -= userSignInRequestCompleteHandler; }

    protected void RegisterToUserSignedOutEvent(BaseSocialSystem.UserSignedOutEvent userSignedOutHandler) { GameManager.SocialManager.System.m_onUserSignedOut += userSignedOutHandler; }
    protected void UnRegisterToUserSignedOutEvent(BaseSocialSystem.UserSignedOutEvent userSignedOutHandler) { GameManager.SocialManager.System.m_onUserSignedOut -= userSignedOutHandler; }

    protected void RegisterToUserSignedInFailedEvent(BaseSocialSystem.UserSignedInFailedEvent userSignedInFailedHandler) { GameManager.SocialManager.System.m_onUserSignInFailed += userSignedInFailedHandler; }
    protected void UnRegisterToUserSignedInFailedEvent(BaseSocialSystem.UserSignedInFailedEvent userSignedInFailedHandler) { GameManager.SocialManager.System.m_onUserSignInFailed -= userSignedInFailedHandler; }

    protected void RegisterToControllerDisconnectEvent(GamePadInputSystem.ControllerDisconnectedEvent controllerDisconnectedHandler) { GameManager.InputManager.GamePad.m_onControllerDisconnected += controllerDisconnectedHandler; }
    protected void UnRegisterToControllerDisconnectEvent(GamePadInputSystem.ControllerDisconnectedEvent controllerDisconnectedHandler) { GameManager.InputManager.GamePad.m_onControllerDisconnected -= controllerDisconnectedHandler; }

    protected void RegisterToControllerConnectEvent(GamePadInputSystem.ControllerConnectedEvent controllerConnectedHandler) { GameManager.InputManager.GamePad.m_onControllerConnected += controllerConnectedHandler; }
    protected void UnRegisterToControllerConnectEvent(GamePadInputSystem.ControllerConnectedEvent controllerConnectedHandler) { GameManager.InputManager.GamePad.m_onControllerConnected -= controllerConnectedHandler; }

    protected void RegisterToSystemPauseEvent(BaseSocialSystem.SystemPauseEvent systemPauseHandler) { GameManager.SocialManager.System.m_onSystemPause += systemPauseHandler; }
    protected void UnRegisterToSystemPauseEvent(BaseSocialSystem.SystemPauseEvent systemPauseHandler) { GameManager.SocialManager.System.m_onSystemPause -= systemPauseHandler; }

    protected void RegisterToSystemUnPauseEvent(BaseSocialSystem.SystemUnPauseEvent systemUnPauseHandler) { GameManager.SocialManager.System.m_onSystemUnPause += systemUnPauseHandler; }
    protected void UnRegisterToSystemUnPauseEvent(BaseSocialSystem.SystemUnPauseEvent systemUnPauseHandler) { GameManager.SocialManager.System.m_onSystemUnPause -= systemUnPauseHandler; }

    protected void RegisterToLevelLoadingEvent(BaseSocialSystem.LevelLoadingEvent loadingHandler) { GameManager.SocialManager.System.m_onLevelLoading += loadingHandler; }
    protected void UnRegisterToLevelLoadingEvent(BaseSocialSystem.LevelLoadingEvent loadingHandler) { GameManager.SocialManager.System.m_onLevelLoading -= loadingHandler; }

    protected void RegisterToLoadingEvent(BaseSocialSystem.LoadingEvent loadingHandler) { GameManager.SocialManager.System.m_onLoading += loadingHandler; }
    protected void UnRegisterToLoadingEvent(BaseSocialSystem.LoadingEvent loadingHandler) { GameManager.SocialManager.System.m_onLoading -= loadingHandler; }

    protected void RegisterToLevelLoadedEvent(BaseSocialSystem.LevelLoadedEvent loadingHandler) { GameManager.SocialManager.System.m_onLevelLoaded += loadingHandler; }
    protected void UnRegisterToLevelLoadedEvent(BaseSocialSystem.LevelLoadedEvent loadingHandler) { GameManager.SocialManager.System.m_onLevelLoaded -= loadingHandler; }

    /// <summary>
    /// Uses the LoadingEvent type, the same one the loading event uses.
    /// </summary>
    protected void RegisterToLoadedEvent(BaseSocialSystem.LoadingEvent loadingHandler) { GameManager.SocialManager.System.m_onLoaded += loadingHandler; }
    protected void UnRegisterToLoadedEvent(BaseSocialSystem.LoadingEvent loadingHandler) { GameManager.SocialManager.System.m_onLoaded -= loadingHandler; }

}

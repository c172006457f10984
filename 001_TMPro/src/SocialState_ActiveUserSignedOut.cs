/*
 * Holds the game paused from construction until destruction and shows the signed-out prompt. Each
 * of the prompt's two choices runs a sub state that returns here through EnterState when backed
 * out of, which shows the prompt again. The state completes only once a signed-in user is
 * confirmed active and their profile loads, and it cancels if the active controller disconnects.
 */
using UnityEngine;

public class SocialState_ActiveUserSignedOut : SocialSystemState
{
    public SocialState_ActiveUserSignedOut(SocialStateEvent stateCompleteHandler, SocialStateEvent stateCanceledHandler) : base(stateCompleteHandler, stateCanceledHandler)
    {
        // The pause is set in the constructor rather than on entry, so it spans every sub state
        // until OnDestroyed releases it.
        GameManager.PauseManager.RegisterPause(PauseManager.PauseLevel.Time, this);
    }

    protected override void OnStateEnter()
    {
        base.OnStateEnter();

        RegisterToControllerDisconnectEvent(ControllerDisconnected);
        GameManager.SystemPromptsManager.DisplayUserSignedOutPrompt(UserSignIn, GoToTitleScreen);
    }

    private void ControllerDisconnected(int controllerIndex)
    {
        if (GameManager.InputManager.GamePad.IsActiveController(controllerIndex))
        {
            ControllerDisconnected();
        }
    }

    private void ControllerDisconnected()
    {
        Canceled();
    }

    private void GoToTitleScreen()
    {
        NewSubState(new SocialState_GoToTitleConfirm(null, EnterState));
    }

    private void UserSignIn()
    {
        NewSubState(new SocialState_EstablishUser(UserEstablished, EnterState));
    }

    private void UserEstablished()
    {
        // If the user who signed in is not the active one, the player goes back to the prompt.
        if (GameManager.SocialManager.IsActiveUser(GameManager.SocialManager.System.RecentSignedInUserID))
        {
            GameManager.SocialManager.SetUser(GameManager.SocialManager.System.RecentSignedInUserID);
            NewSubState(new SocialState_LoadProfile(Completed, EnterState));
        }
        else
        {
            EnterState();
        }
    }

    protected override void OnStateExit()
    {
        base.OnStateExit();

        UnRegisterToControllerDisconnectEvent(ControllerDisconnected);
    }

    protected override void OnDestroyed()
    {
        GameManager.PauseManager.RegisterUnPause(this);
        GameManager.SystemPromptsManager.ClosePrompt();
    }
}

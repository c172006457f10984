/*
 * Watches the player during play and switches to a sub state when the session breaks: a pause on
 * suspend or lost focus, a loading state, a signed-out prompt or a disconnected prompt. Each sub
 * state completes into EnterState, which re-registers everything and repeats the checks before
 * play resumes.
 */
using UnityEngine;

public class SocialState_Gameplay : SocialSystemState
{
    public SocialState_Gameplay(SocialStateEvent stateCompleteHandler, SocialStateEvent stateCanceledHandler) : base(stateCompleteHandler, stateCanceledHandler) { }

    /// <summary>
    /// The base entry is not called, so lost focus goes to the GamePause sub state here instead of
    /// the base simple pause.
    /// </summary>
    protected override void OnStateEnter()
    {
        GameManager.InputManager.PushInputHandler(HandleInput, 75, GameManager.InputManager.AnyMode);
        RegisterToSuspendEvent(OnSuspend);
        RegisterToLostFocusEvent(OnSuspend);
        RegisterToUserSignedOutEvent(UserSignedOut);
        RegisterToControllerDisconnectEvent(ControllerDisconnected);
        RegisterToLoadingEvent(Loading);

        if (GameManager.SocialManager.IsLoading) Loading();
        else CheckPlayer();
    }

    private void CheckPlayer()
    {
        // The checks run in order and the first failure picks the sub state, so a signed-out user
        // is handled before a disconnected controller.
        if (!GameManager.InputManager.GamePad.IsPairedToActiveUser())
        {
            ActiveUserSignedOut();
        }
        else if (!GameManager.SocialManager.IsUserSignedIn())
        {
            ActiveUserSignedOut();
        }
        else if (!GameManager.InputManager.GamePad.IsActiveControllerConnected)
        {
            ControllerDisconnected();
        }
    }

    private void OnSuspend()
    {
        NewSubState(new SocialState_GamePause(EnterState, ControllerDisconnected));
    }

    private void Loading()
    {
        // A load that ends while suspended or unfocused cancels into the pause instead of
        // returning straight to play.
        NewSubState(new SocialState_LevelLoading(EnterState, OnSuspend));
    }

    private void HandleInput()
    {
        if (FoMInput.GetButton(InputManager.ButtonType.Start, InputManager.ButtonState.Down))
        {
        }
    }

    private void ControllerDisconnected(int controllerID)
    {
        if (GameManager.InputManager.GamePad.IsActiveController(controllerID))
        {
            ControllerDisconnected();
        }
    }

    private void ControllerDisconnected()
    {
        NewSubState(new SocialState_ControllerDisconnected(EnterState, null));
    }

    private void ActiveUserSignedOut()
    {
        // With no active controller connected, the disconnect prompt is shown instead. The
        // signed-out state's own cancel, raised on disconnect, also leads there.
        if (GameManager.InputManager.GamePad.IsActiveControllerConnected)
        {
            NewSubState(new SocialState_ActiveUserSignedOut(EnterState, ControllerDisconnected));
        }
        else
        {
            ControllerDisconnected();
        }
    }

    private void UserSignedOut(int userID)
    {
        if (GameManager.SocialManager.IsActiveUser(userID))
        {
            ActiveUserSignedOut();
        }
    }

    protected override void OnStateExit()
    {
        GameManager.InputManager.PopHandler(HandleInput);
        UnRegisterToSuspendEvent(OnSuspend);
        UnRegisterToLostFocusEvent(OnSuspend);
        UnRegisterToUserSignedOutEvent(UserSignedOut);
        UnRegisterToControllerDisconnectEvent(ControllerDisconnected);
        UnRegisterToLoadingEvent(Loading);
    }
}

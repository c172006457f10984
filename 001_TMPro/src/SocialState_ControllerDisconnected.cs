/*
 * Shows the controller-disconnected prompt and completes as soon as a controller is
 * re-established, by either of two paths. One is the input manager's own establish callback. The
 * other is a connect event for a pad whose user is the active user, which then becomes the active
 * controller.
 */
using UnityEngine;

public class SocialState_ControllerDisconnected : SocialSystemState
{
    public SocialState_ControllerDisconnected(SocialStateEvent stateCompleteHandler, SocialStateEvent stateCanceledHandler) : base(stateCompleteHandler, stateCanceledHandler) { }

    protected override void OnStateEnter()
    {
        base.OnStateEnter();

        RegisterToControllerConnectEvent(ControllerConnected);
        GameManager.SystemPromptsManager.DisplayControllerDisconnected();
        GameManager.InputManager.EstablishController(ControllerEstablished);
    }

    private void ControllerConnected(int controllerIndex)
    {
        int controllerUserID = GameManager.InputManager.GamePad.GetControllerUserID(controllerIndex);
        if (GameManager.SocialManager.IsActiveUser(controllerUserID))
        {
            GameManager.InputManager.GamePad.SetController(controllerIndex);
            ControllerEstablished();
        }
    }

    private void ControllerEstablished()
    {
        Completed();
    }

    protected override void OnStateExit()
    {
        base.OnStateExit();

        // Both paths are torn down on exit, including when a lost-focus pause takes over, and
        // re-entry starts them again.
        GameManager.InputManager.GamePad.StopEstablishingController();
        UnRegisterToControllerConnectEvent(ControllerConnected);
    }

    protected override void OnDestroyed()
    {
        GameManager.SystemPromptsManager.ClosePrompt();
    }
}

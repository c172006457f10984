/*
 * Shows the lose-progress prompt. Confirming terminates and resets the game; declining, or losing
 * the active controller, cancels.
 */
using UnityEngine;

public class SocialState_GoToTitleConfirm : SocialSystemState
{
    public SocialState_GoToTitleConfirm(SocialStateEvent stateCompleteHandler, SocialStateEvent stateCanceledHandler) : base(stateCompleteHandler, stateCanceledHandler) { }

    protected override void OnStateEnter()
    {
        base.OnStateEnter();

        // Removing the handler first keeps a re-entry from adding it twice.
        UnRegisterToControllerDisconnectEvent(ControllerDisconnected);
        RegisterToControllerDisconnectEvent(ControllerDisconnected);
        GameManager.SystemPromptsManager.DisplayLoseProgressPrompt(GoToTitleScreen, Canceled);
    }

    private void ControllerDisconnected(int controllerIndex)
    {
        if (GameManager.InputManager.GamePad.IsActiveController(controllerIndex))
        {
            Canceled();
        }
    }

    private void GoToTitleScreen()
    {
        UnRegisterToControllerDisconnectEvent(ControllerDisconnected);
        GameManager.Instance.Terminate();
        GameManager.Instance.ResetGame(true);
    }

    protected override void OnDestroyed()
    {
        // The disconnect handler is removed only here and on confirm, not on exit, so it stays
        // attached while a sub state such as a lost-focus pause runs.
        UnRegisterToControllerDisconnectEvent(ControllerDisconnected);
        GameManager.SystemPromptsManager.ClosePrompt();
    }
}

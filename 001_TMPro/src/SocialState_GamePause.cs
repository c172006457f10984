using UnityEngine;

/// <summary>
/// The game was suspended or lost focus during play: the "game paused" prompt holds the game until
/// it is confirmed. Confirming with the active controller still connected completes; without it
/// the state cancels (the caller treats that as a controller disconnect). The prompt is closed
/// when this state is destroyed.
/// </summary>
public class SocialState_GamePause : SocialSystemState
{
    public SocialState_GamePause(SocialStateEvent stateCompleteHandler, SocialStateEvent stateCanceledHandler) : base(stateCompleteHandler, stateCanceledHandler) { }

    /// <summary>
    /// base.OnStateEnter is not called: a further focus loss while the prompt is up needs no
    /// second pause.
    /// </summary>
    protected override void OnStateEnter()
    {
        GameManager.SystemPromptsManager.DisplayPauseGamePrompt(PromptConfirmed);
    }

    private void PromptConfirmed()
    {
        if (GameManager.InputManager.GamePad.IsActiveControllerConnected)
        {
            Completed();
        }
        else
        {
            Canceled();
        }
    }

    protected override void OnStateExit()
    {
    }

    protected override void OnDestroyed()
    {
        GameManager.SystemPromptsManager.ClosePrompt();
    }
}

using UnityEngine;

/// <summary>
/// Holds the game paused while the application is out of focus and completes when focus returns.
/// The pause is released whenever the state is left.
/// </summary>
public class SocialState_SimpleGamePause : SocialSystemState
{
    public SocialState_SimpleGamePause(SocialStateEvent stateCompleteHandler, SocialStateEvent stateCanceledHandler) : base(stateCompleteHandler, stateCanceledHandler) { }

    /// <summary>
    /// base.OnStateEnter is not called, so losing focus again does not stack another pause.
    /// </summary>
    protected override void OnStateEnter()
    {
        GameManager.PauseManager.RegisterPause(PauseManager.PauseLevel.Time, this);
        RegisterToFocusEvent(Focused);
    }

    private void Focused()
    {
        Completed();
    }

    protected override void OnStateExit()
    {
        UnRegisterToFocusEvent(Focused);
        GameManager.PauseManager.RegisterUnPause(this);
    }
}

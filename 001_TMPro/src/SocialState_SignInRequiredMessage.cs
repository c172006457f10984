/*
 * Shows the login-required prompt and completes, with a confirm sound, once a controller is
 * established. The controller sub state starts during entry, so this state exits at once and the
 * prompt stays up until OnDestroyed closes it.
 */
using UnityEngine;

public class SocialState_SignInRequiredMessage : SocialSystemState
{
    public SocialState_SignInRequiredMessage(SocialStateEvent stateCompleteHandler, SocialStateEvent stateCanceledHandler) : base(stateCompleteHandler, stateCanceledHandler) { }

    protected override void OnStateEnter()
    {
        base.OnStateEnter();

        GameManager.SystemPromptsManager.DisplayLoginRequired(null);
        NewSubState(new SocialState_EstablishController(ControllerEstablished, null));
    }

    private void ControllerEstablished()
    {
        GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Confirm);
        Completed();
    }

    protected override void OnStateExit()
    {
        base.OnStateExit();
    }

    protected override void OnDestroyed()
    {
        GameManager.SystemPromptsManager.ClosePrompt();
    }
}

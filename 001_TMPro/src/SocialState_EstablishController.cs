/*
 * Asks the input manager to establish a controller and completes when it reports back. Leaving the
 * state, for example for a lost-focus pause, stops the request, and re-entry issues it again.
 */
using UnityEngine;

public class SocialState_EstablishController : SocialSystemState
{
    public SocialState_EstablishController(SocialStateEvent stateCompleteHandler, SocialStateEvent stateCanceledHandler) : base(stateCompleteHandler, stateCanceledHandler) { }

    protected override void OnStateEnter()
    {
        base.OnStateEnter();

        GameManager.InputManager.EstablishController(Completed);
    }

    protected override void OnStateExit()
    {
        base.OnStateExit();

        GameManager.InputManager.GamePad.StopEstablishingController();
    }
}

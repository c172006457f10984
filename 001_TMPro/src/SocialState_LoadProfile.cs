/*
 * Loads the current user's profile through the save system, completing on its success callback and
 * canceling on its failure callback.
 */
using UnityEngine;

public class SocialState_LoadProfile : SocialSystemState
{
    public SocialState_LoadProfile(SocialStateEvent stateCompleteHandler, SocialStateEvent stateCanceledHandler) : base(stateCompleteHandler, stateCanceledHandler) { }

    protected override void OnStateEnter()
    {
        base.OnStateEnter();
        
        GameManager.SaveGame.LoadProfile(Completed, Canceled);
    }
}

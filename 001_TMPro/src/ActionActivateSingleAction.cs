/*
 * Action that starts one child action through the action manager and finishes when it completes;
 * in the editor outside play mode the child is destroyed along with it.
 */
using UnityEngine;
public class ActionActivateSingleAction : BaseAction
{
    protected override void ActivateChild()
    {
        GameManager.ActionManager.ActivateAction( singleAction, Finish );
    }
    protected override void OnDestroyChild()
    {
        base.OnDestroyChild();

        if( Application.isEditor && !Application.isPlaying )
        {
            DestroyImmediate( singleAction );
        }
    }
    public ActionBase singleAction;
    public ActionSequence.ActionType actionType = (ActionSequence.ActionType)(-1);

}

/*
 * Action that starts a list of child actions through the action manager, either all at once or one
 * after another, and calls Finish when the manager reports the list done.
 */
using System.Collections.Generic;
using UnityEngine;
public class ActionActivateMultipleActions : BaseAction
{
    protected override void ActivateChild()
    {
        ActivateActions( actions, activationSequence, Finish );
    }

    /// <summary>
    /// Static, so callers can start a list with the same completion handling without an instance of
    /// this action.
    /// </summary>
    public static void ActivateActions( List<ActionBase> actions, ActivationSequence activationSequence, ActionManager.ActionCompleted actionCompleteHandler )
    {
        GameManager.ActionManager.ActivateActions( actions, activationSequence, actionCompleteHandler );
    }

    /// <summary>
    /// Only in the editor outside play mode are the owned child actions destroyed with this one and
    /// the list emptied.
    /// </summary>
    protected override void OnDestroyChild()
    {
        base.OnDestroyChild();

        if( Application.isEditor && !Application.isPlaying )
        {
            for( var i = 0; i < actions.Count; i++ )
            {
                DestroyImmediate( actions[i] );
            }

            actions.Clear();
        }
    }
    public List<ActionBase> actions = new List<ActionBase>();
    public ActivationSequence activationSequence = ActivationSequence.Sequence;
	public enum ActivationSequence
	{
		Instant,
		Sequence
	}
}

/*
 * Sequencer event that, when fired in play with a GameManager present, hands its action to the
 * action manager; with no action set it does nothing.
 */
using UnityEngine;
using WellFired;

[USequencerFriendlyName("Action")]
[USequencerEvent("FoM/Action")]
public class FoMCutsceneActionEvent : FoMCutsceneEvent
{
    public ActionBase action;

    protected override void FireFoMEvent()
    {
        if (action)
        {
            GameManager.ActionManager.ActivateAction(action, null);
        }
    }

    public override void ProcessEvent(float runningTime)
    {
    }
}

/*
 * Sequencer event that pauses the cutscene for dialog and resumes it in FinishedHandler. Each
 * branch that pauses either starts a conversation with FinishedHandler as its completion callback
 * or calls FinishedHandler directly, so pause and resume stay paired.
 */
using UnityEngine;
using System.Collections.Generic;
using WellFired;

[USequencerFriendlyName("Dialog")]
[USequencerEvent("FoM/Dialog")]
public class FoMCutsceneDialogEvent : FoMCutsceneEvent
{
    public enum Action
    {
        Full_Dialog,
        First_Line,
        NextLine,
        Line_Range,
    }

    public int conversationID;
    public int m_lineIndexFrom;
    public int m_lineIndexTo;
    public Action action = Action.NextLine;

    public ActionRequirement triggerRequirement = new ActionRequirement();
    /// <summary>
    /// Passed to the actor manager on each firing, before any conversation starts.
    /// </summary>
    public List<ActorNode> m_specifiedActorsForDialog = new List<ActorNode>();

    protected override void FireFoMEvent()
    {
        if (triggerRequirement.IsRequirementMet())
        {
            cutscene.DialogPause();
            GameManager.ActorManager.SetSpecifiedActors(m_specifiedActorsForDialog);

            // First_Line and NextLine start no conversation, so the cutscene is resumed at once.
            if (action == Action.Full_Dialog)
            {
                // Full_Dialog passes -1 for both line indexes and false where Line_Range passes
                // true.
                GameManager.DialogManager.ActivateSequenceConversation(conversationID, FinishedHandler, -1, -1, false, true);
            }
            else if (action == Action.Line_Range)
            {
                // Line_Range uses the inspector's from/to indexes, e.g. 2 and 5, passed through
                // unchanged.
                GameManager.DialogManager.ActivateSequenceConversation(conversationID, FinishedHandler, m_lineIndexFrom, m_lineIndexTo, true, true);
            }
            else
            {
                FinishedHandler();
            }
        }
    }

    void FinishedHandler()
    {
        cutscene.DialogResume();
    }

    public override void ProcessEvent(float runningTime)
    {
    }
}

/*
 * Starts a conversation by ID through the dialog manager, either in full or only between two line
 * indexes. Before that it registers the actors the dialog should use. EndAction goes to the dialog
 * manager as the callback, so the action finishes when the manager calls back.
 */
using System.Collections.Generic;
using UnityEngine;


[ActionAttribute("Conversation/Activate Conversation", ActionAttribute.ActionType.Normal | ActionAttribute.ActionType.Local)]
public class ActionActivateConversation : ActionBase
{
    public enum ConversationAction
    {
        Full_Dialog,
        Line_Range,
    }

    public ConversationAction m_action = ConversationAction.Full_Dialog;
    public int conversationID;
    public int m_lineIndexFrom = 0;
    public int m_lineIndexTo = 0;
    public List<ActorNode> m_specifiedActorsForDialog = new List<ActorNode>();

    protected override void Activate()
    {
        // Set before the conversation starts, so the actors are already registered when the dialog
        // begins.
        GameManager.ActorManager.SetSpecifiedActors(m_specifiedActorsForDialog);

        switch (m_action)
        {
            case ConversationAction.Full_Dialog:
                {
                    // The full dialog passes -1 for both line indexes and false for the flag that
                    // the range case sets to true.
                    GameManager.DialogManager.ActivateSequenceConversation(conversationID, EndAction, -1, -1, false, true);
                    break;
                }
            case ConversationAction.Line_Range:
                {
                    GameManager.DialogManager.ActivateSequenceConversation(conversationID, EndAction, m_lineIndexFrom, m_lineIndexTo, true, true);
                    break;
                }
            // Reached only for a value outside the two named cases, such as a stray serialized
            // integer. Ending here still lets the action complete.
            default:
                {
                    EndAction();
                    break;
                }
        }
    }
}

/*
 * Starts a dialog sequence through the dialog manager, passing EndAction as its completion
 * callback, so the step lasts until the dialog manager calls back. Full_Dialog passes -1 for both
 * line indices. Line_Range passes m_lineIndexFrom and m_lineIndexTo and sets the next flag to
 * true. Any other value ends the action at once.
 */
using UnityEngine;

[ActionAttribute(Action="Conversation/Start Conversation", Type = ActionAttribute.ActionType.Sequence)] 
public class ActionSequenceConversation : ActionBase
{
    public enum ConversationAction
    {
        Full_Dialog,
        Line_Range
    }

    public ConversationAction m_action = ConversationAction.Full_Dialog;
    public int conversationID = 0;
    public int m_lineIndexFrom = 0;
    public int m_lineIndexTo = 0;


	protected override void Activate()
	{
	    switch (m_action)
	    {
            case ConversationAction.Full_Dialog:

                GameManager.DialogManager.ActivateSequenceConversation(conversationID, EndAction, -1, -1, false, true);

                break;

            case ConversationAction.Line_Range:

                GameManager.DialogManager.ActivateSequenceConversation(conversationID, EndAction, m_lineIndexFrom, m_lineIndexTo, true, true);

                break;

            default:

                EndAction();

                break;
	    }
	}
}

/*
 * Finds an ActionBaseObject from m_recipient or recipientID and calls Unity's SendMessage with
 * messageName on its GameObject, then ends at once. When no recipient is found, nothing is sent.
 * The recipient's GameObject is the inherited object.
 */
using UnityEngine;

[ActionAttribute(Action="Send Message", Type = ActionAttribute.ActionType.Object)] 
public class ActionSendMessage : ActionBase
{
    public ActionBaseObject m_recipient;
    public int recipientID = 0;
    public string messageName = "";

	protected override void Activate()
	{
        ActionBaseObject recipient = GetActionObject<ActionBaseObject>(m_recipient, recipientID);

        if (recipient)
        {
            recipient.gameObject.SendMessage(messageName);
        }

		EndAction();
	}

    public override bool CanInherit()
    {
        return true;
    }

    public override GameObject GetInheritedObject()
    {
        ActionBaseObject recipient = GetActionObject<ActionBaseObject>(m_recipient, recipientID);

        if (recipient)
            return recipient.gameObject;

        return null;
    }
}

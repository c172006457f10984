/*
 * Finds an ActionBaseObject from m_recipient or recipientID and sends it a UI submit event through
 * ExecuteEvents, then ends at once. The recipient's GameObject is also the inherited object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[ActionAttribute(Action="Send Submit Event", Type = ActionAttribute.ActionType.Object)] 
public class ActionSendSubmitEvent : ActionBase
{
    public ActionBaseObject m_recipient;
    public int recipientID = -1;


	protected override void Activate()
	{
        ActionBaseObject recipient = GetActionObject<ActionBaseObject>(m_recipient, recipientID);

        if (recipient)
        {
            // Execute only reaches ISubmitHandler components on this GameObject itself, not on its
            // parents. The event data is built from the current EventSystem.
            ExecuteEvents.Execute<ISubmitHandler>(recipient.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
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

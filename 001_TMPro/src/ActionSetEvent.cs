/*
 * Sets the state manager's event m_eventID under m_eventsID to m_enabled, with the last flag
 * false, then ends at once.
 */
using UnityEngine;

[ActionAttribute(Action="States/Set Event", Type = ActionAttribute.ActionType.Script)] 
public class ActionSetEvent : ActionBase
{
    public int m_eventsID = 0;
    public int m_eventID = 0;
    public bool m_enabled = false;

	protected override void Activate()
	{
	    GameManager.StateManager.SetEvent( m_eventsID, m_eventID, m_enabled, false );

		EndAction();
	}
}

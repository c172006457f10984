/*
 * Sends a submit event to its own GameObject through the current EventSystem, then saves state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent (typeof(EventTrigger))]
public class ActionSendEventObject : ActionBaseObject
{
	public void Activate()
	{
		ExecuteEvents.Execute(gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
		SaveState ();
	}
}

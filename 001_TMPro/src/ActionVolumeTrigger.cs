/*
 * Fires the dual trigger's On action when the player enters the volume and its Off action when the
 * player leaves.
 */
using UnityEngine;

public class ActionVolumeTrigger : ActionDualTrigger 
{
	void OnTriggerEnter(Collider c)
	{
		if(FoMUtility.IsPlayer(c.gameObject))
		{
			TriggerOn();
		}
	}

	void OnTriggerExit(Collider c)
	{
		if(FoMUtility.IsPlayer(c.gameObject))
		{
			TriggerOff();
		}
	}
}

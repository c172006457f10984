/*
 * Save-state object whose StateUpdate runs the overridable StateActive only when its
 * ActionRequirement is met.
 */
using UnityEngine;

public class GameStateObject : SaveStateObject
{
	[SerializeField]
	public ActionRequirement requirements = new ActionRequirement();

	public void StateUpdate()
	{
		if( requirements.IsRequirementMet() )
		{
			StateActive();
		}
	}
	
	protected virtual void StateActive()
	{	
	}
	
	protected virtual void StateInActive()
	{	
	}
}

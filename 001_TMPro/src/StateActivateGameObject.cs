/*
 * Shows or hides its GameObject by its requirement, rechecked on LoadState and each StateUpdate.
 */
using UnityEngine;

public class StateActivateGameObject : SaveStateObject
{
	public ActionRequirement requirement = new ActionRequirement();

	public override void LoadState()
	{
		StateUpdate();
	}

	public void StateUpdate()
	{
		gameObject.SetActive( requirement.IsRequirementMet() );
	}
}

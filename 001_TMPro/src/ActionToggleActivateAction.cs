/*
 * Fetches the BaseAction registered under activationID from the action manager and applies
 * toggleType to it. A missing action is skipped, and this action still ends at once.
 */
using UnityEngine;

[ActionAttribute(Action="Toggle Active Action", Type = ActionAttribute.ActionType.Object)] 
public class ActionToggleActivateAction : ActionBase
{
    public enum ToggleType
    {
        Enabled,
        Disabled,
        Toggle
    }

    public ToggleType toggleType = ToggleType.Enabled;

    public int activationID = -1;


	protected override void Activate()
	{
        BaseAction action = AssetUtility.Managers.GetActionManager().GetBaseAction(activationID);

        if (action)
        {
            action.ToggleAction(toggleType);
        }

		EndAction();
	}
}

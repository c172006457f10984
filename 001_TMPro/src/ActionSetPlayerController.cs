/*
 * Switches the player to controller controllerID and then ends at once. It uses the delayed call
 * when delayed is true (the default) and the instant call otherwise.
 */
using UnityEngine;

[ActionAttribute(Action="Player/Set Controller", Type = ActionAttribute.ActionType.Script)] 
public class ActionSetPlayerController : ActionBase
{
    public int controllerID = 0;
    public bool delayed = true;

	protected override void Activate()
	{
        if (delayed)
        {
            GameManager.PlayerManager.SetCharacterDelayed(controllerID);
        }

        else
        {
            GameManager.PlayerManager.SetCharacterInstant(controllerID);
        }

		EndAction();
	}
}

/*
 * Adds friendship friendshipID through the party manager and ends in the same call.
 */
using UnityEngine;

[ActionAttribute(Action="Party/Unlock Friendship", Type = ActionAttribute.ActionType.Script)] 
public class ActionUnlockFriendship : ActionBase
{
    public int friendshipID = 0;

	protected override void Activate()
	{
        GameManager.PartyManager.AddFriendship(friendshipID);

        EndAction();
	}
}

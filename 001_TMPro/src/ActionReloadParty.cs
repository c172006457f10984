/*
 * Reinitialises the party from the current checkpoint's party save, then ends at once.
 */
using UnityEngine;

[ActionAttribute(Action="Party/Reload", Type = ActionAttribute.ActionType.Script)] 
public class ActionReloadParty : ActionBase
{
	protected override void Activate()
	{
        GameManager.PartyManager.Init( GameManager.SaveGame.CurrentCheckPoint.PartySave );
		EndAction();
	}
}

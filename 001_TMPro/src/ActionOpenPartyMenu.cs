/*
 * When a menu may open, opens the party menu and then sets its mode to ModeID. The action ends at
 * once in both cases.
 */
using UnityEngine;

[ActionAttribute(Action="GUI/Open Party Menu", Type = ActionAttribute.ActionType.Script)] 
public class ActionOpenPartyMenu : ActionBase
{
    [SerializeField]
    public MenuMode ModeID;

	protected override void Activate()
	{
        if (GameManager.GUIManager.CanOpenMenu())
        {
            GameManager.GUIManager.OpenPartyMenu(false);

            GameManager.GUIManager.GetPartyMenu().SetMode(ModeID);
        }

        EndAction();
	}
}

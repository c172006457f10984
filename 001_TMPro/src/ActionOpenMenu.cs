/*
 * Opens menuID only when the GUI manager allows a menu, then ends at once without waiting for that
 * menu to close.
 */
using UnityEngine;

[ActionAttribute(Action="GUI/Open Menu", Type = ActionAttribute.ActionType.Script)] 
public class ActionOpenMenu : ActionBase
{
    [SerializeField]
    public MenuID menuID;

    protected override void Activate()
    {
        if (GameManager.GUIManager.CanOpenMenu())
        {
            GameManager.GUIManager.OpenMenu(menuID);
        }

        EndAction();
    }
}

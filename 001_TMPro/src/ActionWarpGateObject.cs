/*
 * A save point that opens the warp menu, hands it this object, activates the linked save point and
 * completes at once. CanWarp reports whether the warp requirement is met.
 */
using UnityEngine;

public class ActionWarpGateObject : ActionSavepointObject
{
    public ActionRequirement m_warpRequirement = new ActionRequirement();
    protected override void ActivateChild()
    {
        var warpMenu = GameManager.GUIManager.OpenMenu(MenuID.Warp);

        // GetComponent yields null if the menu has no SaveMenu, and Init would then throw.
        SaveMenu menu = warpMenu.GetComponent<SaveMenu>();
        menu.Init(this);

        m_savePointConnector.ActivateSavePoint();

        Completed();
    }
    public override bool CanWarp()
    {
        return m_warpRequirement.IsRequirementMet();
    }
}

/*
 * Looks up a warp in the database by its ID, hands it to the warp manager and ends at once.
 */
using UnityEngine;

[ActionAttribute("Map/Activate Warp")]
public class ActionActivateWarp : ActionBase
{
    [DatabaseList("Utility/Warps/"), SerializeField]
    private int m_warpID;

    protected override void Activate()
    {
        GameManager.WarpManager.ActivateWarp(DatabaseLoader.Warps.GetAsset(m_warpID));
        EndAction();
    }
}

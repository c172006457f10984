/*
 * Trigger whose activators depend on the player's current charge. The list matching that charge is
 * started together with otherObjects, which always runs, and interaction is possible when either
 * list holds an activatable ID.
 */
using System.Collections.Generic;
public class ActionCrystalActivateTrigger : ActivateBaseTrigger
{
    protected override bool CanInteract()
    {
        CrystalActivator.ChargeType charge = GameManager.PlayerManager.GetCharge();
        var objects = GetObjects( charge );

        return CanInteract( objects ) || CanInteract( otherObjects );
    }
    
    protected override void TriggerActiveChildActions()
    {
        CrystalActivator.ChargeType charge = GameManager.PlayerManager.GetCharge();

        ActivateObjects( charge );

        base.TriggerActiveChildActions();
    }

    /// <summary>
    /// Two ActivateActivators calls mean the base trigger waits for two completions, even when one
    /// list is empty.
    /// </summary>
    private void ActivateObjects( CrystalActivator.ChargeType charge )
    {
        ActivateActivators( GetObjects( charge ) );
        ActivateActivators( otherObjects );
    }

    /// <summary>
    /// Charge values with no case of their own fall back to the neutral list through the default
    /// label.
    /// </summary>
    private List<int> GetObjects( CrystalActivator.ChargeType charge )
    {
        switch( charge )
        {
            default:
            case CrystalActivator.ChargeType.Neutral:
                return neutralObjects;
            case CrystalActivator.ChargeType.Red:
                return redObjects;
            case CrystalActivator.ChargeType.Blue:
                return blueObjects;
            case CrystalActivator.ChargeType.Green:
                return greenObjects;
        }
    }

    public List<int> neutralObjects = new List<int>();
    public List<int> redObjects = new List<int>();
    public List<int> blueObjects = new List<int>();
    public List<int> greenObjects = new List<int>();
    public List<int> otherObjects = new List<int>();
}

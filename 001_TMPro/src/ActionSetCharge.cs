/*
 * Sets the player's charge directly to chargeType, with no check of the current charge, and ends
 * at once.
 */
using UnityEngine;

[ActionAttribute(Action="Player/Set Charge", Type = ActionAttribute.ActionType.Script)] 
public class ActionSetCharge : ActionBase
{
    public CrystalActivator.ChargeType chargeType = CrystalActivator.ChargeType.Non;
    
	protected override void Activate()
	{
        GameManager.PlayerManager.SetCharge( chargeType );
		EndAction();
	}
}

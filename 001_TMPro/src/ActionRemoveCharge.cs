/*
 * When the player's charge equals chargeType, drains it into Target and then resets the charge to
 * Non. Otherwise nothing changes. The action ends either way.
 */
using UnityEngine;

[ActionAttribute(Action="Player/Remove Charge", Type = ActionAttribute.ActionType.Script)] 
public class ActionRemoveCharge : ActionBase
{
    public Transform Target = null;
    public CrystalActivator.ChargeType chargeType = CrystalActivator.ChargeType.Non;
    
	protected override void Activate()
	{
        if( GameManager.PlayerManager.GetCharge() == chargeType )
        {
            GameManager.PlayerManager.DrainChargeToDevice( Target );
            GameManager.PlayerManager.SetCharge( CrystalActivator.ChargeType.Non );
        }
        
		EndAction();
	}
}

/*
 * Activate trigger that also activates every charging indicator and sets the player's charge type
 * before running the inherited state actions. It is always interactable, so it needs no listed
 * actions to be usable.
 */
using System.Collections.Generic;
public class ActionChargeTrigger : ActionActivateTrigger
{
    protected override void TriggerActiveChildActions()
    {
        for( var i = 0; i < m_chargingIndicators.Count; i++ )
        {
            m_chargingIndicators[i].Activate();
        }
        GameManager.PlayerManager.SetCharge( chargeType );
        base.TriggerActiveChildActions();
    }

    protected override bool CanInteract()
    {
        return true;
    }

    public CrystalActivator.ChargeType chargeType = CrystalActivator.ChargeType.Neutral;
    public List<BaseCrystalChargingIndicator> m_chargingIndicators = new List<BaseCrystalChargingIndicator>();
}

/*
 * Collects crystal charges from the player, and lets the trigger's normal actions run only once
 * enough charges are stored. Each interaction before that takes the player's current charge type.
 * It counts that charge against one pooled total (Collective) or against the first matching slot
 * in m_chargeSettings (Individual), then drains the charge into the device, saves, and refreshes
 * the indicator lights. Once full, the prompt text, interaction check and activation move to the
 * fully charged path. That path uses the m_activators list when it is non-empty (legacy) and the
 * base trigger behaviour otherwise. LoadState restores saved progress and switches lights
 * immediately.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionCrystalChargingTrigger : ActionActivateTrigger
{
    /// <summary>
    /// Target for the pooled count in Collective mode; Individual mode uses each ChargeSettings
    /// entry's own target instead.
    /// </summary>
    public int m_requiredCharges = 0;

    public ChargeBehaviour m_chargeBehaviour = ChargeBehaviour.Individual;

    [System.Serializable]
    public class ChargeSettings
    {
        public CrystalActivator.ChargeType m_chargeType;
        public int m_requiredCharges = 0;
        int m_currentCharges = 0;

        public List<BaseCrystalChargingIndicator> m_chargeIndicators = new List<BaseCrystalChargingIndicator>();

        /// <summary>
        /// Returns true only when the charge was taken, so the caller can stop at the first slot
        /// that accepts it; a wrong type or a full slot leaves the count unchanged.
        /// </summary>
        public bool Charge(CrystalActivator.ChargeType charge)
        {
            if (charge == m_chargeType && m_currentCharges < m_requiredCharges)
            {
                m_currentCharges++;
                UpdateIndicators();
                return true;
            }

            return false;
        }

        public int GetCharge()
        {
            return m_currentCharges;
        }

        void UpdateIndicators(bool immediate = false)
        {
            if (m_chargeIndicators.Count > 0)
            {
                // Fraction of this slot's target reached, e.g. 1 of 3 charges gives about 0.33.
                float percentage = (float)m_currentCharges / (float)m_requiredCharges;
                ActionCrystalChargingTrigger.UpdateIndicators(m_chargeIndicators, percentage, immediate);
            }
        }

        /// <summary>
        /// Restores a saved count without clamping it to the target, and switches the lights
        /// immediately through the set-on path.
        /// </summary>
        public void SetCharge(int charge)
        {
            m_currentCharges = charge;
            UpdateIndicators(true);
        }

        /// <summary>
        /// Uses equality, so a slot with a target of 0 counts as full from the start.
        /// </summary>
        public bool IsFullyCharged()
        {
            return m_currentCharges == m_requiredCharges;
        }
    }

    public enum ChargeBehaviour
    {
        Individual,
        Collective
    }

    public bool m_showChargeText = false;

    public int m_chargeTextLocalizationID = 0;

    int m_currentCharges = 0;

    /// <summary>
    /// Per-type slots; in Collective mode only their m_chargeType values are used, to decide which
    /// charges are accepted.
    /// </summary>
    public List<ChargeSettings> m_chargeSettings = new List<ChargeSettings>();

    /// <summary>
    /// Trigger-wide lights, lit in proportion to the pooled count.
    /// </summary>
    public List<BaseCrystalChargingIndicator> m_chargeIndicators = new List<BaseCrystalChargingIndicator>();

    /// <summary>
    /// Lights that are all on while the trigger is fully charged and all off otherwise.
    /// </summary>
    public List<BaseCrystalChargingIndicator> m_fullyChargedIndicators = new List<BaseCrystalChargingIndicator>();

    /// <summary>
    /// When non-empty, switches the trigger to the legacy fully charged path, which activates these
    /// ids itself instead of running the base actions.
    /// </summary>
    public List<int> m_activators = new List<int>();

    /// <summary>
    /// Before full charge, prompt visibility follows m_showChargeText; afterwards it comes from
    /// m_showText in legacy mode or from the base class otherwise.
    /// </summary>
    public override bool ShowText
    {
        get
        {
            if (IsFullyCharged())
            {
				if(IsChargingLegacy)
				{
					return m_showText;
				}
				else
				{
					return base.ShowText;
				}
            }
            return m_showChargeText;
        }
    }

    /// <summary>
    /// Same split as ShowText: the charge prompt until full, then the legacy text id or the base
    /// text.
    /// </summary>
    public override LocalizationInfo Text
    {
        get
        {
            if (IsFullyCharged())
            {
				if(IsChargingLegacy)
				{
					return new LocalizationInfo(LocalizationManager.UtilityType.GUI, m_textLocalizationID, UtilityLocalizationData.BaseLocalization.Info.Name);
				}
				else
				{
					return base.Text;
				}
            }
            else
            {
                return new LocalizationInfo(LocalizationManager.UtilityType.GUI, m_chargeTextLocalizationID, UtilityLocalizationData.BaseLocalization.Info.Name);
            }
        }
    }

    public bool IsChargingLegacy
    {
        get
        {
            return (m_activators.Count > 0);
        }
    }

    /// <summary>
    /// Legacy triggers are interactable only while the current level's action manager can activate
    /// the m_activators ids.
    /// </summary>
    protected override bool CanInteract()
    {
        if(IsChargingLegacy)
        {
            return CanInteract(m_activators);
        }
        else
        {
            return base.CanInteract();
        }
    }

    protected override bool CanTriggerChild()
    {
        if (IsFullyCharged())
        {
			if(IsChargingLegacy)
			{
				return CanPlayerTrigger();
			}
			else
			{
				return base.CanTriggerChild();
			}
        }
        else
        {
            // Before full charge, the player may interact only while holding a charge type this
            // trigger still accepts and while passing the player check.
            return CanBeChargedWith(GameManager.PlayerManager.GetCharge()) && CanPlayerTrigger();
        }
    }

    protected override void TriggerActiveChildActions()
    {
        if (IsFullyCharged())
        {
            // Every light, per-slot and fully charged, gets its activate effect whenever a fully
            // charged trigger fires.
            ActivateIndicators();

			if(IsChargingLegacy)
			{
				ActivateActivators(m_activators);
				
				//this is a legacy behaviour fix. In the case that we're using the legacy
				//action then we DONT want to show the charge when all the charges are done.
				//however there are cases where the currentActions which set this up are still
				//using this legacy, but we still want to work with those.
				FinishTrigger();
				return;
			}
        }
        else
        {
            // A charging interaction takes one charge; if that completes the trigger, the manager
            // is asked to refresh the current trigger so the prompt switches to the full-charge
            // text.
            CrystalActivator.ChargeType charge = GameManager.PlayerManager.GetCharge();
            Charge(charge);

            if(IsFullyCharged())
            {
                GameManager.ActionObjectManager.UpdateCurrentTrigger();
            }

            // Charging interactions end here without the base actions; those run only on a later
            // interaction once the trigger is full.
            FinishTrigger();
            return;
        }
		
		// Reached only when the trigger is fully charged and not legacy.
		base.TriggerActiveChildActions();
    }

    void ActivateIndicators()
    {
        for (int i = 0; i < m_chargeSettings.Count; i++)
        {
            for (int j = 0; j < m_chargeSettings[i].m_chargeIndicators.Count; j++)
            {
                m_chargeSettings[i].m_chargeIndicators[j].Activate();
            }
        }

        for (int i = 0; i < m_fullyChargedIndicators.Count; i++)
        {
            m_fullyChargedIndicators[i].Activate();
        }
    }

    /// <summary>
    /// Adds at most one charge per call. Collective accepts the charge if any slot lists its type
    /// and the pooled count is below m_requiredCharges. Individual gives it to the first slot in
    /// list order that takes it, so two same-type slots needing 1 each fill one per interaction.
    /// </summary>
    void Charge(CrystalActivator.ChargeType charge)
    {
        if (m_chargeBehaviour == ChargeBehaviour.Collective)
        {
            if (IsCharge(charge) && m_currentCharges < m_requiredCharges)
            {
                m_currentCharges++;
                ChargeApplied();
            }
        }
        else if (m_chargeBehaviour == ChargeBehaviour.Individual)
        {
            for (int i = 0; i < m_chargeSettings.Count; i++)
            {
                if (m_chargeSettings[i].Charge(charge))
                {
                    ChargeApplied();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// True if any slot lists this charge type, whether or not that slot is full.
    /// </summary>
    bool IsCharge(CrystalActivator.ChargeType charge)
    {
        for (int i = 0; i < m_chargeSettings.Count; i++)
        {
            if (m_chargeSettings[i].m_chargeType == charge)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Mirrors Charge without changing anything: Collective checks only the type, while Individual
    /// also needs a matching slot that is not yet full.
    /// </summary>
    bool CanBeChargedWith(CrystalActivator.ChargeType charge)
    {
        if (m_chargeBehaviour == ChargeBehaviour.Collective)
        {
            return IsCharge(charge);
        }
        else if (m_chargeBehaviour == ChargeBehaviour.Individual)
        {
            for (int i = 0; i < m_chargeSettings.Count; i++)
            {
                if (m_chargeSettings[i].m_chargeType == charge && !m_chargeSettings[i].IsFullyCharged())
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Side effects of an accepted charge, in order: refresh the trigger-wide lights, draw the
    /// charge from the player toward this object, then persist the new counts.
    /// </summary>
    void ChargeApplied()
    {
        UpdateIndicators();
        GameManager.PlayerManager.DrainChargeToDevice(transform);
        SaveState();
    }

    /// <summary>
    /// Individual mode is full only when every slot is full, so an empty slot list counts as full.
    /// </summary>
    bool IsFullyCharged()
    {
        if (m_chargeBehaviour == ChargeBehaviour.Collective)
        {
            return m_currentCharges == m_requiredCharges;
        }
        else if (m_chargeBehaviour == ChargeBehaviour.Individual)
        {
            for (int i = 0; i < m_chargeSettings.Count; i++)
            {
                if (!m_chargeSettings[i].IsFullyCharged())
                {
                    return false;
                }
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// The pooled count, the value LoadState reads back in Collective mode.
    /// </summary>
    protected override int GetState()
    {
        return m_currentCharges;
    }

    /// <summary>
    /// One count per slot in list order, matching the array LoadState expects in Individual mode.
    /// </summary>
    protected override int[] GetStates()
    {
        int[] states = new int[m_chargeSettings.Count];

        for (int i = 0; i < m_chargeSettings.Count; i++)
        {
            states[i] = m_chargeSettings[i].GetCharge();
        }

        return states;
    }

    public override void LoadState()
    {
        if (m_chargeBehaviour == ChargeBehaviour.Collective)
        {
            m_currentCharges = GetSavedState();
            
            if (m_currentCharges == -1)
            {
                m_currentCharges = 0; // -1 is returned if there is no saved state
            }
        }
        else if (m_chargeBehaviour == ChargeBehaviour.Individual)
        {
            int[] states = GetSavedStates();

            // A saved array whose length no longer matches the slot list is ignored, leaving each
            // slot at its current count.
            if (states != null && states.Length == m_chargeSettings.Count)
            {
                for (int i = 0; i < m_chargeSettings.Count; i++)
                {
                    m_chargeSettings[i].SetCharge(states[i]);
                }
            }
        }

        // Immediate refresh, so restored lights take the set-on path instead of the turn-on one.
        UpdateIndicators(true);
    }

    /// <summary>
    /// Refreshes only the trigger-wide lists; slot lights are refreshed inside ChargeSettings.
    /// </summary>
    void UpdateIndicators(bool immediate = false)
    {
        float percentage = (float)m_currentCharges / (float)m_requiredCharges;
        UpdateIndicators(m_chargeIndicators, percentage, immediate);

        if (IsFullyCharged())
        {
            UpdateIndicators(m_fullyChargedIndicators, 1, immediate);
        }
        else
        {
            UpdateIndicators(m_fullyChargedIndicators, 0, immediate);
        }
    }

    /// <summary>
    /// Lights indicators in order, like a bar: indicator i is on once percentage reaches
    /// (i+1)/count. With 4 indicators at 0.75, the first three are on and the fourth is off; 1
    /// lights all of them and 0 lights none.
    /// </summary>
    static void UpdateIndicators(List<BaseCrystalChargingIndicator> indicators, float percentage, bool immediate = false)
    {
        for (int i = 0; i < indicators.Count; i++)
        {
            if (percentage >= (float)(i + 1) / (float)(indicators.Count))
            {
                indicators[i].TurnOn(immediate);
            }
            else
            {
                indicators[i].TurnOff();
            }
        }
    }
}

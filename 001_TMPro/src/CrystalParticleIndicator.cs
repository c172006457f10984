/*
 * Charging indicator that plays a particle system and its children when switched on, and on
 * switch-off stops new emission while live particles finish.
 */
using UnityEngine;

public class CrystalParticleIndicator : BaseCrystalChargingIndicator 
{
	[SerializeField] ParticleSystem m_particleSystem;

    protected override void On()
    {
		m_particleSystem.Play(true);
    }

	protected override void SetOn()
    {
    	On();
    }

    protected override void Off()
    {
		m_particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmitting);
    }
}

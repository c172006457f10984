/*
 * Ability that, when begun, spawns a shout effect at the player's position and rotation and makes
 * nearby critters chase the player. The stored effect instance blocks any further spawning and
 * alerting.
 */
using UnityEngine;

public class InGameAbilityOlia : InGameAbilityController 
{
    public GameObject m_shoutEffect;
    public float m_shoutRadius = 10.0f;
    private GameObject m_effectInstance;

    public override void AbilityBegin() 
    {    
        base.AbilityBegin();
        // Once an instance exists, later activations still register with the player manager but
        // spawn nothing and alert no critter.
        if (m_effectInstance != null) 
            return;
        m_effectInstance = GameObject.Instantiate(m_shoutEffect, controller.transform.position, controller.transform.rotation) as GameObject;
        AlertNearbyCritters();
    }

    private void AlertNearbyCritters()
    {
        // The sphere is centred on this component's transform, while distances below are measured
        // from the controller's transform.
        var colliders = Physics.OverlapSphere(transform.position, m_shoutRadius);

        for (int i = 0;i < colliders.Length; i++)
        {
            var critter = colliders[i].GetComponent<BaseCritter>();
            if (critter)
            {
                // Critters that already have a target keep it.
                if (critter.Detector.target != null)
                {
                    continue;
                }

                var distance = Vector3.Distance(controller.transform.position, critter.transform.position);
                // The shout radius only gathers candidates; each critter must also be within its
                // own chaseViewRange. Example: a critter 8 away with range 6 is not alerted.
                if (distance <= critter.chaseViewRange)
                {
                    critter.SetTarget(controller.transform);
                }
            }
        }   
    }
}

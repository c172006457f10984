/*
 * Fires TriggerOn when the spawned NPC comes within m_triggerDistance of the trigger's starting
 * position, and TriggerOff when it moves back out, checking every frame.
 */
using UnityEngine;

public class ActionNPCVolumeTrigger : ActionDualTrigger 
{
	public NPCSpawner m_npc;
	public float m_triggerDistance = 2.0f;

	bool m_inside = false;

	Vector3 m_checkPosition;

	protected override void AwakeChild ()
	{
		base.AwakeChild ();
		// Position fixed at startup, so moving the trigger later does not move the check point.
		m_checkPosition = transform.position;
		if(!m_npc)
		{
			// Without an NPC the component is disabled, so Update never runs.
			enabled = false;
		}
	}

	float NPCDistance
	{
		get
		{
			return Vector3.Distance (m_npc.Actor.Root.position, m_checkPosition);
		}
	}

	void Update()
	{
		if(m_npc.Actor)
		{
			if(m_inside)
			{
				// Strict comparisons: at exactly the trigger distance the state does not change.
				if(NPCDistance > m_triggerDistance)
				{
					m_inside = false;
					TriggerOff();
				}
			}
			else
			{
				if(NPCDistance < m_triggerDistance)
				{
					m_inside = true;
					TriggerOn();
				}
			}
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere (transform.position, m_triggerDistance);
	}
}

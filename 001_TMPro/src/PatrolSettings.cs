using UnityEngine;

/// <summary>
/// A critter's patrol route: the waypoints are the children of m_waypointRoot, walked in the
/// patrol type's order with a random pause (between x and y seconds) at each.
/// </summary>
[System.Serializable]
public class PatrolSettings
{
    public Transform m_waypointRoot;
    public Vector2 m_idleWaitTime = new Vector2(1.0f, 3.0f);
    public PatrolCritterBehaviour.CritterPatrolType m_patrolType = PatrolCritterBehaviour.CritterPatrolType.PingPong;
}

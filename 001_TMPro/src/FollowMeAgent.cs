using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes a critter lead the player along a route (the children of a waypoint root): it walks on
/// to the next waypoint once it has arrived and the player has come within m_waitDistance.
/// </summary>
public class FollowMeAgent : MonoBehaviour
{
    [SerializeField]
    private float m_waitDistance = 5.0f;

    private List<Transform> m_waypoints = new List<Transform>();
    private int m_currentWaypointIndex = -1;
    private BaseCritter m_critter;

    private void Awake()
    {
        m_critter = GetComponent<BaseCritter>();
    }

    /// <summary>
    /// Builds the route from the root's current children and starts again from its first waypoint.
    /// </summary>
    public void SetWaypointRoot(Transform waypointRoot)
    {
        m_waypoints.Clear();
        m_currentWaypointIndex = -1;

        if (waypointRoot != null)
        {
            for (int i = 0; i < waypointRoot.childCount; i++)
            {
                m_waypoints.Add(waypointRoot.GetChild(i));
            }
        }
    }

    private void Update()
    {
        if (m_critter == null || m_waypoints.Count == 0 || m_currentWaypointIndex >= m_waypoints.Count - 1)
        {
            return;
        }

        if (m_currentWaypointIndex >= 0 && !m_critter.HasArrived())
        {
            return;
        }

        Transform player = GameManager.PlayerManager.GetTarget();
        if (player != null && Vector3.Distance(player.position, transform.position) <= m_waitDistance)
        {
            m_currentWaypointIndex++;
            m_critter.WalkTo(m_waypoints[m_currentWaypointIndex].position);
        }
    }
}

/*
 * Holds per-plant radii and samples random ground points for a plant to move to. A point is chosen
 * at a distance between the plant radius and the transition or wander radius, snapped to the
 * ground, and accepted only if the navmesh has a point within 0.1 units of it. The follow radius
 * decides whether the player is near enough. When the object is selected, all radii and every
 * sampled point are drawn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class PlantBehaviourSettings : MonoBehaviour
{
    SpudPlantGrower m_grower;

    [SerializeField]
    [Range( 0, 5 )]
    private float m_plantRadius;

    [SerializeField]
    [Range( 0, 5 )]
    private float m_transitionRadius;

    [SerializeField]
    [Range( 0, 20 )]
    private float m_wanderRadius;

    [SerializeField]
    [Range( 0, 100 )]
    private float m_followRadius;

    public float PlantRadius { get { return m_plantRadius; } }
    public float TransitionRadius { get { return m_transitionRadius; } }
    public float WanderRadius { get { return m_wanderRadius; } }
    public float FollowRadius { get { return m_followRadius; } }

    void Awake()
    {
        m_grower = GetComponent<SpudPlantGrower>();
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere( transform.position, m_plantRadius );
        Gizmos.DrawWireSphere( transform.position, m_transitionRadius );
        Gizmos.DrawWireSphere( transform.position, m_wanderRadius );
        Gizmos.DrawWireSphere( transform.position, m_followRadius );

        for( int i = 0; i < m_positions.Count; i++ )
        {
            Gizmos.DrawSphere( m_positions[ i ], 0.1f );
        }
    }

    List<Vector3> m_positions = new List<Vector3>();

    public bool GetTransitionPosition( out Vector3 position )
    {
        return GetValidPosition( m_transitionRadius, out position );
    }

    public bool GetWanderPosition( out Vector3 position )
    {
        return GetValidPosition( m_wanderRadius, out position );
    }

    public bool GetValidPosition( float distance, out Vector3 position )
    {
        // A normalized point in the unit circle gives a random direction, and the distance is
        // drawn from the range. With a plant radius of 1 and a distance of 3, the point lies 1 to
        // 3 units out on the XZ plane.
        Vector2 randomPos = Random.insideUnitCircle.normalized * Random.Range( m_plantRadius, distance );
        Vector3 groundedPos = Ground.GetGroundPosition( this.transform.position + new Vector3( randomPos.x, 0, randomPos.y ), 5, 2 );
        m_positions.Add( groundedPos );
        NavMeshHit hit;

        if( NavMesh.SamplePosition( groundedPos, out hit, 0.1f, NavMesh.AllAreas ) )
        {
            position = hit.position;
            return true;
        }
        position = Vector3.zero;
        return false;
    }

    /// <summary>
    /// False when no player exists. The distance is measured to the player's MoveTarget, not to the
    /// player's own transform.
    /// </summary>
    public bool IsPlayerWithinFollowDistance()
    {
        return GameManager.PlayerManager.fomPlayer && Vector3.Distance( transform.position, GameManager.PlayerManager.fomPlayer.MoveTarget.position ) < m_followRadius;
    }
}

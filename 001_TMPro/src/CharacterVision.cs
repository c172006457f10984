/*
 * Tracks characters and points of interest that enter its sphere trigger, then filters them by a
 * view cone from the parent's head socket to pick a target. Trigger enter and exit keep two lists
 * without duplicates. GetItemsInView keeps only the items inside the horizontal and vertical
 * angles. The pickers then choose among those at random, with points of interest weighted by their
 * InterestValue. Start must resolve the head socket before any view test runs.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent( typeof( SphereCollider ) )]
public class CharacterVision : MonoBehaviour
{
    [SerializeField]
    VisualCharacter m_parent;
    [SerializeField]
    float m_range = 5.0f;
    [SerializeField]
    float m_horizontalAngle = 180;
    [SerializeField]
    float m_verticalAngle = 180;
    [SerializeField]
    LayerMask m_interestMask;

    Transform m_visionSocket;
    FoMPlayerController m_player;

    List<PointOfInterest> m_interestPoints = new List<PointOfInterest>();
    List<VisualCharacter> m_characters = new List<VisualCharacter>();

    void Start()
    {
        m_visionSocket = m_parent.Sockets.GetSocket( CharacterSocketInfo.Socket.Head );
    }

    void OnTriggerEnter( Collider c )
    {
        // Characters are checked first, so an object that tests as a character is never also
        // considered as an interest point.
        if ( FoMUtility.IsCharacter( c.gameObject ) )
        {
            var vc = c.gameObject.GetComponent<VisualCharacter>();
            if ( m_characters.Contains( vc ) == false )
            {
                m_characters.Add( vc );
            }
        }
        else if ( FoMUtility.IsInterestPoint( c.gameObject ) )
        {
            var i = c.gameObject.GetComponent<PointOfInterest>();
            if ( m_interestPoints.Contains( i ) == false )
            {
                m_interestPoints.Add( i );
            }
        }
    }

    void OnTriggerExit( Collider c )
    {
        if ( FoMUtility.IsCharacter( c.gameObject ) )
        {
            var vc = c.gameObject.GetComponent<VisualCharacter>();
            m_characters.Remove( vc );
        }
        else if ( FoMUtility.IsInterestPoint( c.gameObject ) )
        {
            var i = c.gameObject.GetComponent<PointOfInterest>();
            m_interestPoints.Remove( i );
        }
    }

    PointOfInterest GetPointOfInterest()
    {
        var inView = GetItemsInView( m_interestPoints );
        if ( inView.Count > 0 )
        {
            int max = 0;
            for ( int i = 0; i < inView.Count; i++ )
            {
                max += inView[ i ].InterestValue;
            }

            // Weighted pick: with values 2 and 3, max is 5 and point is 0 to 4. Points 0 to 2
            // return the first item, because its running total of 2 is at least point. Points 3
            // and 4 return the second item, at a total of 5.
            int point = Random.Range( 0, max );
            int current = 0;
            for ( int i = 0; i < inView.Count; i++ )
            {
                current += inView[ i ].InterestValue;
                if ( current >= point )
                {
                    return inView[ i ];
                }
            }
        }

        return null;
    }

    VisualCharacter GetCharacter()
    {
        var inView = GetItemsInView( m_characters );
        if ( inView.Count > 0 )
        {
            // Characters in view are picked uniformly; Random.Range with ints excludes the upper
            // bound, so the index stays within the list.
            return inView[ UnityEngine.Random.Range( 0, inView.Count ) ];
        }

        return null;
    }

    List<T> GetItemsInView<T>( List<T> list ) where T : MonoBehaviour
    {
        List<T> viewed = new List<T>();
        for ( int i = 0; i < list.Count; i++ )
        {
            if ( InView( list[ i ].transform ) )
            {
                viewed.Add( list[ i ] );
            }
        }
        return viewed;
    }

    /// <summary>
    /// Horizontal angle is measured against the socket's forward with y removed, vertical against
    /// its forward with x removed; each must be within half the configured angle.
    /// </summary>
    bool InView( Transform target )
    {
        Vector3 targetDirection = target.position - m_visionSocket.position;

        // Components are removed along world axes, not along the socket's own axes.
        Vector3 direction_Horizontal = targetDirection;
        direction_Horizontal.y = 0;
        Vector3 direction_Vertical = targetDirection;
        direction_Vertical.x = 0;

        float horizontalToTarget = Vector3.Angle( m_visionSocket.forward, direction_Horizontal );
        Vector3 forward_Vertical = m_visionSocket.forward;
        forward_Vertical.x = 0;
        float verticalToTarget = Vector3.Angle( forward_Vertical, direction_Vertical );

        // With the default of 180 degrees each limit is 90, so anything that is not behind the
        // socket in either projection passes.
        if ( horizontalToTarget <= m_horizontalAngle * 0.5f && verticalToTarget <= m_verticalAngle * 0.5f )
        {
            return true;
        }

        return false;
    }
}

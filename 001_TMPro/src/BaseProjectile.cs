/*
 * Moves a projectile object along a three-point arc with iTween and plays the fly audio at launch.
 * When the tween ends, iTween calls ProjectileHit by name. That method destroys or hides the
 * object, plays the impact audio and invokes the completion callback stored by StartProjectile.
 */
using UnityEngine;
using System.Collections;

public class BaseProjectile : MonoBehaviour
{
    public delegate void Completed( );

    public Completed OnCompletedEvent;
    public AudioActivator impactAudio = new AudioActivator();
    public AudioActivator flyAudio = new AudioActivator();
    public GameObject projectileRenderer;
    public bool m_useDestroyDelay;
    public float destroyDelay;

    /// <summary>
    /// Builds origin, a control point raised by height above the midpoint, and target. For example,
    /// origin (0,0,0), target (4,0,0) and height 2 give a middle point of (2,2,0).
    /// </summary>
    public Vector3[] CreatePath( Vector3 origin, Vector3 target, float height )
    {
        Vector3[ ] points = new Vector3[ 3 ];

        points[ 0 ] = origin;
        Vector3 destination = target;
        points[ 1 ] = ( ( ( destination - origin ) * .5f ) + origin ) + ( Vector3.up * height );
        points[ 2 ] = destination;

        return points;
    }

    public void StartProjectile( Vector3 origin, Vector3 target, float height, float time, bool orientToPath, iTween.EaseType easeType,  Completed completedHandler = null )
    {
        OnCompletedEvent = completedHandler;

        Vector3[ ] points = CreatePath( origin, target, height );

        Hashtable args = new Hashtable( );
        args.Add( iTween.TweenArgument.Path, points );
        args.Add( iTween.TweenArgument.Time, time );
        args.Add( iTween.TweenArgument.OrientToPath, orientToPath );
        // The string must match the ProjectileHit method name, because iTween sends completion as
        // a message to OnCompleteTarget.
        args.Add( iTween.TweenArgument.OnComplete, "ProjectileHit" );
        args.Add( iTween.TweenArgument.OnCompleteTarget, gameObject );
        args.Add( iTween.TweenArgument.EaseType, easeType );

        iTween.MoveTo( gameObject, args );

        flyAudio.Activate( null, 1f, 0f );
    }

    void ProjectileHit()
    {
        // With a renderer set, only the visible child is hidden at once and the object is
        // destroyed after destroyDelay. Without one, m_useDestroyDelay chooses between a delayed
        // and an immediate destroy.
        if( projectileRenderer )
        {
            projectileRenderer.SetActive( false );
            Destroy( gameObject, destroyDelay );
        }
        else if( m_useDestroyDelay )
            Destroy( gameObject, destroyDelay );
        else
            Destroy( gameObject );

        impactAudio.Activate( null, 1f, 0f );

        if( OnCompletedEvent != null )
            OnCompletedEvent( );
    }
}

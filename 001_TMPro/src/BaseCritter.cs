/*
 * Drives a NavMesh-walking critter by choosing one of its CritterBehaviour components to run at a
 * time, and decides whether it can spot and reach a target using range, view cone, line of sight
 * and NavMesh checks. Init must run first to cache the components, the behaviour list and the
 * Detector. Awake disables the component, so Update does nothing until Spawn sets the spawned flag
 * and calls Activate. Each frame Update may swap in a behaviour that asks to activate, falls back
 * to the default behaviour, and sets the alert flag while chasing. Behaviours call back into the
 * movement and sensing helpers here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;


public class BaseCritter : ActorController
{   
	/// <summary>
	/// Activate and Deactivate each act only from the opposite state, so repeated calls do nothing.
	/// </summary>
	public enum State
	{
		Deactive,
		Active
	}

	/// <summary>
	/// Selects the fallback behaviour through behaviourTypeMap. SetAIBehaviour may overwrite it
	/// before activation.
	/// </summary>
	public CritterBehaviourType defaultBehaviourType;
	public bool dontChase;
	public LayerMask walkLayer;

	[Header("Vision")]
	[Range(0, 360)]
	public float viewAngle;					// this produces a pac man cone around the unit where the player can be spotted
	[Range(0, 180)]
	public float m_verticalViewAngle;		// this produces elliptical section around unit where the player canbe spotted
	public float searchViewRange;			// how far this unit can spot the player
	public float chaseViewRange;			// how far this unit can see the player when chasing
	/// <summary>
	/// The two extensions are added to the base ranges by GetSearchViewRange and GetChaseViewRange.
	/// Their setters replace the value rather than adding to it.
	/// </summary>
	public float m_searchViewRangeExtension;
	public float m_chaseViewRangeExtension; // this is added to the view range when its chasing the player so its harder to hide
	public LayerMask viewLayer;				// the layer that is used to test for line of sight
	/// <summary>
	/// Set true once the target is seen in HasValidTarget. It is reset to false only when there is
	/// no target.
	/// </summary>
	public bool m_IsTargetAPlayer;
	public bool m_hasBeenConfusedByPlayerFleeing;

	[HideInInspector]
	public GameCharacter gameCharacter;		// character this critter was built from

	[HideInInspector]
	public DatabaseCritter m_databaseSettings;	// reference to the DB artifact from which this critter was created

	// COMPONENTS
	[HideInInspector]
	public CritterAnimationController animationController;	// animation controller
	[HideInInspector]
	public NavMeshAgent agent;				// the agent we use to move aroudn the navmesh from A to B

	/// <summary>
	/// Filled by Init from every CritterBehaviour on this GameObject. The array order decides which
	/// behaviour wins in Update when several ask to activate.
	/// </summary>
	private CritterBehaviour[] behaviours;
	
	private CritterBehaviour		activeBehaviour;
	private CritterBehaviour		defaultBehaviour;

	protected	State				state;

	/// <summary>
	/// True when Init finds a BattleTrigger on the same GameObject.
	/// </summary>
	private bool					isHostile;

	public bool m_isAlerted;				// are we alert (chasing)?

	public bool IsHostile
	{
		get
		{
			return isHostile;
		}
	}

	public delegate void CritterDefeated(BaseCritter critter);
	public event CritterDefeated m_onCritterDefeated;

	public Detector Detector
	{ 
		get; 
		private set; 
	}

	public Vector3 LastKnownPosition
	{
		get;
		protected set;
	}

	[HideInInspector]
	public BaseCritterSpawner m_spawner;	// critter spawner that is controlling us
	private bool m_spawned;


	/// <summary>
	/// Maps each behaviour type to the component class looked up with GetComponent. FollowTheLeader
	/// shares FollowCritterBehaviour with Follow.
	/// </summary>
	private static readonly Dictionary<CritterBehaviourType, Type> behaviourTypeMap = new Dictionary<CritterBehaviourType, Type>() {
		{ CritterBehaviourType.None, typeof(IdleCritterBehaviour) },
		{ CritterBehaviourType.Wander, typeof(WanderCritterBehaviour) },
		{ CritterBehaviourType.Chase, typeof(ChaseCritterBehaviour) },
		{ CritterBehaviourType.Guard, typeof(GuardCritterBehaviour) },
		{ CritterBehaviourType.Patrol, typeof(PatrolCritterBehaviour) },
		{ CritterBehaviourType.Follow, typeof(FollowCritterBehaviour) },
		{ CritterBehaviourType.GoTo, typeof(GoToCritterBehaviour) },
		{ CritterBehaviourType.FollowTheLeader, typeof ( FollowCritterBehaviour ) }
	};

	[Header("Movement")]
	public float walkSpeed = 2;
	public float runSpeed = 4;

	public bool canSeeTarget = false;

    // CONSTS
    public const float m_arrivalDistance = 0.25f;

	/// <summary>
	/// Hides Component.transform. It stays null until Init assigns it, so the helpers that use it
	/// need Init to have run.
	/// </summary>
	private Transform					transform;	// cache this as often referenced in helper functions

	private void Awake()
	{
		// Keeps Update from running before Init has filled the behaviours array and before the
		// critter is spawned.
		this.enabled = false;
	}

    public void Init(Transform parent)
    {
		// cache transform
		this.transform = base.transform;

		// if this critter has a CritterCloseTrigger on any of its children then assign it a reference to us
		var closetrigger = GetComponentInChildren<CritterCloseTrigger>();
		if (closetrigger != null) {
			closetrigger.Init(this);
		}

		// Hostility is fixed here by whether a BattleTrigger component is present.
		isHostile = GetComponent<BattleTrigger>() != null;
		
		behaviours = GetComponents<CritterBehaviour>();

		Detector = GetComponentInChildren<Detector>();

		// find the detection volumes and set the sizes accordingly
		var sphere = Detector.GetComponent<CapsuleCollider>();
		if (sphere != null)
		{
			sphere.radius = searchViewRange;
		}
		else
		{
			var capsule = Detector.GetComponent<SphereCollider>();

			capsule.radius = searchViewRange;
		}

		animationController = GetComponent<CritterAnimationController>();

		agent  = GetComponent<NavMeshAgent>();

		// Each behaviour gets the same parent transform that was passed to Init.
		foreach ( CritterBehaviour behaviour in behaviours ) {
			behaviour.Init( parent );
        }
    }

	/* API *********************************************************************************************************************************/

	public void SetWanderArea(float wanderArea) {
		// Passes the range to every WanderCritterBehaviour on the object, not just the first one.
		for ( int behaviourIndex = 0;
			behaviourIndex < behaviours.Length;
			behaviourIndex++  ) {

			if ( behaviours[behaviourIndex] is WanderCritterBehaviour ) {
				( ( WanderCritterBehaviour )behaviours[behaviourIndex] ).SetWanderRange( wanderArea );
			}
		}
	}

	public void SetAIBehaviour( CritterBehaviourType type, PatrolSettings patrolSettings ) {

		// None is ignored, so the existing defaultBehaviourType is kept.
		if ( type != CritterBehaviourType.None )
		{
            defaultBehaviourType = type;
            switch ( type ) {
                case CritterBehaviourType.Patrol:
			        // Patrol expects a PatrolCritterBehaviour component and hands it the whole
			        // settings object.
			        PatrolCritterBehaviour b = GetComponent<PatrolCritterBehaviour> ();
			        b.m_settings = patrolSettings;
			        break;

                case CritterBehaviourType.Follow:
                    FollowMeAgent fma = GetComponent<FollowMeAgent>();
                    if ( fma != null ) {
                        fma.SetWaypointRoot( patrolSettings.m_waypointRoot );
                    }
                    break;

				case CritterBehaviourType.FollowTheLeader:
		            // The default becomes Follow, which looks up the same FollowCritterBehaviour
		            // component. The leader itself is set through SetLeader.
		            defaultBehaviourType = CritterBehaviourType.Follow;
					break;
            }
		}
	}

	// THIS FUNCTION ALLOWS U TO CHAIN OUR CRITTER TO ANOTHERS SO WE FOLLOW THEM - FOR PARTY MEMBERS MORE OR LESS
	public void SetLeader( BaseCritter leader, int groupPosition ) {
        FollowCritterBehaviour fcb = GetComponent<FollowCritterBehaviour>();

		// Uses the leader's transform property, which is its cached transform once the leader's
		// Init has run.
		fcb.SetTarget( leader.transform );

        Vector3 offsets = ComputeGroupSpacing( groupPosition );
        float offsetDistance = 2f;

		fcb.SetTargetOffset ( offsets, offsetDistance );
	}

    /// <summary>
    /// Positions 0 and 1 both map to the first slot. For example 1 becomes 0, giving (-1,0,0), and
    /// 3 becomes 2, giving (-1,0,-1). The table is two flankers and then rows of three stepping
    /// back in z, so valid positions are 0 to 9.
    /// </summary>
    private Vector3 ComputeGroupSpacing( int groupPosition ) {
        if (groupPosition > 0) {
            groupPosition--;
        }
        Vector3[] offsetPositions = { 
                                          new Vector3(-1, 0, 0), 
                                          new Vector3(1, 0, 0), 
                                          new Vector3(-1, 0, -1), 
                                          new Vector3(0, 0, -1), 
                                          new Vector3(1, 0, -1), 
                                          new Vector3(-1, 0, -2), 
                                          new Vector3(0, 0, -2), 
                                          new Vector3(1, 0, -2) };

        return offsetPositions[groupPosition];
    }

	public void SetViewRangeExtension( float extension )
	{
		m_searchViewRangeExtension = extension;
	}

	public void SetChaseRangeExtension( float extension )
	{
		m_chaseViewRangeExtension = extension;
	}

	/// <summary>
	/// For example, a searchViewRange of 10 with an extension of 2 gives 12.
	/// </summary>
	public float GetSearchViewRange()
	{
		return searchViewRange + m_searchViewRangeExtension;
	}

	public float GetChaseViewRange()
	{
		return chaseViewRange + m_chaseViewRangeExtension;
	}

	/// <summary>
	/// Only raises m_onCritterDefeated when it has subscribers. Nothing else happens to the object
	/// here.
	/// </summary>
	public void Destroy() {
		if (m_onCritterDefeated != null)
		{
			m_onCritterDefeated( this );
		}
	}

	/* UNITY ********************************************************************************************************************************/

	private void ActivateDefaultBehaviour() {

	  	// An unmapped defaultBehaviourType throws KeyNotFoundException from the dictionary, and
	  	// this catch turns it into a null default.
	  	try {
			defaultBehaviour = GetComponent( behaviourTypeMap[defaultBehaviourType] ) as CritterBehaviour;
		}
		catch {
			defaultBehaviour = null;
		}

		// Without a usable default or any behaviours, the component switches itself off, so Update
		// stops running.
		if ( defaultBehaviour != null && behaviours != null && behaviours.Length > 0 ) {
			SetBehaviour( defaultBehaviour );
		}
		else {
			enabled = false;
        }
	}

	public void Activate() {

		// Requires Spawn to have set m_spawned, and the GameObject must be active itself.
		if ( state == State.Deactive
			&& gameObject.activeSelf
			&& m_spawned ) {

			state = State.Active;

			enabled = true;

			animationController.UnPause();
			agent.enabled = true;
			// Resuming is skipped when the agent is off the NavMesh, since Unity only allows path
			// control on an agent placed on a mesh.
			if ( agent.isOnNavMesh ) {
				agent.Resume();
			}

			ActivateCritter();
		}
	}

	public void Deactivate() {
		
		if ( state == State.Active 
			&& gameObject.activeSelf ) {

            state = State.Deactive;

			animationController.Pause();

			// The agent is stopped before being disabled, and only when it is on a mesh.
			if ( agent.isOnNavMesh ) {
				agent.Stop();
            }
			agent.enabled = false;

			DeactivateCritter();
			this.enabled = false;
        }
	}

	/// <summary>
	/// Resumes the behaviour that was active before deactivation. On the first activation there is
	/// none, so the default is resolved and started.
	/// </summary>
	protected virtual void ActivateCritter() {
		if ( activeBehaviour ) {
			activeBehaviour.enabled = true;
			activeBehaviour.m_doUpdate = true;
			activeBehaviour.ActivateBehaviour();
		}
		else {
			ActivateDefaultBehaviour();
		}
    }

	/// <summary>
	/// The behaviour is remembered in activeBehaviour, so ActivateCritter can resume it later.
	/// </summary>
	protected virtual void DeactivateCritter() {
		if ( activeBehaviour ) {
			activeBehaviour.enabled = false;
			activeBehaviour.m_doUpdate = false;
			activeBehaviour.DeactivateBehaviour();
		}
    }

	private void EnterBattle( GameObject player ) {
		Deactivate();
	}

	private void Update() {

		// Scans in array order and stops at the first disabled, non-active behaviour whose
		// ShouldActivate is true. This allows at most one switch per frame.
		for ( int behaviourIndex = 0;
			behaviourIndex < behaviours.Length;
			behaviourIndex++ ) {

			CritterBehaviour behaviour = behaviours[behaviourIndex];

			if ( behaviour.enabled == false 
				&& activeBehaviour != behaviour 
			   	&& behaviour.ShouldActivate() ) {
				
				SetBehaviour( behaviour );
				break;
			}
		}

		// Covers a behaviour that disabled itself. Control returns to the default, which is null
		// until ActivateDefaultBehaviour has run.
		if ( activeBehaviour == null || activeBehaviour.enabled == false ) {
			if ( defaultBehaviour ) {
				SetBehaviour( defaultBehaviour );
            }
        }

		// While activeBehaviour is null the alert flag keeps its last value.
		if ( activeBehaviour != null ) {
			ChaseCritterBehaviour chaseBehaviour = activeBehaviour as ChaseCritterBehaviour;
			if ( chaseBehaviour != null ) {
				m_isAlerted = true;
			}
			else {
				m_isAlerted = false;
			}
		}

    }

	/* MANIPULATION **************************************************************************************************************************/

	public void SetBehaviour( CritterBehaviourType behaviourType ) {
		// An unmapped type throws KeyNotFoundException here; there is no catch as in
		// ActivateDefaultBehaviour.
		CritterBehaviour behaviour = GetComponent( behaviourTypeMap[behaviourType] ) as CritterBehaviour;
		if ( behaviour != null ) {
			SetBehaviour( behaviour );
		}
	}

	/// <summary>
	/// Passing null throws after the old behaviour has already been deactivated. Setting the
	/// behaviour that is already active restarts it.
	/// </summary>
	public void SetBehaviour( CritterBehaviour newBehaviour )
	{

		// deactivate existing behaviour
		if ( activeBehaviour != null && activeBehaviour.enabled ) {
			activeBehaviour.enabled = false;
			activeBehaviour.DeactivateBehaviour();
		}
		
		activeBehaviour = newBehaviour;

		newBehaviour.enabled = true;
		newBehaviour.ActivateBehaviour();
	}

	/// <summary>
	/// Seeds LastKnownPosition with the target's current position and clears visibility, so the
	/// next HasValidTarget must see the target again.
	/// </summary>
	public void SetTarget( Transform newTarget ) {
		this.Detector.target = newTarget;
		canSeeTarget = false;
        LastKnownPosition = newTarget.position;
    }

	public void ClearTarget() {
		this.Detector.target = null;
	}

	public void WalkTo( Vector3 location ) {
		if ( agent.isOnNavMesh ) {
			agent.destination = location;
			agent.Resume();
		}

		// Speed and animation are set even when the agent is off the mesh and no destination was
		// applied.
		agent.speed = walkSpeed;

        animationController.SetAnimationState( CritterAnimationController.AnimationState.Walking );

    }

	public void RunTo( Vector3 location ) {
		if ( agent.isOnNavMesh ) {
			agent.destination = location;
			agent.Resume();
        }
		agent.speed = runSpeed;

        animationController.SetAnimationState( CritterAnimationController.AnimationState.Running );
	}

	public void Stop() {
		if ( agent.isOnNavMesh ) {
			agent.Stop();
		}

        animationController.SetAnimationState( CritterAnimationController.AnimationState.Idle );

	}

	/// <summary>
	/// For example, with the agent 0.2 from its destination and no path pending, it counts as
	/// arrived, since 0.2 is below 0.25.
	/// </summary>
	public bool HasArrived() {
		return !agent.pathPending && Vector3.Distance( agent.destination, transform.position ) < m_arrivalDistance;
    }

	/// <summary>
	/// Checks run cheapest first: detector, target, global chase permission, the dontChase flag,
	/// range, view cone, line of sight, then NavMesh reachability. LastKnownPosition is updated
	/// before the range check, so it follows the target even when this returns false.
	/// </summary>
	public bool HasValidTarget() {

		if ( this.Detector == null )
		{
			return false;
		}

		if ( this.Detector.target == null ) {
			canSeeTarget = false;
			m_IsTargetAPlayer = false;
			return false;
		}

		if ( GameManager.EngageManager.CanChase == false ) {
			return false;
		}

		if ( dontChase == false ) {

			LastKnownPosition = this.Detector.target.position;

			if ( !InDetectorRange( this.Detector.target ) ) {
				return false;
			}

			// is target in our viewing angle?
			if ( !IsTargetInViewAngle( this.Detector.target ) ) {
				return false;
			}

			canSeeTarget = IsInLineOfSight( this.Detector.target );

			if ( canSeeTarget ) {
				m_IsTargetAPlayer = true;
			}

			if ( canSeeTarget && CanGetTotarget( this.Detector.target ) ) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Samples the NavMesh within 2 units of LastKnownPosition. When the target is unseen and the
	/// critter already stands within the arrival distance of that point, it reports unreachable.
	/// Otherwise LastKnownPosition snaps to the sampled NavMesh point.
	/// </summary>
	private bool CanGetTotarget( Transform target ) {
		NavMeshHit hit;
		if ( NavMesh.SamplePosition ( LastKnownPosition, out hit, 2.0f, (int)walkLayer ) ) {

			float pathLength = Vector3.Distance ( transform.position, LastKnownPosition );
			if ( canSeeTarget == false && pathLength < m_arrivalDistance ) {
				return false;
			}

			LastKnownPosition = hit.position;

			Debug.DrawLine ( LastKnownPosition, LastKnownPosition + Vector3.up, Color.red );

            return true;
		}

		return false;
	}

	public bool IsAtPosition(Vector3 position) {
		float pathLength = Vector3.Distance ( transform.position, position );
		if ( pathLength < m_arrivalDistance ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same sampling as CanGetTotarget. It works from LastKnownPosition, not from the position
	/// argument.
	/// </summary>
	public bool CanGetToTarget( Transform target, Vector3 position ) {
		NavMeshHit hit;
		if ( NavMesh.SamplePosition ( LastKnownPosition, out hit, 2.0f, (int)walkLayer ) ) {

			float pathLength = Vector3.Distance ( transform.position, LastKnownPosition );
			if ( canSeeTarget == false && pathLength < m_arrivalDistance ) {
				return false;
			}

			LastKnownPosition = hit.position;

			Debug.DrawLine ( LastKnownPosition, LastKnownPosition + Vector3.up, Color.red );

            return true;
		}

		return false;
	}


	/* PRIVATE FUNCTIONS *********************************************************************************************************************/

	private bool IsInLineOfSight( Transform target )
	{
		// Both ends are raised one unit, so the ray runs between points above the two pivots.
		var origin = transform.position + Vector3.up;
		var dest = target.position + Vector3.up;

		var ray = new Ray( origin, dest - origin );

		RaycastHit hit;
		// The ray length is the chase range including its extension, and trigger colliders are
		// ignored.
		if ( Physics.Raycast( ray, out hit, GetChaseViewRange(), (int)viewLayer, QueryTriggerInteraction.Ignore ) )
		{
			// Only a collider whose transform is exactly the target counts as seeing it.
			if ( hit.transform == target )
			{
				return true;
			}

			return false;
		}

		// nothing in the way so use the players position
		return true;
	}

	private bool InDetectorRange( Transform target ) {
        // For example, searchViewRange 10 plus an extension of 2 gives 12. EngageManager may then
        // modify it before the straight-line distance is compared.
        float range = GameManager.EngageManager.GetModifiedCritterViewRange(GetSearchViewRange());
		float pathLength = Vector3.Distance(target.position, transform.position);

		var reached = pathLength <= range;

		return reached;
	}

	public bool IsTargetInViewAngle( Transform target ) {
		// Works in local space, so forward is the critter's facing.
		Vector3 localPos = transform.InverseTransformPoint( target.position );
        
		// create a version for horizontal plane
		Vector3 localHorzPos = localPos;
		localHorzPos.y = 0;
		// For example, with viewAngle 120 a target at local (1,0,1) is 45 degrees off forward,
		// which is under the 60-degree half angle.
		float horzAngle = Vector3.Angle( Vector3.forward, localHorzPos );

		// create a version vertical plane
		Vector3 localVertPos = localPos;
		localVertPos.y = 0;
		// Angle between the target direction and its horizontal projection, which is the target's
		// elevation above or below the horizontal.
		float vertAngle = Vector3.Angle ( localPos, localVertPos );

		bool inVertViewAngle = vertAngle < m_verticalViewAngle * 0.5f;
		bool inHorzViewAngle = horzAngle < viewAngle * 0.5f;

		return inVertViewAngle && inHorzViewAngle;
	}

	public bool CanEngage() {
		return gameCharacter != null && !m_hasBeenConfusedByPlayerFleeing;
	}

	/* DEBUG **********************************************************************************************************************************/

	void OnDrawGizmos()
	{
        // A destination at exactly the world origin is treated as unset and not drawn.
        if ( agent && agent.destination != Vector3.zero ) {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(agent.destination, m_arrivalDistance);
        }

		Gizmos.color = Color.yellow;
		// Everything drawn after this is in local space, so the cone turns with the critter.
		Gizmos.matrix = transform.localToWorldMatrix;

		// These are sine and cosine of the half angles. For example, viewAngle 90 gives about
		// 0.707 for each, so the edges go to (±0.707, 0, 0.707) times the range.
		float horzAngle = Mathf.Sin( Mathf.Deg2Rad * viewAngle * 0.5f );
		float horzAngleC = Mathf.Cos( Mathf.Deg2Rad * viewAngle * 0.5f );

		float vertAngle = Mathf.Sin ( Mathf.Deg2Rad * m_verticalViewAngle * 0.5f );
		float vertAngleC = Mathf.Cos( Mathf.Deg2Rad * m_verticalViewAngle * 0.5f );

		float drawRange = GetSearchViewRange();

		// While chasing, the gizmo uses chaseViewRange without its extension and turns red.
		if ( activeBehaviour != null && activeBehaviour.GetType() == typeof( ChaseCritterBehaviour ) ) {
			drawRange = chaseViewRange;
			Gizmos.color = Color.red;
		}

		// A forward line with a small arrowhead at the draw range.
		Gizmos.DrawLine( Vector3.zero, new Vector3( 0, 0, drawRange ) );
		Gizmos.DrawLine( new Vector3( 0, 0, drawRange ), new Vector3( 1, 0, drawRange - 1 ) );
		Gizmos.DrawLine( new Vector3( 0, 0, drawRange ), new Vector3( -1, 0, drawRange - 1 ) );

		Gizmos.DrawLine( Vector3.zero, new Vector3( horzAngle, 0, horzAngleC ) * drawRange );
		Gizmos.DrawLine( Vector3.zero, new Vector3( -horzAngle, 0, horzAngleC ) * drawRange );
		Gizmos.DrawLine( Vector3.zero, new Vector3( 0, vertAngle, vertAngleC ) * drawRange );
		Gizmos.DrawLine( Vector3.zero, new Vector3( 0, -vertAngle, vertAngleC ) * drawRange );
	}

	public void Spawn() {
		// The flag must be set before Activate, which refuses to run while unspawned.
		m_spawned = true;
		Activate();
		if ( activeBehaviour != null ) {
			activeBehaviour.Spawn();
		}
	}

	public void DeSpawn() {
		// Clearing the flag blocks later Activate calls until Spawn runs again.
		m_spawned = false;
		Deactivate();
		if ( activeBehaviour != null ) {
			activeBehaviour.DeSpawn();
		}
	}
}

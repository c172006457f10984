/*
 * Runs a critter's reaction once it has a target. A per-frame state machine in Update moves
 * between attacking, fleeing, warping away, searching the last seen spot and a timed confusion,
 * and ends the chase by reporting a give-up to the engage manager. ActivateBehaviour starts in
 * Non, or in Confused when there is no valid target. From Non, FlightOrFight picks the next state
 * on the first frame with a valid target. DeactivateBehaviour removes the extra flee speed and
 * range extensions and returns to Non. GetFleeTarget probes the nav mesh for flee spots, and a
 * lazily spawned head label shows "!" or "?" in each state's colour.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

public class ChaseCritterBehaviour : CritterBehaviour
{
    /// <summary>
    /// Non is the idle state that Update watches for a target. Only Flee and Attack run entry code
    /// in SwitchState.
    /// </summary>
    private enum WanderState { Warp, Flee, Attack, Search, Confused, Non }
    private WanderState wanderState = WanderState.Non;
    public float chaseRange = 10;

    /// <summary>
    /// The flee code clamps the critter-to-chaser distance between these two bounds before using it
    /// as the sideways offset.
    /// </summary>
    public float m_MinOffsetDistance = 1;
    public float m_MaxOffsetDistance = 15;
    /// <summary>
    /// InitFlee adds this to runSpeed on entering Flee. DeactivateBehaviour or UpdateFlee subtracts
    /// it again when Flee ends.
    /// </summary>
    public float m_AdditonalRunSpeed;

    public bool m_shouldFlee = false;
    public bool m_shouldRandomiseDirection = true;
    public bool m_shouldWarpFomTarget = false;

    /// <summary>
    /// A value of 0 means ActivateBehaviour alerts no other critters.
    /// </summary>
    [Range(0, 20)]
    public float alertOthersRadius = 0;

    /// <summary>
    /// Length in world units of the flee step from the current position. Half of it is the probe
    /// length and the score threshold in GetFleeTarget.
    /// </summary>
    public float m_fleeDistance = 3;

    /// <summary>
    /// Accumulates seconds in UpdateFlee. Each time it passes m_checkForChaserDuration, the flee
    /// code re-evaluates which side to turn to.
    /// </summary>
    private float m_CheckForChaserTimer;
    public float m_checkForChaserDuration;

    private bool m_shouldTurnLeft = false;
    /// <summary>
    /// Side dot-product threshold. With 0.7 the chaser must be roughly 45 degrees or more off the
    /// critter's back before the turn side changes.
    /// </summary>
    public float DotBeforeChangingDirection = 0.7f;

    /// <summary>
    /// Set by every GetFleeTarget call from the nav-mesh raycast result. The next sideways flee
    /// flips the turn side once and clears it.
    /// </summary>
    private bool m_wasBlocked = false;

    public float m_lookAtSpeed = 1;

    /// <summary>
    /// Seconds the Search state waits without a target before giving up.
    /// </summary>
    private const float SearchDuration = 1.0f;
    private float m_searchTimer;
    /// <summary>
    /// Set when a boxed-in critter heads back to its spawner. While set, UpdateFlee stops
    /// re-targeting and waits for the critter to arrive.
    /// </summary>
    private bool m_ignoreThePlayerUntilReturnedToValidPoint = false;

    /// <summary>
    /// Passed as the area mask to NavMesh.SamplePosition wherever this class snaps a point onto
    /// walkable nav mesh.
    /// </summary>
    public LayerMask walkLayer;

    /// <summary>
    /// Skips critters that already have a target, are already alerted, or are within their own
    /// chase view range of the player. Those that remain get this player as target, with ranges
    /// extended just past the player. Example: player 14 units away, chaseViewRange 10, so both
    /// extensions become 6.
    /// </summary>
    public void AlertNearbyCritters( Transform playersTransform, float alertRadius )
    {
        if( playersTransform == null )
        {
            return;
        }

        Collider[] colliders = Physics.OverlapSphere( transform.position, alertRadius );

        foreach( Collider col in colliders )
        {
            BaseCritter critter = col.GetComponent<BaseCritter>();
            if( critter && critter.Detector.target == null )
            {
                float distance = Vector3.Distance( playersTransform.position, critter.transform.position );
                if( distance > critter.chaseViewRange && !critter.m_isAlerted )
                {
                    critter.SetTarget( playersTransform );
                    float distOverChaseRange = distance - critter.chaseViewRange;
                    critter.SetChaseRangeExtension( distOverChaseRange + 2.0f );
                    critter.SetViewRangeExtension( distOverChaseRange + 2.0f );
                }
            }
        }
    }

    /// <summary>
    /// Releases every critter in the sphere whose detector targets this critter's transform.
    /// </summary>
    public void DeactivateNearbyCritters( float alertRadius )
    {
        Collider[] colliders = Physics.OverlapSphere( transform.position, alertRadius );

        foreach( Collider col in colliders )
        {
            BaseCritter critter = col.GetComponent<BaseCritter>();
            if( critter && critter.Detector.target == this.transform )
            {
                critter.ClearTarget();
            }
        }
    }

    /// <summary>
    /// The first RunTo uses GetFleeTarget with the turn side re-evaluated. The extra flee speed is
    /// only added later if FlightOrFight enters Flee.
    /// </summary>
    public override void ActivateBehaviour()
    {
        enabled = true;
        SpawnText();
        SwitchState( WanderState.Non );
        if( critter.HasValidTarget() )
        {
            critter.RunTo( GetFleeTarget() );
        }
        else
        {
            SwitchState( WanderState.Confused );
        }

        // Alerting uses this critter's current detector target. AlertNearbyCritters returns at
        // once if that target is null.
        if( alertOthersRadius > 0 )
        {
            AlertNearbyCritters( critter.Detector.target, alertOthersRadius );
        }
    }

    /// <summary>
    /// The speed bonus is removed only when leaving Flee, matching InitFlee. UpdateFlee sets Non
    /// before EndChase so this branch does not subtract a second time.
    /// </summary>
    public override void DeactivateBehaviour()
    {
        if( wanderState == WanderState.Flee )
        {
            critter.runSpeed -= m_AdditonalRunSpeed;
        }
        critter.SetChaseRangeExtension( 0 );
        critter.SetViewRangeExtension( 0 );
        HideText();
        // Clearing the flag makes a later Attack start fresh instead of searching an old position.
        m_isLastPositionValid = false;
        enabled = false;
        wanderState = WanderState.Non;
    }

    /// <summary>
    /// Only reports the give-up. Unlike EndChase, it does not deactivate the behaviour itself.
    /// </summary>
    public override void DeSpawn()
    {
        GameManager.EngageManager.CritterGiveUp( GetComponent<BaseCritter>() );
    }

    void EnterBattle()
    {
        DeactivateBehaviour();
    }

    // Update is called once per frame
    void Update()
    {
        if( !m_doUpdate )
        {
            return;
        }

        // Non waits for a valid target, then hands off to FlightOrFight. The other states each own
        // their per-frame update.
        switch( wanderState )
        {
            case WanderState.Non:
                if( GameManager.BattleManager.IsBattleActive() )
                {
                    HideText();
                }

                if( critter.HasValidTarget() )
                {
                    FlightOrFight();
                }
                break;
            case WanderState.Flee:
                UpdateFlee();
                break;
            case WanderState.Attack:
                UpdateAttack();
                break;
            case WanderState.Search:
                UpdateSearch();
                break;
            case WanderState.Warp:
                UpdateWarp();
                break;
            case WanderState.Confused:
                UpdateConfused();
                break;
        }
    }

    /// <summary>
    /// The confusion timer only starts and advances while no battle is active. The cyan "?" is
    /// refreshed every frame either way.
    /// </summary>
    private void UpdateConfused()
    {
        if( !GameManager.BattleManager.IsBattleActive() )
        {
            if( !m_confusedInit )
            {
                m_confusionTime = 0;
                m_confusedInit = true;
                critter.Stop();
            }

            // This runs in the same frame as initialisation, so timing starts on the frame the
            // critter stops.
            if( m_confusedInit )
            {
                if( m_confusionTime > m_confusionDuration )
                {
                    // Wear off confusion debuff
                    critter.m_hasBeenConfusedByPlayerFleeing = false;
                    m_confusedInit = false;
                    EndChase();
                    wanderState = WanderState.Non;
                    return;
                }
                else
                {
                    m_confusionTime += Time.deltaTime;
                }
            }
        }

        // EndChase hides the label, but this line shows it again in the same frame.
        UpdateText( "?", Color.cyan );
    }

    /// <summary>
    /// Makes up to 30 tries at a horizontal offset of length between range and 10, and accepts the
    /// first that lands within 1 unit of any nav mesh. With range 10, as UpdateWarp uses, every try
    /// is exactly 10 units out. On failure it reports false and outputs Vector3.zero.
    /// </summary>
    bool RandomPoint(Vector3 center, float range, out Vector3 result)
    {
        for( int i = 0; i < 30; i++ )
        {
            Vector3 randomPoint = Random.insideUnitSphere;
            // Dropping the vertical part keeps the offset on the ground plane before it is
            // rescaled.
            randomPoint.y = 0.0f;
            randomPoint = randomPoint.normalized * Random.Range( range, 10.0f );
            Vector3 point = center + randomPoint;
            NavMeshHit hit;
            if( NavMesh.SamplePosition( point, out hit, 1.0f, NavMesh.AllAreas ) )
            {
                result = hit.position;
                return true;
            }
        }

        result = Vector3.zero;
        return false;
    }

    /// <summary>
    /// Seconds a confused critter stands still before the confusion wears off and the chase ends.
    /// </summary>
    private float m_confusionDuration = 3;

    /// <summary>
    /// Unlike Flee, Warp never ends the chase itself. It only shows or hides the label as the
    /// target comes and goes.
    /// </summary>
    void UpdateWarp()
    {
        if( critter.HasValidTarget() )
        {
            if( !m_haveText )
            {
                UpdateText( "!", Color.yellow );
                m_haveText = true;
            }

            Transform target = critter.Detector.target;
            Vector3 direction = target.position - transform.position;
            // RotateTowards takes this as radians per frame, so m_lookAtSpeed is a turn rate in
            // radians per second.
            float singleStep = m_lookAtSpeed * Time.deltaTime;
            Vector3 newDirection = Vector3.RotateTowards( transform.forward, direction, singleStep, 0.0f );
            transform.rotation = Quaternion.LookRotation( newDirection );

            Vector3 newPosition;
            // A warp is only tried while the player is not interacting and is within 2 units, and
            // only if a nav-mesh point 10 units away is found.
            if( !GameManager.PlayerManager.IsInteracting
                && Vector3.Distance( transform.position, target.position ) < 2.0f 
                && RandomPoint( transform.position, 10.0f, out newPosition ) )
            {
                NavMeshPath path = new NavMeshPath();
                NavMesh.CalculatePath( transform.position, newPosition, NavMesh.AllAreas, path );

                // A failed path calculation leaves no corners, so no effect plays and no warp
                // happens. The warp goes to the last reachable corner, not necessarily the sampled
                // point.
                if( path.corners.Length > 0 )
                {
                    VisualEffect.PlayActionEffect( m_teleporTrailtEffect, transform );
                    StartCoroutine( DelayWarp( path.corners[path.corners.Length - 1] ) );
                    critter.transform.LookAt( target );
                }
            }
        }
        else
        {
            if( m_haveText )
            {
                m_haveText = false;
                HideText();
            }
        }
    }

    /// <summary>
    /// Waits until the end of the current frame before moving the agent with NavMeshAgent.Warp.
    /// </summary>
    IEnumerator DelayWarp( Vector3 position )
    {
        yield return new WaitForEndOfFrame();
        critter.agent.Warp( position );
    }

    /// <summary>
    /// Losing the target removes the flee speed bonus and sets Non before EndChase.
    /// </summary>
    void UpdateFlee()
    {
        if( critter.HasValidTarget() )
        {
            m_CheckForChaserTimer += Time.deltaTime;
            bool checkChangeAngle = false;

            // checkChangeAngle is true for one frame per interval, so the turn side is
            // re-evaluated at most once per m_checkForChaserDuration.
            if( m_CheckForChaserTimer > m_checkForChaserDuration )
            {
                m_CheckForChaserTimer = 0;
                checkChangeAngle = true;
            }

            // While returning to the spawner, the destination from GetFleeTarget is kept until
            // arrival.
            if( !m_ignoreThePlayerUntilReturnedToValidPoint )
            {
                critter.RunTo(GetFleeTarget(checkChangeAngle));
            }
            else if( critter.HasArrived() )
            {
                m_ignoreThePlayerUntilReturnedToValidPoint = false;
            }
        }
        else
        {
            critter.runSpeed -= m_AdditonalRunSpeed;
            wanderState = WanderState.Non;
            EndChase();
        }
    }

    /// <summary>
    /// Confusion takes priority over everything else in this state. With a target, the critter runs
    /// to its last known position and remembers it for a later Search.
    /// </summary>
    void UpdateAttack()
    {
        if( critter.m_hasBeenConfusedByPlayerFleeing )
        {
            critter.Stop();
            SwitchState( WanderState.Confused );
            return;
        }

        if( critter.HasValidTarget() )
        {
            // LastKnownPosition is copied each frame, so m_lastValidPosition is the last spot seen
            // before the target was lost.
            critter.RunTo( critter.LastKnownPosition );
            m_lastValidPosition = critter.LastKnownPosition;
            m_isLastPositionValid = true;
            if( critter.canSeeTarget )
            {
                // Label colour changes are only judged while the target is actually visible.
                IsTheEnemyRunningOutOfSteam();
            }
        }
        else
        {
            // Search starts only if the critter is not yet at the remembered spot and that spot is
            // valid. Otherwise the chase ends at once.
            if( !critter.IsAtPosition( m_lastValidPosition ) && m_isLastPositionValid && !critter.m_hasBeenConfusedByPlayerFleeing )
            {
                NavMeshHit closestHit;
                // Snaps the remembered spot to walkable nav mesh within 2 units. If nothing is
                // found there, the critter gives up instead of searching.
                if( NavMesh.SamplePosition( m_lastValidPosition, out closestHit, 2, walkLayer ) )
                {
                    m_searchTimer = 0;
                    m_lastValidPosition = closestHit.position;
                    critter.WalkTo( m_lastValidPosition );
                    SwitchState( WanderState.Search );
                    if( !GameManager.BattleManager.IsBattleActive() )
                    {
                        // Outside a battle, entering Search halves this critter's time multiplier
                        // in the engage manager.
                        GameManager.EngageManager.SetTimeMultilper( critter, 0.5f );
                        UpdateText( "?", Color.cyan );
                    }
                }
                else
                {
                    EndChase();
                }
            }
            else
            {
                EndChase();
            }
        }
    }

    float m_distanceToTarget;

    /// <summary>
    /// Returns 0 unless the target is valid and visible. A lost target therefore reads as distance
    /// 0.
    /// </summary>
    float ComputeDistanceToTarget()
    {
        float dist = 0;

        if( critter.HasValidTarget() && critter.canSeeTarget )
        {
            dist = ( Vector3.Distance( critter.LastKnownPosition, critter.transform.position ) );
        }

        return dist;
    }

    /// <summary>
    /// Shows a yellow "?" when the target is moving away and already beyond 90% of chaseViewRange.
    /// Otherwise it shows a red "!". Example: chaseViewRange 10 and distance growing to 9.5, which
    /// is over 9, gives "?". The distance is stored for the next frame's comparison.
    /// </summary>
    void IsTheEnemyRunningOutOfSteam()
    {
        float dist = ComputeDistanceToTarget();

        if( dist > m_distanceToTarget )
        {
            if( dist > critter.chaseViewRange * 0.9f )
            {
                UpdateText( "?", Color.yellow );
            }
            else
            {
                UpdateText( "!", Color.red );
            }
        }
        else
        {
            UpdateText( "!", Color.red );
        }

        m_distanceToTarget = dist;
    }

    /// <summary>
    /// With no target, Search ends the chase either on reaching the remembered spot or after
    /// SearchDuration seconds. Regaining the target resets the timer and returns to Attack, which
    /// replays the aggro sound.
    /// </summary>
    void UpdateSearch()
    {
        if( critter.m_hasBeenConfusedByPlayerFleeing )
        {
            critter.Stop();
            SwitchState( WanderState.Confused );
            return;
        }

        if( !critter.HasValidTarget() )
        {
            m_searchTimer += Time.deltaTime;

            if( critter.IsAtPosition( m_lastValidPosition ) )
            {
                EndChase();
            }
            else if( m_searchTimer > SearchDuration )
            {
                EndChase();
            }
        }
        else
        {
            m_searchTimer = 0;
            SwitchState( WanderState.Attack );
        }
    }

    void EndChase()
    {
        GameManager.EngageManager.CritterGiveUp( GetComponent<BaseCritter>() );
        DeactivateBehaviour();
    }

    /// <summary>
    /// The state is assigned before the entry action runs. Entering Flee twice would add the speed
    /// bonus twice, while DeactivateBehaviour removes it only once.
    /// </summary>
    void SwitchState(WanderState newWanderState)
    {
        wanderState = newWanderState;

        switch( wanderState )
        {
            case WanderState.Flee:
                InitFlee();
                break;
            case WanderState.Attack:
                InitAttack();
                break;
        }
    }

    void InitFlee()
    {
        critter.runSpeed += m_AdditonalRunSpeed;
    }

    void InitAttack()
    {
        critter.m_databaseSettings.m_aggroSound.Activate( critter.gameObject );
    }

    /// <summary>
    /// A critter confused by a fleeing player activates even when dontChase is set or it has no
    /// target.
    /// </summary>
    public override bool ShouldActivate()
    {
        return ( !critter.dontChase && critter.HasValidTarget() ) || critter.m_hasBeenConfusedByPlayerFleeing == true;
    }

    private bool foundLocation;
    private Vector3 location;

    Vector3 m_forwardPosition, m_leftPosition, m_rightPosition, m_backPosition;

    public bool debug;

    /// <summary>
    /// dir is in local space. The probe point lies distScalar/2 along it (1.5 units for a flee
    /// distance of 3). A blocked probe scores 0 and yields the nav-mesh hit point. A clear probe
    /// scores its distance from targetsPos, so higher means farther from the chaser.
    /// </summary>
    float ComputeDistanceInDirection(Vector3 dir, float distScalar, Vector3 targetsPos, out Vector3 desiredPos)
    {
        float returnDist = 0;

        NavMeshHit hit;
        Vector3 target = dir;
        target *= distScalar * 0.5f;
        target = transform.TransformPoint( target );

        bool hitByRaycast = NavMesh.Raycast( transform.position, target, out hit, NavMesh.AllAreas );

        if( hitByRaycast )
        {
            returnDist = 0.0f;
            desiredPos = hit.position;
        }
        else
        {
            returnDist = Vector3.Distance( target, targetsPos );
            desiredPos = target;
        }

        return returnDist;
    }

    bool m_confusedInit = false;
    float m_confusionTime = 0;


    /// <summary>
    /// Flips the turn side once after a blocked flee raycast, so the next sideways flee tries the
    /// other side.
    /// </summary>
    void ChangeDriectionBecauseWasBlocked()
    {
        if( m_wasBlocked )
        {
            m_shouldTurnLeft = !m_shouldTurnLeft;
            m_wasBlocked = false;
        }
    }

    /// <summary>
    /// Only acts when the chaser is behind the critter, that is when the chaser-to-critter vector
    /// has a positive forward dot. The critter then turns away from whichever side the chaser is
    /// on. Between the two side thresholds, the turn side is kept.
    /// </summary>
    void ChangeDriectionBecauseofAngle( Transform target )
    {
        if( target != null )
        {
            Vector3 targetToPlayer = transform.position - target.transform.position;
            targetToPlayer.Normalize();

            float dotSide = Vector3.Dot( transform.right, targetToPlayer );
            float dotFrwd = Vector3.Dot( transform.forward, targetToPlayer );

            if( dotFrwd > 0 )
            {
                if( dotSide < -DotBeforeChangingDirection )
                {
                    m_shouldTurnLeft = true;
                }
                else if( dotSide > DotBeforeChangingDirection )
                {
                    m_shouldTurnLeft = false;
                }
            }
        }
    }

    /// <summary>
    /// Returns the position to run to. With no target it returns Vector3.zero, and when every
    /// nav-mesh sample fails it returns the current position.
    /// </summary>
    Vector3 GetFleeTarget( bool checkedToChangeAngle = true)
    {
        Transform target = critter.Detector.target;
        if( target != null )
        {
            if( checkedToChangeAngle )
            {
                ChangeDriectionBecauseofAngle( target );
            }


            //Determine Angle 
            float angle = Vector3.Dot( transform.forward, target.transform.forward );

            // The dot of both forward vectors, with negatives treated as 0. It is near 1 when the
            // chaser faces the same way as the critter, as when following behind.
            if( angle < 0 )
            {
                angle = 0;
            }

            angle = Mathf.Clamp01( angle );
            // Example: chaser 20 away with bounds 1 to 15 gives 15. With angle 0.8, the sideways
            // point is 12 units to the chosen side in local space.
            float dist = Mathf.Clamp( Vector3.Distance( transform.position, target.transform.position ), m_MinOffsetDistance, m_MaxOffsetDistance );

            Vector3 targetToPlayer;

            // When the chaser follows closely in line, the critter veers toward a point off to its
            // left or right. Otherwise it flees straight away from the chaser.
            if( m_shouldRandomiseDirection && angle > 0.5f )
            {
                ChangeDriectionBecauseWasBlocked();

                if( m_shouldTurnLeft )
                {
                    targetToPlayer = Vector3.left * dist * angle;
                }
                else
                {
                    targetToPlayer = Vector3.right * dist * angle;
                }

                Vector3 p = transform.TransformPoint( targetToPlayer );
                targetToPlayer = p - target.transform.position;
            }
            else
            {
                targetToPlayer = transform.position - target.transform.position;
            }

            targetToPlayer.Normalize();

            float fleeDist = m_fleeDistance;

            Vector3 desiredPos = targetToPlayer * fleeDist;

            //Raycast that way to see if we can move
            NavMeshHit hit;
            // The flee vector always has length m_fleeDistance. The raycast checks the straight
            // line there, and its result also sets m_wasBlocked.
            bool hitByRaycast = NavMesh.Raycast( transform.position, transform.position + desiredPos, out hit, NavMesh.AllAreas );
            m_wasBlocked = hitByRaycast;

            if( !hitByRaycast )
            {
                // The sample radius equals the flee distance, so the returned point may lie up to
                // that far from the intended spot.
                if( NavMesh.SamplePosition(transform.position + desiredPos, out hit, fleeDist, walkLayer) )
                {
                    return hit.position;
                }
            }
            else
            {
                // Each probe is written into its own position field, which the chosen branch then
                // samples.
                float forwardDist = ComputeDistanceInDirection( Vector3.forward, fleeDist, target.transform.position, out m_forwardPosition );
                float rightDist = ComputeDistanceInDirection( Vector3.right, fleeDist, target.transform.position, out m_rightPosition );
                float leftDist = ComputeDistanceInDirection( Vector3.left, fleeDist, target.transform.position, out m_leftPosition );
                float backDist = ComputeDistanceInDirection( -Vector3.forward, fleeDist, target.transform.position, out m_backPosition );

                float spawnThreshold = fleeDist * 0.5f;

                // The back probe is left out here. When forward, right and left all score under
                // half the flee distance, the critter heads for a point in its spawner's area and
                // ignores the player until it arrives.
                if( forwardDist < spawnThreshold && rightDist < spawnThreshold && leftDist < spawnThreshold )
                {
                    bool spawnPointIsValid = NavMesh.SamplePosition( critter.m_spawner.transform.position, out hit, critter.m_spawner.SpawnArea, walkLayer );
                    if( spawnPointIsValid )
                    {
                        m_ignoreThePlayerUntilReturnedToValidPoint = true;
                        return hit.position;
                    }
                }

                // Picks the highest-scoring probe. Ties go to forward, then right, then left, then
                // back.
                if( forwardDist >= rightDist && forwardDist >= leftDist && forwardDist >= backDist )
                {
                    if( NavMesh.SamplePosition( m_forwardPosition, out hit, fleeDist, walkLayer ) )
                    {
                        return hit.position;
                    }
                }
                else if( rightDist >= forwardDist && rightDist >= leftDist && rightDist >= backDist )
                {
                    if( NavMesh.SamplePosition( m_rightPosition, out hit, fleeDist, walkLayer ) )
                    {
                        return hit.position;
                    }
                }
                else if( leftDist >= backDist )
                {
                    if( NavMesh.SamplePosition( m_leftPosition, out hit, fleeDist, walkLayer ) )
                    {
                        return hit.position;
                    }
                }
                else
                {
                    if( NavMesh.SamplePosition( m_backPosition, out hit, fleeDist, walkLayer ) )
                    {
                        return hit.position;
                    }
                }
            }

            return transform.position;
        }
        return Vector3.zero;
    }

    Vector3 m_lastValidPosition;
    bool m_isLastPositionValid;

    public GameObject alertPrefab;
    /// <summary>
    /// One label per critter, created on first use and parented to the head socket. It lives on the
    /// GUI canvas, so OnDestroy removes it explicitly.
    /// </summary>
    private CritterAlertText m_currentText;
    private bool m_haveText;

    private void OnDestroy()
    {
        if( m_currentText != null )
        {
            GameObject.Destroy( m_currentText.gameObject );
        }
    }

    void UpdateText( string text, Color color )
    {
        SpawnText();
        if( m_currentText != null )
        {
            m_currentText.UpdateText( text, color );
        }
    }

    void HideText()
    {
        if( m_currentText != null )
        {
            m_currentText.Hide();
        }
    }

    /// <summary>
    /// Creates the label only once. A new label starts hidden, so ActivateBehaviour's call here
    /// shows nothing until UpdateText.
    /// </summary>
    void SpawnText()
    {
        if( m_currentText != null )
        {
            return;
        }

        GameObject newAlert = GameManager.GUIManager.SpawnOnCanvas( alertPrefab );

        m_currentText = newAlert.GetComponent<CritterAlertText>();

        m_currentText.SetParent( critter.VisualCharacter.HeadSocket, critter.VisualCharacter.CursorOffset );

        HideText();
    }

    /// <summary>
    /// Sets the flag that makes Attack and Search switch to Confused and makes ShouldActivate
    /// return true.
    /// </summary>
    public void SetConfused()
    {
        critter.m_hasBeenConfusedByPlayerFleeing = true;
    }

    [SerializeField, DatabaseList("Abilities/Effects/AbilityEffects/")]
    private int m_teleportEffect = 0;
    /// <summary>
    /// Effect played on the critter just before a warp in UpdateWarp.
    /// </summary>
    [SerializeField, DatabaseList( "Abilities/Effects/AbilityEffects/" )]
    private int m_teleporTrailtEffect = 0;

    /// <summary>
    /// Seeds m_distanceToTarget so the first IsTheEnemyRunningOutOfSteam check compares against the
    /// distance at engagement.
    /// </summary>
    void FlightOrFight()
    {
        m_distanceToTarget = ComputeDistanceToTarget();
        int party_level = GameManager.PartyManager.GetPartyLevel();
        // Critters that do not flee either attack, which alerts the engage manager, or stand
        // confused. Fleeing critters show a yellow "!" and either warp or flee, depending on
        // m_shouldWarpFomTarget.
        if( !m_shouldFlee )
        {
            if( !critter.m_hasBeenConfusedByPlayerFleeing )
            {
                UpdateText( "!", Color.red );
                GameManager.EngageManager.CritterAlerted( critter );
                SwitchState( WanderState.Attack );
            }
            else
            {
                critter.Stop();
                SwitchState( WanderState.Confused );
            }
        }
        else
        {
            UpdateText( "!", Color.yellow );
            if( m_shouldWarpFomTarget )
            {
                SwitchState( WanderState.Warp );
            }
            else
            {
                SwitchState( WanderState.Flee );
            }
        }
    }
}

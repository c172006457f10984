/*
 * Drives a fruit critter that idles on its plant, jumps down to the NavMesh, wanders, idles,
 * follows or flees the player, and jumps back onto its fruit socket. Update dispatches on m_state
 * to one Update method per state. The Go and Set methods switch state, reset timers and fire
 * Animator triggers. Jumps between tree and ground are iTween path tweens whose completion
 * message, JumpToComplete, picks the next state, so the NavMeshAgent is enabled only on the
 * ground. SetSettings must run before ActivateBehaviour, because wander and transition positions
 * come from m_settings.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class SpudFruitBehaviour : MonoBehaviour
{
    /// <summary>
    /// Start and end distances form a band. With 2 and 3, the critter starts following when the
    /// player is closer than 2 and keeps following until the player is farther than 3.
    /// </summary>
    [SerializeField]
    [Range(0, 5)]
    private float m_startFollowDistance = 2;
    [SerializeField]
    [Range(0, 10)]
    private float m_endFollowDistance = 3;

    /// <summary>
    /// Rolled once in Awake. An afraid critter heads back to the tree instead of following when the
    /// player comes close.
    /// </summary>
    [SerializeField]
    [Range(0, 100)]
    private float m_afraidOfPlayerChance = 20;

    [SerializeField]
    [Range(0, 100)]
    private float m_initialFollowDesireChance = 20;

    [SerializeField]
    [MinMaxRange(0, 600)]
    [Tooltip("The random time (in seconds) the critter will be in the desire to follow state")]
    private MinMaxRange m_followDesireTimeRange = new MinMaxRange(5, 30);
    [SerializeField]
    [MinMaxRange(0, 600)]
    [Tooltip("The random time (in seconds) the critter will be in the not desire to follow state")]
    private MinMaxRange m_notFollowDesireTimeRange = new MinMaxRange(5, 30);

    [SerializeField]
    [MinMaxRange(0, 600)]
    [Tooltip("The random time (in seconds) the critter will be idling on the tree")]
    private MinMaxRange m_onTreeIdleTimeRange = new MinMaxRange(15, 30);

    [SerializeField]
    [MinMaxRange(0, 600)]
    [Tooltip("The random time (in seconds) the critter will be idling after wandering")]
    private MinMaxRange m_idleTimeRange = new MinMaxRange(15, 30);

    [SerializeField]
    [Range(0, 100)]
    [Tooltip("The chance for the critter to be initally wander around after being loaded")]
    private float m_initalWanderChance = 25;

    [SerializeField]
    [Range(0, 100)]
    [Tooltip("The chance for the critter to return to the tree after arriving at a location")]
    private float m_wanderBackChance = 10;

    [SerializeField]
    [Range(0, 100)]
    [Tooltip("The chance for the critter to go into idle after arriving at a location (The chance value will be have the m_wanderBackChance substracted from it)")]
    private float m_idleChance = 30;

    [SerializeField]
    [Range(0, 100)]
    [Tooltip("The stopping distance to the wander location")]
    private float m_wanderStopDistance = 0.25f;

    [SerializeField]
    [Range(0, 100)]
    [Tooltip("The stopping distance to the player target")]
    private float m_followStopDistance = 1.5f;

    [SerializeField]
    [Range(0, 100)]
    [Tooltip("The time in seconds the critter will use to jump to and from the tree")]
    private float m_jumpTime = 0.5f;

    [SerializeField]
    [Range(0, 100)]
    [Tooltip("The height offset on the middle path waypoint when jumping to and from the tree. This is to create a nice parabola jump.")]
    private float m_jumpHeight = 1.0f;

    /// <summary>
    /// Disabled in Awake and while the critter is on or jumping to the tree; enabled once it stands
    /// on the ground.
    /// </summary>
    private NavMeshAgent m_agent;
    private State m_state;
    private PlantBehaviourSettings m_settings;
    private SpudPlantBranch m_branchParent;

    /// <summary>
    /// Elapsed and target time shared by the OnTree and Idle states; each entry method resets the
    /// timer and rolls a new target.
    /// </summary>
    private float m_stateTimer;
    private float m_stateTime;

    [SerializeField]
    private Animator m_animator;
    /// <summary>
    /// True while a jump tween runs. UpdateToTree and UpdateToNavMesh check it so they start a jump
    /// only once, and JumpToComplete clears it.
    /// </summary>
    private bool m_isJumping;

    private Transform m_fruitSocket;

    private Vector3 m_targetWander;

    /// <summary>
    /// Follow-desire phase. m_followDesireTimer counts up to m_followDesireTime, then the flag
    /// flips and a new time is rolled from the range that matches the new phase.
    /// </summary>
    private bool m_hasFollowDesire;
    private float m_followDesireTimer;
    private float m_followDesireTime;

    /// <summary>
    /// Set by UpdateDistanceToPlayer. It is float.MaxValue when there is no player, so no distance
    /// check passes.
    /// </summary>
    private float m_distanceToPlayer;

    private bool m_isAfraidOfPlayer;

    private static int m_walkTriggerHash = Animator.StringToHash("Walk");
    private static int m_idleTriggerHash = Animator.StringToHash("Idle");
    private static int m_treeIdleTriggerHash = Animator.StringToHash("TreeIdle");
    private static int m_jumpToTreeTriggerHash = Animator.StringToHash("JumpToTree");
    private static int m_jumpToGroundTriggerHash = Animator.StringToHash("JumpToGround");

    [SerializeField]
    [Range(0, 100)]
    private float m_walkHeightOffset;

    /// <summary>
    /// Child that carries the model. Its local height is m_walkHeightOffset on the ground and zero
    /// on the tree, so the root can sit on the NavMesh while the model floats above it.
    /// </summary>
    [SerializeField]
    private Transform m_offset;
    /// <summary>
    /// Transition point picked the first time the critter leaves or returns to the tree, then
    /// reused, so it jumps down and walks back to the same spot.
    /// </summary>
    private Vector3 m_jumpedFromTreePosition;
    private bool m_hasJumpedFromTree;
    /// <summary>
    /// Tracks whether following is paused near the player, so the Idle and Walk triggers and agent
    /// Stop and Resume fire once per change rather than every frame.
    /// </summary>
    private bool m_hasFollowStopped;

    /// <summary>
    /// Non means not yet activated and has no update. ToWander is only passed through inside
    /// SetWandering.
    /// </summary>
    private enum State
    {
        Non,
        OnTree,

        ToWander,

        ToNavMesh,
        ToTree,

        FindWanderBack,
        WanderBack,
        Wander,
        FindWanderLocation,
        Idle,

        Follow,
    }

    /// <summary>
    /// Unity's object truth test makes this null both when no player exists and when it has been
    /// destroyed.
    /// </summary>
    private Transform FollowTarget
    {
        get
        {
            if (GameManager.PlayerManager.fomPlayer)
            {
                return GameManager.PlayerManager.fomPlayer.MoveTarget;
            }

            return null;
        }
    }

    private void Awake()
    {
        // The agent starts off so the critter can sit on the tree without being placed on the
        // NavMesh.
        m_agent = GetComponent<NavMeshAgent>();
        m_agent.enabled = false;

        // Random.Range(0, 100) with ints yields 0..99, so a chance of 20 succeeds on rolls 0..19.
        // The first desire time is rolled from the range that matches the starting phase.
        m_hasFollowDesire = Random.Range(0, 100) < m_initialFollowDesireChance;
        m_followDesireTimer = 0.0f;
        m_followDesireTime = m_hasFollowDesire == false ? m_notFollowDesireTimeRange.RandomValue : m_followDesireTimeRange.RandomValue;

        // The comparison is inclusive, so a chance of 20 accepts rolls 0..20.
        m_isAfraidOfPlayer = Random.Range(0, 100) <= m_afraidOfPlayerChance;
    }

    public void SetSettings(PlantBehaviourSettings settings, Transform fruitSocket)
    {
        m_settings = settings;
        m_fruitSocket = fruitSocket;
    }

    /// <summary>
    /// Acts only from Non, so repeated calls are ignored. A true onTree forces the tree start;
    /// otherwise m_initalWanderChance decides between ground and tree.
    /// </summary>
    public void ActivateBehaviour(bool onTree)
    {
        if (m_state != State.Non)
        {
            return;
        }

        if (onTree == true)
        {
            SetOnTree();
        }
        else if (Random.Range(0, 100) < m_initalWanderChance)
        {
            SetWandering();
        }
        else
        {
            SetOnTree();
        }
    }

    private void SetOnTree()
    {
        m_stateTimer = 0.0f;
        m_stateTime = m_onTreeIdleTimeRange.RandomValue;
        m_state = State.OnTree;
        m_animator.SetTrigger(m_treeIdleTriggerHash);
    }

    /// <summary>
    /// Places the critter straight onto a wander position with random yaw and the walking offset,
    /// without a jump, then enables the agent. GetWanderPosition is tried up to 11 times: each
    /// failure with counter at 0..9 increments it, and the 11th failure sees 10 and falls back to
    /// the tree.
    /// </summary>
    private void SetWandering()
    {
        m_state = State.ToWander;
        m_animator.SetTrigger(m_walkTriggerHash);

        int counter = 0;
        Vector3 startPos;

        while (m_settings.GetWanderPosition(out startPos) == false)
        {
            if (counter >= 10)
            {
                SetOnTree();
                return;
            }

            ++counter;
        }

        transform.position = startPos;
        transform.eulerAngles = new Vector3(0.0f, Random.Range(0, 360), 0.0f);
        m_offset.localPosition = new Vector3(0.0f, m_walkHeightOffset, 0.0f);
        m_agent.enabled = true;

        StartWander();
    }

    private void Update()
    {
        switch (m_state)
        {
            case State.OnTree:
                UpdateOnTree();
                break;
            case State.ToNavMesh:
                UpdateToNavMesh();
                break;
            case State.ToTree:
                UpdateToTree();
                break;
            case State.Wander:
                UpdateWander();
                break;
            case State.Idle:
                UpdateIdle();
                break;
            case State.FindWanderBack:
                UpdateFindWanderBack();
                break;
            case State.FindWanderLocation:
                UpdateFindWander();
                break;
            case State.WanderBack:
                UpdateWanderBack();
                break;
            case State.Follow:
                UpdateFollow();
                break;
        }

        // The follow desire only cycles on the ground. On the tree or while returning to it, the
        // timer pauses at its current value.
        if (m_state != State.Non && m_state != State.OnTree && m_state != State.ToTree)
        {
            m_followDesireTimer += Time.deltaTime;
            if (m_hasFollowDesire)
            {
                if (m_followDesireTimer >= m_followDesireTime)
                {
                    m_hasFollowDesire = false;
                    m_followDesireTimer = 0.0f;
                    m_followDesireTime = m_notFollowDesireTimeRange.RandomValue;
                }
            }
            else
            {
                if (m_followDesireTimer >= m_followDesireTime)
                {
                    m_hasFollowDesire = true;
                    m_followDesireTimer = 0.0f;
                    m_followDesireTime = m_followDesireTimeRange.RandomValue;
                }
            }
        }
    }

    /// <summary>
    /// The middle path point lies halfway between start and target, raised by m_jumpHeight. For
    /// start (0,0,0), target (2,0,0) and height 1, it is (1,1,0). iTween calls JumpToComplete on
    /// this gameObject by name when the move ends, so renaming that method stops the state machine
    /// after a jump.
    /// </summary>
    private void JumpToPosition(Vector3 position, Vector3 alignRotation)
    {
        m_isJumping = true;

        Vector3[] path = new Vector3[3];

        path[0] = transform.position;
        Vector3 middlePoint = (transform.position + position) / 2.0f;
        middlePoint += new Vector3(0.0f, m_jumpHeight, 0.0f);
        path[1] = middlePoint;
        path[2] = position;

        Hashtable moveArgs;

        moveArgs = new Hashtable();
        moveArgs.Add(iTween.TweenArgument.Path, path);
        moveArgs.Add(iTween.TweenArgument.Time, m_jumpTime);
        moveArgs.Add(iTween.TweenArgument.OrientToPath, false);
        moveArgs.Add(iTween.TweenArgument.OnComplete, "JumpToComplete");
        moveArgs.Add(iTween.TweenArgument.OnCompleteTarget, gameObject);
        moveArgs.Add(iTween.TweenArgument.EaseType, iTween.EaseType.easeOutCubic);

        iTween.MoveTo(gameObject, moveArgs);
        iTweenExtensions.RotateTo(gameObject, alignRotation, m_jumpTime, 0.0f);
    }

    /// <summary>
    /// On the ground, warps the re-enabled agent to the stored ground point, not the raised tween
    /// target, and moves the walking height back into the offset child. On the tree, enters the
    /// OnTree idle.
    /// </summary>
    private void JumpToComplete()
    {
        m_isJumping = false;

        switch (m_state)
        {
            case State.ToNavMesh:
                m_agent.enabled = true;
                m_agent.Warp(m_jumpedFromTreePosition);
                m_offset.localPosition = new Vector3(0.0f, m_walkHeightOffset, 0.0f);
                StartWander();
                break;
            case State.ToTree:
                GoOnTree();
                break;
        }
    }

    /// <summary>
    /// Resumes the agent, which following may have stopped, and rolls 0..99 once against both
    /// chances. With 10 and 30, rolls 0..9 return to the tree, 10..29 idle and 30..99 pick a new
    /// wander point.
    /// </summary>
    private void StartWander()
    {
        m_agent.Resume();

        int random = Random.Range(0, 100);
        if (random < m_wanderBackChance)
        {
            GoFindWanderBack();
            return;
        }
        else if (random < m_idleChance)
        {
            GoIdle();
            return;
        }
        else
        {
            GoFindWander();
        }
    }

    private void GoFindWander()
    {
        m_state = State.FindWanderLocation;
    }

    /// <summary>
    /// Stays in FindWanderLocation and retries every frame until the settings yield a position.
    /// </summary>
    private void UpdateFindWander()
    {
        Vector3 position;

        if (m_settings.GetWanderPosition(out position) == true)
        {
            GoToWander(position);
        }
    }

    private void GoFindWanderBack()
    {
        m_state = State.FindWanderBack;
    }

    /// <summary>
    /// Reuses the stored transition point if one exists. Otherwise it asks the settings every frame
    /// until one is found and stores it for the next descent.
    /// </summary>
    private void UpdateFindWanderBack()
    {
        if (m_hasJumpedFromTree == false)
        {
            Vector3 position;

            if (m_settings.GetTransitionPosition(out position) == true)
            {
                m_hasJumpedFromTree = true;
                m_jumpedFromTreePosition = position;
                GoWanderBack(position);
            }
        }
        else
        {
            GoWanderBack(m_jumpedFromTreePosition);
        }
    }

    private void GoToWander(Vector3 position)
    {
        m_state = State.Wander;
        m_targetWander = position;
        m_agent.SetDestination(position);
        m_animator.SetTrigger(m_walkTriggerHash);
    }

    /// <summary>
    /// On arrival, rolls the next action; while walking, the player may trigger following or
    /// fleeing.
    /// </summary>
    private void UpdateWander()
    {
        if (m_agent.remainingDistance < m_wanderStopDistance)
        {
            StartWander();
            return;
        }

        CheckFollow();
    }

    /// <summary>
    /// Acts only when desire or fear is set, the player is within m_startFollowDistance and the
    /// settings report the player inside the plant's follow area. Fear wins over desire.
    /// </summary>
    private void CheckFollow()
    {
        UpdateDistanceToPlayer();

        if (m_hasFollowDesire == true || m_isAfraidOfPlayer == true)
        {
            if (IsPlayerWithinStartFollowDistance() == true)
            {
                // Only follow if inside the radius on the tree
                if (m_settings.IsPlayerWithinFollowDistance() == true)
                {
                    // afraid of player
                    if (m_isAfraidOfPlayer == false)
                    {
                        GoToFollow();
                    }
                    else
                    {
                        GoFindWanderBack();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Better obstacle avoidance is used only while following; both exits from UpdateFollow set it
    /// back to none.
    /// </summary>
    private void GoToFollow()
    {
        m_state = State.Follow;
        m_agent.obstacleAvoidanceType = ObstacleAvoidanceType.GoodQualityObstacleAvoidance;
        m_animator.SetTrigger(m_walkTriggerHash);
    }

    /// <summary>
    /// The missing-player check comes first, because FollowTarget.position is read at the end.
    /// Inside m_followStopDistance the agent halts and idles; beyond it the destination is
    /// refreshed every frame.
    /// </summary>
    private void UpdateFollow()
    {
        UpdateDistanceToPlayer();

        // Player not valid anymore
        if (FollowTarget == false)
        {
            m_agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
            StartWander();
            return;
        }

        // Lost interest to follow player. outside follow zone or the player is outside the end distance
        if (m_hasFollowDesire == false || m_settings.IsPlayerWithinFollowDistance() == false || IsPlayerOutsideEndFollowDistance() == true)
        {
            m_agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
            StartWander();
            return;
        }

        if (IsPlayerWithinStopDistance() == true)
        {
            if (m_hasFollowStopped == false)
            {
                m_hasFollowStopped = true;
                m_agent.Stop();
                m_animator.SetTrigger(m_idleTriggerHash);
            }
        }
        else
        {
            if (m_hasFollowStopped == true)
            {
                m_hasFollowStopped = false;
                m_animator.SetTrigger(m_walkTriggerHash);
                m_agent.Resume();
            }

            m_agent.SetDestination(FollowTarget.position);
        }
    }

    /// <summary>
    /// Rolls an idle duration; UpdateIdle can still cut it short through CheckFollow.
    /// </summary>
    private void GoIdle()
    {
        m_state = State.Idle;
        m_stateTime = m_idleTimeRange.RandomValue;
        m_stateTimer = 0.0f;
        m_animator.SetTrigger(m_idleTriggerHash);
    }

    private void UpdateIdle()
    {
        m_stateTimer += Time.deltaTime;

        if (m_stateTimer >= m_stateTime)
        {
            StartWander();
        }
        else
        {
            CheckFollow();
        }
    }

    private void GoOnTree()
    {
        m_stateTimer = 0.0f;
        m_stateTime = m_onTreeIdleTimeRange.RandomValue;
        m_state = State.OnTree;
        m_animator.SetTrigger(m_treeIdleTriggerHash);
    }

    private void UpdateOnTree()
    {
        m_stateTimer += Time.deltaTime;

        if (m_stateTimer >= m_stateTime)
        {
            GoToNavMesh();
        }
    }

    /// <summary>
    /// The agent is disabled so the tween can move the transform freely up to the socket.
    /// </summary>
    private void GoToTree()
    {
        m_state = State.ToTree;
        m_agent.enabled = false;
    }

    /// <summary>
    /// Polls until no jump runs, then starts the jump to the socket. JumpToPosition sets
    /// m_isJumping, so this fires once.
    /// </summary>
    private void UpdateToTree()
    {
        if (m_isJumping == false)
        {
            m_animator.SetTrigger(m_jumpToTreeTriggerHash);
            JumpToTree(m_fruitSocket.position);
        }
    }

    private void GoWanderBack(Vector3 position)
    {
        m_state = State.WanderBack;
        m_targetWander = position;
        m_agent.SetDestination(position);
        m_animator.SetTrigger(m_walkTriggerHash);
    }

    private void UpdateWanderBack()
    {
        if (m_agent.remainingDistance < m_wanderStopDistance)
        {
            GoToTree();
        }
    }

    /// <summary>
    /// Clearing m_isJumping lets UpdateToNavMesh start the jump on the next frame.
    /// </summary>
    private void GoToNavMesh()
    {
        m_isJumping = false;
        m_state = State.ToNavMesh;
    }

    /// <summary>
    /// If GetTransitionPosition fails, no jump starts and the call is retried next frame.
    /// </summary>
    private void UpdateToNavMesh()
    {
        if (m_isJumping == false)
        {
            if (m_hasJumpedFromTree == false)
            {
                Vector3 position;
                if (m_settings.GetTransitionPosition(out position) == true)
                {
                    m_hasJumpedFromTree = true;
                    m_jumpedFromTreePosition = position;
                    JumpToNavMesh(position);
                }
            }
            else
            {
                JumpToNavMesh(m_jumpedFromTreePosition);
            }
        }
    }

    /// <summary>
    /// Raises the target by m_walkHeightOffset because the offset child is zero on the tree;
    /// JumpToComplete later moves that height back into the child. The facing is the flat direction
    /// to the target.
    /// </summary>
    private void JumpToNavMesh(Vector3 position)
    {
        m_animator.SetTrigger(m_jumpToGroundTriggerHash);

        position += new Vector3(0.0f, m_walkHeightOffset, 0.0f);

        Vector3 rotationPos = position - transform.position;
        rotationPos.y = 0.0f;

        JumpToPosition(position, Quaternion.LookRotation(rotationPos).eulerAngles);
    }

    /// <summary>
    /// Moves the root to the model's world position and zeroes the child offset, so the model does
    /// not shift as the jump begins.
    /// </summary>
    private void JumpToTree(Vector3 position)
    {
        Vector3 offsetPos = m_offset.position;
        m_offset.localPosition = Vector3.zero;
        transform.position = offsetPos;

        JumpToPosition(position, m_fruitSocket.eulerAngles);
    }

    /// <summary>
    /// Each check also requires a player and reads the distance last stored by
    /// UpdateDistanceToPlayer.
    /// </summary>
    public bool IsPlayerWithinStartFollowDistance()
    {
        return GameManager.PlayerManager.fomPlayer && m_distanceToPlayer < m_startFollowDistance;
    }

    public bool IsPlayerOutsideEndFollowDistance()
    {
        return GameManager.PlayerManager.fomPlayer && m_distanceToPlayer > m_endFollowDistance;
    }

    public bool IsPlayerWithinStopDistance()
    {
        return GameManager.PlayerManager.fomPlayer && m_distanceToPlayer < m_followStopDistance;
    }

    /// <summary>
    /// Measured from the root, not the offset child, to the player's move target.
    /// </summary>
    private void UpdateDistanceToPlayer()
    {
        if (GameManager.PlayerManager.fomPlayer)
        {
            m_distanceToPlayer = Vector3.Distance(transform.position, GameManager.PlayerManager.fomPlayer.MoveTarget.position);
        }
        else
        {
            m_distanceToPlayer = float.MaxValue;
        }
    }
}

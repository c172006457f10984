/*
 * Drives the player character each frame from stick input: MoveUpdate reads the horizontal and
 * vertical axes, turns them into a flat world direction through the active camera's socket,
 * smooths the speed, optionally probes for ground ahead, then turns the character and moves either
 * a Unity CharacterController or the kinematic example controller. SetCamera and Teleported record
 * a camera change, and GetMoveDirection keeps using the old camera basis, or a rotated input,
 * until the stick is released, so a held direction does not jump when the view changes. Update
 * blends the animation speed that MoveUpdate computes and passes it to the animation controller
 * that Init adds, so Init must run before Update or any animation call. Tween-based PositionTo and
 * RotateTo report completion through one-shot callbacks.
 */
using Fabric;
using KinematicCharacterController.Examples;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class FoMPlayerController : ActorController
{
    public ExampleCharacterController m_kController;
    public CharacterController controller;
    [HideInInspector]
    public FoMPlayerAnimationController animationController;

    public float turnSpeed;
    public float walkSpeed;
    public float runSpeed;
    /// <summary>
    /// WalkSpeed as captured in Init; ResetWalkSpeed restores it after SetWalkSpeed has changed
    /// walkSpeed.
    /// </summary>
    float m_cachedWalkSpeed;
    public bool holdToRun;

    /// <summary>
    /// Offset added to moveTarget.position to give the starting height of the PreviewMove ground
    /// probe.
    /// </summary>
    private static readonly Vector3 m_controllerCenter = new Vector3(0f, 1.055f, 0f);

    const float lookAhead = 2f;
    /// <summary>
    /// Scales both the forward reach and the sphere radius of the PreviewMove probe.
    /// </summary>
    const float lookAheadRadius = .5f;
    const float maximumCourseCorrectAngle = 45f;
    const float courseCorrectionSpeed = 0.5f;

    const float m_controllerHeight = 2f;
    const float m_controllerRadius = 0.5f;

    float currentSpeed;
    /// <summary>
    /// Constant downward speed, added only on the CharacterController path in Move.
    /// </summary>
    public float gravity = 1f;

    float magnitude;
    Vector3 directInput;
    Vector3 currentInput;
    Vector3 moveDirection;
    Vector3 smoothedInput;
    Vector3 previousInput;

    bool forceWalk;
    bool m_stealthWalk;

    BaseCamera previousCamera;
    BaseCamera currentCamera;

    // Model Move Setting
    Vector3 m_previousMoveDirection = Vector3.zero;
    Vector3 m_previousInputDirection = Vector3.zero;

    /// <summary>
    /// Camera basis captured by SetCamera at a switch, then slerped toward the new camera's socket
    /// while the stick stays held.
    /// </summary>
    Vector3 m_prevForward = Vector3.zero;
    Vector3 m_prevRight = Vector3.zero;
    Vector3 m_prevUp = Vector3.zero;

    /// <summary>
    /// Input held at the moment of Teleported, and the forward of the node teleported to;
    /// OffsetMoveInputDirection uses both.
    /// </summary>
    Vector3 m_teleportedInputOffset = Vector3.zero;
    Vector3 m_teleportedForwardOffset = Vector3.zero;

    /// <summary>
    /// Switched is set by SetCamera and Teleported by Teleported; either returns to Non in
    /// GetMoveDirection once the input is zero.
    /// </summary>
    enum CameraChangeType
    {
        Non = 0,
        Switched,
        Teleported
    }

    CameraChangeType cameraChangeType = CameraChangeType.Non;

    bool isMoving;
    bool courseCorrection;

    public Transform HeadSocket
    {
        get
        {
            return VisualCharacter.HeadSocket;
        }
    }

    [HideInInspector]
    public DatabaseCharacter databaseSettings;
    public Transform MoveTarget
    {
        get
        {
            return moveTarget;
        }
    }

    public Vector3 LookTarget
    {
        get
        {
            return m_lookAtPoint;
        }
    }

    public Vector3 CameraOffset
    {
        get
        {
            return VisualCharacter.CameraLookOffset;
        }
    }

    public void SetWalkSpeed(float newWalkSpeed)
    {
        walkSpeed = newWalkSpeed;
    }

    public void ResetWalkSpeed()
    {
        walkSpeed = m_cachedWalkSpeed;
    }

    Transform moveTarget;

    // freelook animator variables
    float effectiveSpeed;
    float targetAnimSpeed;
    private float animSpeed;
    private const float animSpeedLerp = 0.33f;

    Vector3 m_finalMovementVector;
    float m_finalMovementMagnitude;

    Vector3 m_lookAtPoint;

    public bool m_testTeleport = false;

    void Awake()
    {
        moveTarget = transform;
        DontDestroyOnLoad(gameObject);
    }

    public void Init(DatabaseCharacter controller)
    {
        databaseSettings = controller;
        moveTarget.SetLayer(Ground.PlayerLayer);

        animationController = gameObject.AddComponent<FoMPlayerAnimationController>();
        animationController.controller = this;

        m_cachedWalkSpeed = walkSpeed;
    }

    /// <summary>
    /// AnimSpeed closes 33% of the gap to targetAnimSpeed each frame, so the rate depends on frame
    /// rate: from 0 toward 0.5 it goes 0.165, then 0.2756, and so on. Values under 0.001 snap to 0
    /// so the animator settles exactly at idle.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        animSpeed = Mathf.Lerp(animSpeed, targetAnimSpeed, animSpeedLerp);

        if (Mathf.Abs(animSpeed) < 0.001f)
            animSpeed = 0;

        animationController.MoveUpdate(animSpeed);
    }

    /// <summary>
    /// SpeedModifier scales the final speed after smoothing; it is applied before the ground probe
    /// and before the animation speed is mapped.
    /// </summary>
    public void MoveUpdate(float speedModifier = 1f)
    {
        float horizontal = FoMInput.GetAxis(InputManager.AxisType.Horizontal);
        float vertical = FoMInput.GetAxis(InputManager.AxisType.Vertical);

        directInput = new Vector3(horizontal, 0f, vertical);
        magnitude = directInput.magnitude;

        // ClampMagnitude stops diagonals from going faster: (1,0,1) has length 1.414 and becomes
        // (0.707,0,0.707).
        currentInput = Vector3.ClampMagnitude(directInput, 1f);
        // The speed is scaled by the length of smoothedInput, not currentInput, so starting and
        // stopping ease in at a rate set by turnSpeed.
        smoothedInput = Vector3.Slerp(smoothedInput, currentInput, Time.deltaTime * turnSpeed);

        Vector3 newDir = GetMoveDirection(currentInput);

        // While courseCorrection is set, moveDirection keeps its old value until the input changes
        // by more than 0.1 in length; releasing the stick clears the flag.
        if (courseCorrection)
        {
            if (Mathf.Abs((currentInput - previousInput).magnitude) > .1f)
            {
                moveDirection = newDir;
                courseCorrection = false;
            }
        }
        else
        {
            moveDirection = newDir;
        }

        if (horizontal == 0 && vertical == 0)
        {
            courseCorrection = false;
        }


        // The target is walkSpeed while forced or stealth walking, otherwise runSpeed.
        float newSpeed = GetModifiedSpeed();

        // smoothes between differing speed states, causing foot slide in some cases
        currentSpeed = Mathf.Lerp(currentSpeed, newSpeed, Time.deltaTime * 2f);

        // Example: runSpeed 6, currentSpeed already at 6, smoothed input length 0.5, modifier 1,
        // so effectiveSpeed is 3.
        effectiveSpeed = currentSpeed * smoothedInput.magnitude;
        effectiveSpeed *= speedModifier;

        // When no ground is found ahead, speed becomes 0, yet Move still turns the character
        // toward moveDirection.
        if (m_previewMoveControl)
        {
            if (!PreviewMove(moveDirection * effectiveSpeed))
            {
                effectiveSpeed = 0f;
            }
        }

        Move(moveDirection, effectiveSpeed);

        // Maps speed to an animator blend value, with walking in 0 to 0.5 and faster speeds
        // divided by runSpeed. With walkSpeed 2 and runSpeed 6, speed 1 gives 0.25 and speed 4
        // gives 0.667.
        if (effectiveSpeed <= walkSpeed)
        {
            targetAnimSpeed = Mathf.Lerp(0f, 0.5f, effectiveSpeed / walkSpeed);
        }
        else
        {
            targetAnimSpeed = Mathf.Lerp(0f, 1f, effectiveSpeed / runSpeed);
        }

        // Kept for the next frame's course-correction check and for Teleported.
        previousInput = currentInput;

        isMoving = horizontal != 0 || vertical != 0;

        UpdateLookAtPoint();
    }

    private void UpdateLookAtPoint()
    {
        // The look point is relative to the character, not a world position: its direction is the
        // move direction and its length is the current speed.
        m_lookAtPoint = moveDirection.normalized * effectiveSpeed;
    }

    /// <summary>
    /// Takes one step per call, so the caller repeats it each frame until it returns true. It
    /// finishes within 0.1 units and 2.5 degrees; a part switched off by its flag counts as done.
    /// </summary>
    public bool PositionTo(Vector3 autoPosition, bool doPosition, Quaternion autoRotation, bool doRotation)
    {
        bool isComplete = true;
        if (doPosition)
        {
            moveTarget.position = Vector3.Slerp(moveTarget.position, autoPosition, walkSpeed * Time.deltaTime);
            if (Vector3.Distance(autoPosition, moveTarget.position) >= .1f) isComplete = false;
        }
        if (doRotation)
        {
            moveTarget.rotation = Quaternion.Slerp(moveTarget.rotation, autoRotation, turnSpeed * Time.deltaTime);
            if (Quaternion.Angle(moveTarget.rotation, autoRotation) >= 2.5f) isComplete = false;
        }
        return isComplete;
    }

    System.Action m_onCompleteAutoMoveEvent;

    [SerializeField]
    private bool m_previewMoveControl = true;
    public float m_autoTime = 0.5f;
    public iTween.EaseType m_autoEastype = iTween.EaseType.easeOutQuad;
    /// <summary>
    /// iTween sends the OnComplete message "AutoMoveComplete" by name to this GameObject. A new
    /// call replaces any handler still waiting.
    /// </summary>
    public void PositionTo(Vector3 autoPosition, System.Action completeHandler)
    {
        m_onCompleteAutoMoveEvent = completeHandler;

        System.Collections.Hashtable tweenArgs = iTween.Hash(iTween.TweenArgument.Position, autoPosition, iTween.TweenArgument.Time, m_autoTime, iTween.TweenArgument.EaseType, m_autoEastype, iTween.TweenArgument.OnComplete, "AutoMoveComplete");
        iTween.MoveTo(gameObject, tweenArgs);
    }

    public System.Action m_onCompleteAutoRotateEvent;

    /// <summary>
    /// Same pattern as the tween PositionTo, with iTween sending "AutoTurnComplete" when the
    /// rotation tween ends.
    /// </summary>
    public void RotateTo(Quaternion autoRotation, System.Action completeHandler)
    {
        m_onCompleteAutoRotateEvent = completeHandler;

        System.Collections.Hashtable tweenArgs = iTween.Hash(iTween.TweenArgument.Rotation, autoRotation.eulerAngles, iTween.TweenArgument.Time, m_autoTime, iTween.TweenArgument.EaseType, m_autoEastype, iTween.TweenArgument.OnComplete, "AutoTurnComplete");
        iTween.RotateTo(gameObject, tweenArgs);
    }

    /// <summary>
    /// The handler is cleared before running so it fires once per tween.
    /// </summary>
    private void AutoMoveComplete()
    {
        if (m_onCompleteAutoMoveEvent != null)
        {
            System.Action handler = m_onCompleteAutoMoveEvent;
            m_onCompleteAutoMoveEvent = null;
            handler();
        }
    }

    /// <summary>
    /// Clears the rotate handler before calling it, as AutoMoveComplete does for moves.
    /// </summary>
    private void AutoTurnComplete()
    {
        if (m_onCompleteAutoRotateEvent != null)
        {
            System.Action handler = m_onCompleteAutoRotateEvent;
            m_onCompleteAutoRotateEvent = null;
            handler();
        }
    }

    public bool IsMoving()
    {
        return isMoving;
    }

    /// <summary>
    /// The direction is normalized so that speed alone sets the velocity. RotateTowards takes a
    /// step in radians, so the turn rate is turnSpeed radians per second.
    /// </summary>
    private void Move(Vector3 direction, float speed)
    {
        direction.Normalize();

        if (direction != Vector3.zero)
        {
            // Rotate towards this direction over time
            moveTarget.forward = Vector3.RotateTowards(moveTarget.forward, direction, turnSpeed * Time.deltaTime, 0f); // Angle change per second
        }

        m_finalMovementVector = direction * speed;
        m_finalMovementMagnitude = m_finalMovementVector.magnitude;

        // The CharacterController takes a displacement for this frame, so velocity plus gravity is
        // multiplied by deltaTime; the kinematic controller gets the velocity unscaled. With
        // neither set, the character only turns.
        if (controller)
        {
            Vector3 displacement = ((m_finalMovementVector + new Vector3(0, -gravity, 0)) * Time.deltaTime);
            controller.Move(displacement);
        }else if(m_kController)
        {
            m_kController.m_currentVelocity = m_finalMovementVector;
        }
    }

    public float GetEffectiveSpeed()
    {
        return effectiveSpeed;
    }

    public float GetCachedWalkSpeed()
    {
        return m_cachedWalkSpeed;
    }

    /// <summary>
    /// Passing isWalking true forces walk speed whatever the flags say.
    /// </summary>
    float GetModifiedSpeed(bool isWalking = false)
    {
        return isWalking || IsWalking ? walkSpeed : runSpeed;
    }

    public void ToggleWalk(bool walk)
    {
        forceWalk = walk;
    }

    public void SetStealthWalk(bool walk)
    {
        m_stealthWalk = walk;

        if(walk)
        {
            animationController.ActivateBehaviourMode(CutsceneActor.Idles.Thoughtful);
        }
        else
        {
            animationController.ResetBehaviourMode();
        }
    }

    public bool IsWalking
    {
        get
        {
            return IsForcedWalking || IsStealthWalking;
        }
    }

    public bool IsForcedWalking
    {
        get
        {
            return forceWalk;
        }
    }

    public bool IsStealthWalking
    {
        get
        {
            return m_stealthWalk;
        }
    }

    /// <summary>
    /// Clears the input and its smoothing so the next MoveUpdate starts from rest; currentSpeed and
    /// moveDirection keep their values.
    /// </summary>
    public void Stop()
    {
        currentInput = Vector3.zero;
        smoothedInput = Vector3.zero;
        targetAnimSpeed = 0f;

        if (m_kController)
        {
            m_kController.m_currentVelocity = Vector3.zero;
        }
    }

    public void SetHoverMode(bool hover)
    {
        if(hover)
        {
            animationController.ActivateBehaviourMode(CutsceneActor.Idles.Thoughtful);
        }
        else
        {
            animationController.ResetBehaviourMode();
        }
    }

    /// <summary>
    /// If the save setting is off, no change is pending, or the stick is released, the input is
    /// mapped through the current camera socket, and zero is returned with no camera. After a
    /// switch, the remembered basis eases toward the new camera at 0.5×deltaTime per frame. After a
    /// teleport, outside test mode, the input is rotated and then mapped through the current
    /// camera; in test mode the rotated input goes through the easing basis.
    /// </summary>
    Vector3 GetMoveDirection(Vector3 input)
    {
        if(DatabaseLoader.GlobalSettings.playerSettings.m_cameraMoveDirectionSave)
        {
            if (!m_testTeleport)
            {
                if (cameraChangeType == CameraChangeType.Switched)
                {
                    if (input == Vector3.zero)
                    {
                        cameraChangeType = CameraChangeType.Non;
                    }
                    else
                    {
                        m_prevForward = Vector3.Slerp(m_prevForward, currentCamera.Socket.forward, Time.deltaTime * 0.5f);
                        m_prevUp = Vector3.Slerp(m_prevUp, currentCamera.Socket.up, Time.deltaTime * 0.5f);
                        m_prevRight = Vector3.Slerp(m_prevRight, currentCamera.Socket.right, Time.deltaTime * 0.5f);

                        return GetMoveDirection(input, m_prevForward, m_prevUp, m_prevRight);
                    }
                }
                else if (cameraChangeType == CameraChangeType.Teleported)
                {
                    if (input == Vector3.zero)
                    {
                        cameraChangeType = CameraChangeType.Non;
                    }
                    else
                    {
                        // MoveUpdate passes currentInput as input, so using currentInput here
                        // gives the same value.
                        input = OffsetMoveInputDirection(m_teleportedInputOffset, currentInput, m_teleportedForwardOffset);
                    }
                }
            }
            else
            {
                if (cameraChangeType != CameraChangeType.Non)
                {
                    if (input == Vector3.zero)
                    {
                        cameraChangeType = CameraChangeType.Non;
                    }
                    else
                    {
                        if (cameraChangeType == CameraChangeType.Teleported)
                        {
                            input = OffsetMoveInputDirection(m_teleportedInputOffset, currentInput, m_teleportedForwardOffset);
                        }

                        m_prevForward = Vector3.Slerp(m_prevForward, currentCamera.Socket.forward, Time.deltaTime * 0.5f);
                        m_prevUp = Vector3.Slerp(m_prevUp, currentCamera.Socket.up, Time.deltaTime * 0.5f);
                        m_prevRight = Vector3.Slerp(m_prevRight, currentCamera.Socket.right, Time.deltaTime * 0.5f);

                        return GetMoveDirection(input, m_prevForward, m_prevUp, m_prevRight);
                    }
                }
            }
        }

        if (currentCamera)
        {
            return GetMoveDirection(input, currentCamera.Socket);
        }

        return Vector3.zero;
    }

    Vector3 Flatten(Vector3 vector)
    {
        vector.y = 0f;
        return vector;
    }

    Vector3 GetMoveDirection(Vector3 input, Transform lookNode)
    {
        return GetMoveDirection(input, lookNode.forward, lookNode.up, lookNode.right);
    }

    /// <summary>
    /// Blends forward with up by camera pitch: angle becomes |angle(forward, world up) − 90| / 90.
    /// A level camera gives 0 and uses forward only; one looking 45° down gives 135°, so 0.5; one
    /// looking straight down gives 1 and uses its up vector. The result is flattened but not
    /// normalized; Move normalizes it.
    /// </summary>
    Vector3 GetMoveDirection(Vector3 input, Vector3 forward, Vector3 up, Vector3 right)
    {
        float angle = Vector3.Angle(forward, Vector3.up) - 90f;
        angle /= 90f;
        angle = Mathf.Abs(angle);
        return Flatten(input.z * forward * (1 - angle) + input.z * up * (angle) + input.x * right);
    }

    /// <summary>
    /// Example: input (0,0,1) at teleport and now (1,0,0) gives +90°, so the node's forward (0,0,1)
    /// is turned to (1,0,0). The result is then used as stick input.
    /// </summary>
    Vector3 OffsetMoveInputDirection(Vector3 lastInput, Vector3 currentInput, Vector3 forward)
    {
        /*
            Theorettically:
            Difference between the looking forward when the camera switch happened, and the looking forward after;
            Should be the same as the input, gotten from input beforehand, and the input after.
            
            This will make "Left" still left for the new forward, as the "change" in the view
            is simply carried over to the movement direction.
         */

        float requiredRotate = AngleBetween(lastInput, currentInput, Vector3.up);


        return RotateVector(requiredRotate, forward, Vector3.up);
    }

    float AngleBetween(Vector3 one, Vector3 two, Vector3 axis)
    {
        // Sign test: positive when two lies on the side of Cross(axis, one), which is the right of
        // one seen from above. Cross(up, (0,0,1)) is (1,0,0).
        Vector3 right = Vector3.Cross(axis, one);

        float angle = Vector3.Angle(two, one);
        float dot = Vector3.Dot(two, right);
        float sign = dot > 0 ? 1f : -1f;
        float finalAngle = sign * angle;
        return finalAngle;
    }

    Vector3 RotateVector(float angle, Vector3 target, Vector3 axis)
    {
        var rot = Quaternion.AngleAxis(angle, axis);
        return rot * target;
    }

    /// <summary>
    /// Starts the teleport mapping in GetMoveDirection; it lasts until the stick is released.
    /// </summary>
    public void Teleported(Transform node)
    {
        cameraChangeType = CameraChangeType.Teleported;

        m_teleportedForwardOffset = node.forward;
        m_teleportedInputOffset = previousInput;
    }

    /// <summary>
    /// Setting the first camera records no switch. While a change is already pending, a further
    /// switch only replaces previousCamera, so the earliest captured basis stays in use.
    /// </summary>
    public void SetCamera(BaseCamera newCamera)
    {
        if (currentCamera)
        {
            previousCamera = currentCamera;
            if(cameraChangeType == CameraChangeType.Non)
            {
                cameraChangeType = CameraChangeType.Switched;

                m_previousInputDirection = currentInput;
                m_previousMoveDirection = moveDirection;

                m_prevForward = previousCamera.Socket.forward;
                m_prevRight = previousCamera.Socket.right;
                m_prevUp = previousCamera.Socket.up;
                
            }
        }
        currentCamera = newCamera;
    }

    public BaseCamera GetCamera()
    {
        return currentCamera;
    }

    /// <summary>
    /// With stopPlayer true, the input is cleared before the interaction animation starts.
    /// </summary>
    public void Interact(PlayerManager.InteractionAnimation interaction, bool stopPlayer = true)
    {
        if (stopPlayer)
        {
            Stop();
        }

        animationController.Interact(interaction);
    }

    public void Die()
    {
        Stop();
        animationController.Die();
    }

    public void Ressurect()
    {
        animationController.Ressurect();
    }

    /// <summary>
    /// The probe starts 1 unit ahead along the move (2 × 0.5) at the controller-centre height, and
    /// casts a 0.25-radius sphere 2 units down. Any collider hit counts as ground, and a zero move
    /// always passes. The debug lines appear only in the Scene view.
    /// </summary>
    public bool PreviewMove(Vector3 moveDirection)
    {
        if (moveDirection.sqrMagnitude == 0)
            return true;

        Ray ray = new Ray(moveTarget.position + m_controllerCenter + moveDirection.normalized * m_controllerHeight * lookAheadRadius, -Vector3.up);
        Vector3 rayWidth = Vector3.right * m_controllerRadius;
        Debug.DrawLine(ray.origin, ray.origin + ray.direction * m_controllerHeight, Color.yellow);
        Debug.DrawLine(ray.origin - rayWidth, ray.origin + rayWidth, Color.red);

        RaycastHit hit;
        bool isGroundTest = Physics.SphereCast(ray, m_controllerRadius * lookAheadRadius, out hit, m_controllerHeight);

        if (isGroundTest)
            return true;
        else
            return false;

    }

    // Whether there is any geometry below our moveTarget that
    // we can stand on...
    public bool IsOnGround()
    {
        // Without a CharacterController, which is the kinematic path, this always reports
        // grounded.
        if (controller)
        {
            return controller.isGrounded;
        }

        return true;
    }

    /// <summary>
    /// Both search-mode calls clear movement first, then set or reset the thoughtful idle.
    /// </summary>
    public void ActivateSearchMode()
    {
        Stop();
        animationController.ActivateBehaviourMode(CutsceneActor.Idles.Thoughtful);
    }

    public void DeActivateSearchMode()
    {
        Stop();
        animationController.ResetBehaviourMode();
    }

    public void UpdateTailWag(float value)
    {
        animationController.UpdateTailWag(value);
    }

    public void SetLayerWeight(int layer, float weight)
    {
        animationController.SetLayerWeight(layer, weight);
    }
}

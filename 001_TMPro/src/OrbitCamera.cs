/*
 * Orbits the camera mover around the followed target from stick or mouse input while keeping it
 * out of colliders. Activation snaps it to the start angles and registers NormalOrbit as an input
 * handler. Each run of that handler stores axis values and raises m_haveInput, which the next
 * UpdateChild consumes to turn, place and collision-adjust the camera before clearing the flag.
 * Deactivation pops the handler again. ApplyDistanceOffset and ResetDistanceOffset scale the orbit
 * distance at runtime.
 */
using Rewired;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class OrbitCamera : TargetCamera
{
    public float distance = 5.0f;

    public float xRotationStart = 0.0f;
    public float yRotationStart = 0.0f;

    public Vector3 rotationOffset;

    public float m_distanceOffsetSpeed     = 1.0f;

    public float       rotationSpeed  	 = 20.0f;
    public float       rotationSmooth     = 4.0f;
    /// <summary>
    /// Degrees, with x as pitch and y as yaw; targetRotation moves with input and currentRotation
    /// eases toward it.
    /// </summary>
    private Vector3    targetRotation;
    private Vector3    currentRotation;

    public Vector3     startOffset;
    public float       smoothSpeeder = 0.4f;
    public Vector3     positionOffset;
    public Vector3     targetOffset;
    public float       m_collisionBackSpeed = 5.0f;

    public Vector3 angleOffset   = new Vector3(-10, 0, 0);
    public Vector2 verticalClamp = new Vector2(10, 80);

    [SerializeField]
    private float m_lookPositionSpeed = 2.0f;

    [SerializeField]    private LayerMask   m_collisionMask;

    float m_verticalInput;
    float m_horizontalInput;

    public float m_collisionRadius = 0.25f;

    bool m_haveInput;
    TiltShift m_tiltShift;

    Vector3 m_currentLookPosition;

    Vector3 InitialPosition
    {
        get
        {
            return target.position + CharacterOffset;
        }
    }

    Vector3 TargetPosition
    {
        get
        {
            return InitialPosition + targetOffset;
        }
    }

    protected Vector3 TargetLookPosition
    {
        get
        {
            return InitialPosition + m_dynamicTarget;
        }
    }

    protected Vector3 DynamicTargetLookPosition
    {
        get
        {
            return base.LookPosition;
        }
    }
      

    /// <summary>
    /// Hides the base LookPosition within this class, so the base value is reached only through
    /// DynamicTargetLookPosition.
    /// </summary>
    Vector3 LookPosition
    {
        get
        {
            Vector3 result = TargetLookPosition + targetOffset;

            RaycastHit hit;
            // If the way from TargetPosition to the wanted look point is blocked, the point is
            // pulled back to the hit distance minus the radius. A point 3 units away with a hit at
            // 2 and radius 0.25 ends 1.75 units out.
            if (Physics.SphereCast(TargetPosition, m_collisionRadius, result - TargetPosition,  out hit, (result - TargetPosition).magnitude, m_collisionMask, QueryTriggerInteraction.Ignore))
            {
                float hitDistance = Vector3.Distance(TargetPosition, hit.point);
                result = TargetPosition + (result - TargetPosition).normalized * Mathf.Max(0.0f, hitDistance - m_collisionRadius);
            }

            Debug.DrawRay(TargetPosition, result- TargetPosition, Color.red);
            return result;
        }
    }

    Vector3 LerpedLookPosition
    {
        get
        {
            // Each read advances m_currentLookPosition, so reading the property twice in one frame
            // moves it twice; UpdateChild reads it once.
            m_currentLookPosition = Vector3.Lerp(m_currentLookPosition, LookPosition, Time.deltaTime * m_lookPositionSpeed);

            return m_currentLookPosition;
        }
    }

    float m_targetDistance;
    /// <summary>
    /// With distance 5 and ApplyDistanceOffset(0.5), the factor eases from 1 toward 0.5 and this
    /// value approaches 2.5.
    /// </summary>
    float SourceDistance
    {
        get
        {
            return distance * m_distanceOffsetFactor;
        }
    }

    float m_distanceOffsetFactor;
    float m_distanceOffsetFactorTarget;

    bool m_mouseEnabled;

    protected override void Awake()
    {
        base.Awake();

        currentRotation.x = xRotationStart;
        currentRotation.y = yRotationStart;
        targetRotation = currentRotation;

        m_distanceOffsetFactor = 1.0f;
        m_distanceOffsetFactorTarget = 1.0f;

        m_targetDistance = SourceDistance;

        m_tiltShift = Camera.GetComponent<TiltShift>();
    }

    void Start()
    {
        // GameManager.Instance must exist by Start; the flag decides whether mouse movement can
        // orbit at all.
        m_mouseEnabled = GameManager.Instance.PlatformSettings.m_mouseEnabled;
    }

    protected override void UpdateChild()
    {
        m_distanceOffsetFactor = Mathf.Lerp(m_distanceOffsetFactor, m_distanceOffsetFactorTarget, Time.deltaTime * m_distanceOffsetSpeed);

        // Runs only when NormalOrbit has run since the last update; otherwise this method leaves
        // the camera untouched.
        if (m_haveInput)
        {
            ValidateTargetMover();

            targetRotation.x += (m_verticalInput * rotationSpeed) * Time.deltaTime;
            targetRotation.x = Mathf.Clamp(targetRotation.x, verticalClamp.x, verticalClamp.y);

            targetRotation.y += (m_horizontalInput * rotationSpeed) * Time.deltaTime;

            // fixing cameran sometimes dosent rotate when rotating more than 360 degrees. when going past 180 degrees start opperating in negative.
            if (targetRotation.y > 180)
            {
                // Shifting both angles by 360 keeps their difference, so the Lerp below carries on
                // the same way: a target of 181 and a current of 175 become -179 and -185.
                targetRotation.y -= 360;
                currentRotation.y -= 360;
            }
            else if (targetRotation.y < -180)
            {
                targetRotation.y += 360;
                currentRotation.y += 360;
            }

            currentRotation.y = Mathf.Lerp(currentRotation.y, targetRotation.y, Time.deltaTime * rotationSmooth);
            currentRotation.x = Mathf.Lerp(currentRotation.x, targetRotation.x, Time.deltaTime * rotationSmooth);

            Quaternion rotation = Quaternion.Euler(new Vector3(currentRotation.x, currentRotation.y, 0));

            cameraMover.rotation = rotation * Quaternion.Euler(angleOffset); 

            // The scale is 1 while the unobstructed position is found, and it is set to the
            // collision ratio before DynamicTargetLookPosition is read below.
            m_dynamicLookScale = 1.0f;
            Vector3 targetPosition = GetTargetPosition(rotation, SourceDistance, LerpedLookPosition);
            float adjustedDistance = GetAdjustedDistance(targetPosition);

            // Obstacles pull the camera in at once so it does not pass through them, while free
            // space lets it drift back out at m_collisionBackSpeed.
            if (adjustedDistance < m_targetDistance)
            {
                m_targetDistance = adjustedDistance;
            }
            else
            {
                m_targetDistance = Mathf.Lerp(m_targetDistance, adjustedDistance, Time.deltaTime * m_collisionBackSpeed);
            }

            // For example, a clear distance of 2.5 with SourceDistance 5 gives a scale of 0.5.
            m_dynamicLookScale = m_targetDistance / SourceDistance;

            if (m_tiltShift)
            {
                m_tiltShift.focalPoint = m_targetDistance; 
            }

            Vector3 currentPosition = GetTargetPosition(rotation, m_targetDistance, DynamicTargetLookPosition);
            cameraMover.position = currentPosition;

            m_haveInput = false;
        }
    }

    protected override bool ChildIsActive ()
    {
        return m_haveInput;
    }

    /// <summary>
    /// Adds to the look point an orbit offset, which is rotation applied to a backward vector times
    /// distance. It then adds positionOffset x and z along this object's forward and right,
    /// flattened onto the ground plane and not renormalised; positionOffset.y is unused. Pitch 30,
    /// yaw 0 and distance 5 give an orbit offset of about (0, 2.5, -4.33).
    /// </summary>
    Vector3 GetTargetPosition(Quaternion rotation, float distance, Vector3 lookPosition)
    {
        Vector3 forward = transform.forward;
        forward.y = 0;

        Vector3 right = transform.right;
        right.y = 0;

        Vector3 positionOffset =  forward * this.positionOffset.z + right * this.positionOffset.x;
        Vector3 orbitOffset = rotation* -Vector3.forward * distance;

        Vector3 newPosition = lookPosition + orbitOffset + positionOffset;

        return newPosition;
    }
    
    private void NormalOrbit()
    {
        // With the mouse as the last active controller, orbiting happens only while mouse orbit is
        // enabled and the button mapped to Left_Stick is held.
        if (GameManager.InputManager.LastActiveController() == ControllerType.Mouse)
        {
            if (m_mouseEnabled &&
                FoMInput.GetButton(InputManager.ButtonType.Left_Stick, InputManager.ButtonState.Stay))
            {
                m_horizontalInput = FoMInput.GetAxis(InputManager.AxisType.Right_Horizontal);
                m_verticalInput = FoMInput.GetAxis(InputManager.AxisType.Right_Vertical);
            }
            else
            {
                m_horizontalInput = 0.0f;
                m_verticalInput = 0.0f;
            }
        }
        else
        {
            m_horizontalInput = FoMInput.GetAxis(InputManager.AxisType.Right_Horizontal);
            m_verticalInput = FoMInput.GetAxis(InputManager.AxisType.Right_Vertical);
        }

        // Set even when mouse input was ignored, so the orbit still updates with zeroed axis
        // values.
        m_haveInput = true;
    }

    /// <summary>
    /// Sphere-casts from the collision-limited LookPosition toward the intended camera position.
    /// Returns the distance to the hit point, or SourceDistance when nothing is hit or no target is
    /// set.
    /// </summary>
    float GetAdjustedDistance(Vector3 cameraPosition)
    {
        if (target)
        {
            Vector3 position = LookPosition;
            Vector3 direction = cameraPosition - position;

            RaycastHit hit;
            if (Physics.SphereCast(position, m_collisionRadius, direction,  out hit, direction.magnitude, m_collisionMask, QueryTriggerInteraction.Ignore))
            {
                float hitDistance = Vector3.Distance(position, hit.point);
                Debug.DrawRay(position, hit.point - position, Color.blue);

                return hitDistance;
            }

            Debug.DrawRay(position, direction, Color.blue);

            return SourceDistance;
        }

        return SourceDistance;
    }

    /// <summary>
    /// Snaps to the start angles at SourceDistance, using the same flattened positionOffset as
    /// GetTargetPosition. Resets the lerped look point so it does not ease in from an old spot.
    /// currentRotation and targetRotation are left unchanged.
    /// </summary>
    public void TargetOn(Vector3 targetPosition)
    {
        m_currentLookPosition = targetPosition;

        ValidateTargetMover();
        Quaternion rotation = Quaternion.Euler(new Vector3(xRotationStart, yRotationStart, 0)); 

        Vector3 orbitOffset = rotation * -Vector3.forward * SourceDistance;

        Vector3 position = targetPosition + orbitOffset;


        cameraMover.rotation = Quaternion.Euler(xRotationStart, yRotationStart, 0) * Quaternion.Euler(angleOffset); 


        Vector3 forward = transform.forward;
        forward.y = 0;

        Vector3 right = transform.right;
        right.y = 0;

        Vector3 positionOffset =  forward * this.positionOffset.z + right * this.positionOffset.x;


        cameraMover.position = position + positionOffset;
    }

    protected override void ActivateChild()
    {
        base.ActivateChild();

        // Restores the full orbit distance on each activation, discarding any offset applied
        // before.
        m_distanceOffsetFactor = 1.0f;
        m_distanceOffsetFactorTarget = 1.0f; 

        TargetOn(LookPosition);
        GameManager.InputManager.PushInputHandler(NormalOrbit, 50);
    }

    protected override void DeactivateChild()
    {
        GameManager.InputManager.PopHandler(NormalOrbit);
    }

    public override bool UsesUtilityValue()
    {
        return true;
    }

    public override void SetUtilityValue(float value)
    {
        // Copies all of currentRotation into targetRotation, so any pitch still being eased toward
        // is dropped together with the yaw change.
        yRotationStart = value;
        currentRotation.y = yRotationStart;
        targetRotation    = currentRotation;
    }

    public void ApplyDistanceOffset(float distanceValue)
    {
        // The factor eases toward this multiplier in UpdateChild at m_distanceOffsetSpeed.
        m_distanceOffsetFactorTarget = distanceValue;
    }

    public void ResetDistanceOffset()
    {
        m_distanceOffsetFactorTarget = 1.0f;
    }

    [ContextMenu("Remove Component")]
    void Remove()
    {

    }

    [ContextMenu("Reset")]
    void Reset()
    {

    }
} 

/*
 * Orbits a camera around a point at a fixed distance, with pitch in x and yaw in y. Right-stick
 * input moves a target rotation each LateUpdate, the current rotation eases toward it, and
 * GetPosition turns that rotation into a pose written to the mover. Clicking the right stick
 * cycles through preset rotations. AnimationStarted freezes the orbit until BeginOrbitCamera
 * resumes it. The input handler is pushed on activation and popped on deactivation.
 */
using UnityEngine;
using Rewired;

public class BattleCamera : BaseCamera
{
    public float distance = 15f;

    /// <summary>
    /// While Animating, LateUpdate leaves the mover untouched.
    /// </summary>
    private State state = State.Normal;

    public Vector2[] defaultRotations = new Vector2[] { new Vector2(45f, 0f) };

    /// <summary>
    /// Index into defaultRotations. It is kept across activations, so the camera reopens on the
    /// last chosen preset.
    /// </summary>
    private int currentRotationIndex;

    public Vector2 rotationStart = new Vector2(45f, 0f);

    private Vector2 targetRotation;
    private Vector2 currentRotation;

    public float rotationSpeed = 45f;

    public float rotationSmooth = 4f;

    public Vector2 angleOffset = new Vector2(0f, -90f);

    public Vector3 positionOffset;

    public Vector3 targetOffset;

    public Vector2 verticalClamp = new Vector2(10f, 80f);

    public Vector2 horizontalClamp = new Vector2(-80f, 80f);

    private Vector2 currentInput = Vector3.zero;

    public void BeginOrbitCamera()
    {
        state = State.Normal;

        InitStartPosition();
    }

    public void AnimationStarted()
    {
        state = State.Animating;

        var mover = GetMover();

        mover.position = Vector3.zero;
        mover.rotation = Quaternion.identity;
    }

    public void InitStartPosition()
    {
        Vector2 defaultRot;

        if (defaultRotations.Length > 0)  
        {
            defaultRot = defaultRotations[currentRotationIndex];
        }
        else
        {
            defaultRot = rotationStart;
        }

        InitStartPosition(defaultRot);
    }

    public void InitStartPosition(Vector2 defaultRot)
    {
        targetRotation = ClampRotation(defaultRot);

        // Copying the target makes UpdatePosition's lerp a no-op, so the camera snaps to the
        // preset instead of easing in.
        currentRotation = targetRotation;

        UpdatePosition();
    }

    private Vector2 ClampRotation(Vector2 rotation)
    {
        // A zero clamp vector turns clamping off on that axis.
        if (verticalClamp != Vector2.zero)
        {
            rotation.x = Mathf.Clamp(rotation.x, verticalClamp.x, verticalClamp.y);
        }

        if(horizontalClamp != Vector2.zero)
        {
            // The yaw limits are negated and swapped: horizontalClamp (-30, 60) allows yaw from
            // -60 to 30, so a yaw of 50 becomes 30.
            rotation.y = Mathf.Clamp(rotation.y, -horizontalClamp.y, -horizontalClamp.x);
        }

        return rotation;
    }

    protected override void ActivateChild()
    {
        base.ActivateChild();

        InitStartPosition();

        GameManager.InputManager.PushInputHandler(Input, InputManager.Mode.Battle);
    }

    protected override void DeactivateChild()
    {
        GameManager.InputManager.PopHandler(Input);
    }

    private void Input()
    {
        // With a mouse, look input only updates while the Left_Stick button is held; otherwise the
        // input is reset to zero.
        if (GameManager.InputManager.LastActiveController() == ControllerType.Mouse)
        {
            if (FoMInput.GetButton(InputManager.ButtonType.Left_Stick, InputManager.ButtonState.Stay))
            {
                // Vertical stick movement drives pitch (x), and horizontal movement drives yaw
                // (y).
                currentInput.y = FoMInput.GetAxis(InputManager.AxisType.Right_Horizontal);
                currentInput.x = FoMInput.GetAxis(InputManager.AxisType.Right_Vertical);
            }
            else
            {
                currentInput = Vector2.zero;
            }
        }
        else
        {
            currentInput.y = FoMInput.GetAxis(InputManager.AxisType.Right_Horizontal);
            currentInput.x = FoMInput.GetAxis(InputManager.AxisType.Right_Vertical);
        }

        if(FoMInput.GetButton(InputManager.ButtonType.Right_Stick, InputManager.ButtonState.Down))
        {
            NextDefaultRotation();
        }
    }

    private void NextDefaultRotation()
    {
        Vector2 defaultRot;

        if(defaultRotations.Length > 0)
        {
            currentRotationIndex++;

            if(currentRotationIndex == defaultRotations.Length)
            {
                currentRotationIndex = 0;
            }

            defaultRot = defaultRotations[currentRotationIndex];
        }
        else
        {
            defaultRot = rotationStart;
        }

        // Only the target changes, so the camera eases to the new preset over later frames.
        targetRotation = ClampRotation(defaultRot);
    }

    void LateUpdate()
    {
        if(state == State.Normal)
        {
            // At full deflection, with rotationSpeed 45 and a 0.02 s frame, the target moves 0.9
            // degrees.
            targetRotation.x += currentInput.x * rotationSpeed * Time.deltaTime;
            targetRotation.y += currentInput.y * rotationSpeed * Time.deltaTime;
            targetRotation = ClampRotation(targetRotation);
            UpdatePosition();
        }
    }

    private void UpdatePosition()
    {
        // Exponential easing: with rotationSmooth 4 and a 0.02 s frame, the rotation closes 8% of
        // the remaining gap each frame.
        currentRotation.y = Mathf.Lerp(currentRotation.y, targetRotation.y, Time.deltaTime * rotationSmooth);
        currentRotation.x = Mathf.Lerp(currentRotation.x, targetRotation.x, Time.deltaTime * rotationSmooth);

        PosRot posRot = GetPosition(currentRotation);

        var mover = GetMover();

        // Position is set in the mover's parent space, but rotation is set in world space.
        mover.localPosition = posRot.position;
        mover.rotation = posRot.rotation;
    }

    private PosRot GetPosition(Vector3 currentRotation)
    {
        currentRotation = ClampRotation(currentRotation); //Clamping this twice actually fix the problem with the clamp.

        // With the defaults, rotation (45, 0) plus angleOffset (0, -90) gives Euler (45, -90, 0).
        // Stepping 15 units back along it puts the camera about 10.6 units above targetOffset.
        Quaternion rot = Quaternion.Euler(new Vector3(currentRotation.x + angleOffset.x, currentRotation.y + angleOffset.y, 0f));

        Vector3 forwardOffset = rot * -Vector3.forward * distance;

        Vector3 position = targetOffset + forwardOffset;

        Vector3 forw = rot * Vector3.forward;
        Vector3 right = rot * Vector3.right;

        // The vectors are flattened but not renormalized, so the forward part of positionOffset
        // shrinks by the cosine of the pitch (about 0.71 at 45 degrees). The y part is then added
        // as plain height.
        forw.y = 0f;
        right.y = 0f;

        Vector3 posOffset = (forw * positionOffset.z) + (right * positionOffset.x);

        posOffset.y = positionOffset.y;

        PosRot posRot = new PosRot();
        posRot.position = position + posOffset;
        posRot.rotation = rot;

        return posRot;
    }

    public Vector3 GetActualPosition(Vector3 currentRotation)
    {
        return GetPosition(currentRotation).position;
    }

    private struct PosRot
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    private enum State
    {
        Normal,
        Animating
    }

    public Transform GetMover()
    {
        return cameraMover != null ? cameraMover : transform;
    }

    public Vector3 GetOrigo()
    {
        Transform mover = GetMover();
        // Needs the mover to have a parent; the orbit centre is that parent's position plus
        // targetOffset.
        return mover.parent.position + targetOffset;
    }

    private void OnDrawGizmos()
    {
        var mover = GetMover();

        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(mover.parent.position + targetOffset, 0.5f);

        Gizmos.color = Color.yellow;

        // Draws each preset pose, relative to the mover's parent, as a yellow cube with a short
        // forward line.
        for (int i = 0; i < defaultRotations.Length; i++)
        {
            PosRot posRot = GetPosition(defaultRotations[i]);

            Gizmos.matrix = Matrix4x4.TRS(mover.parent.position + posRot.position, posRot.rotation, Vector3.one);

            Gizmos.DrawCube(Vector3.zero, Vector3.one * 0.5f);

            Gizmos.DrawLine(Vector3.zero, Vector3.forward * 2f);
        }
    }

}

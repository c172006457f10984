/*
 * Drives a free-flying debug camera. Toggle switches between two states. Activation pushes a
 * debug-priority input handler, disables the game's current camera and flips the debug camera
 * mode; deactivation undoes each of these and reactivates the game camera. While flying mode is
 * on, HandleInput copies stick, bumper and trigger input into fields, and LateUpdate applies them
 * once per frame of captured input using unscaled time. The last pose is saved so that
 * CameraActivated can restore it when a camera is reactivated.
 */
using UnityEngine;

public class DebugCameraManager : MonoBehaviour
{
  /// <summary>
  /// Transform moved by DoMovement; it must be assigned in the inspector.
  /// </summary>
  [SerializeField]
  private Transform m_flyCamera;

  [SerializeField]
  private float m_horizontalMovementSpeed = 5.0f;

  [SerializeField]
  private float m_forwardMovementSpeed = 5.0f;

  [SerializeField]
  private float m_horizontalRotationSpeed = 25.0f;

  [SerializeField]
  private float m_verticalRotationSpeed = 25.0f;

  [SerializeField]
  private float m_heightSpeed = 5.0f;

  /// <summary>
  /// Chosen from the bumpers on each frame of input: 0.5 with the left held, 4 with the right,
  /// otherwise 1.
  /// </summary>
  private float m_speedScale = 1;

  private State m_state;

  /// <summary>
  /// While true, CameraActivated restores the saved pose; ResetCameraPosition clears it for one
  /// activation.
  /// </summary>
  private bool m_keepPosition = true;

  /// <summary>
  /// Set by HandleInput in flying mode and cleared by DoMovement, so movement happens only on
  /// frames where input was read.
  /// </summary>
  private bool m_haveInput = false;

  private enum State
  {
    Deactive,
    Active,
  }

  private float m_leftX, m_leftY, m_rightX, m_rightY, m_height, m_globalHeight;
  private Vector3 m_prevPosition;
  private Quaternion m_prevRotation;

  void Awake()
  {
    // Starts disabled, so LateUpdate does not run until Activate.
    enabled = false;
  }

  void Activate()
  {
    enabled = true;

    m_state = State.Active;

    GameManager.InputManager.PushInputHandler(HandleInput, (int) InputManager.InputPriority.Debug);

    GameManager.CameraManager.CurrentCamera.enabled = false;

    // ToggleCameraMode flips the mode, so activation relies on the debug camera mode being off at
    // this point; Deactivate flips it back.
    GameManager.DebugManager.ToggleCameraMode(DebugManager.CameraModes.DebugCamera);
  }

  void Deactivate()
  {
    enabled = false;

    m_state = State.Deactive;

    GameManager.InputManager.PopHandler(HandleInput);

    GameManager.DebugManager.ToggleCameraMode(DebugManager.CameraModes.DebugCamera);

    // Flying is switched off only when it is on, because a toggle alone would turn it on.
    if(GameManager.DebugManager.IsCameraModeOn(DebugManager.CameraModes.Flying))
      GameManager.DebugManager.ToggleCameraMode(DebugManager.CameraModes.Flying);

    GameManager.CameraManager.ActivateCamera(GameManager.CameraManager.CurrentCamera);
  }

  public void Toggle()
  {
    switch (m_state)
    {
      case State.Deactive:
        Activate();
        break;
      case State.Active:
        Deactivate();
        break;
    }
  }

  void HandleInput()
  {
    // A press of Select toggles flying; the remaining inputs are read only while flying is on.
    if (FoMInput.GetButton(InputManager.ButtonType.Select, InputManager.ButtonState.Down, true))
    {
      GameManager.DebugManager.ToggleCameraMode(DebugManager.CameraModes.Flying);
    }

    if (GameManager.DebugManager.IsCameraModeOn(DebugManager.CameraModes.Flying))
    {
      if(FoMInput.GetButton(InputManager.ButtonType.Start, InputManager.ButtonState.Down, true))
      {
        ResetCameraPosition();
      }

      m_haveInput = true;
      m_leftX = FoMInput.GetAxis(InputManager.AxisType.Horizontal);
      m_leftY = FoMInput.GetAxis(InputManager.AxisType.Vertical);
      m_rightX = FoMInput.GetAxis(InputManager.AxisType.Right_Horizontal);
      m_rightY = FoMInput.GetAxis(InputManager.AxisType.Right_Vertical);

      // If both bumpers are held, the left one wins; triggers below follow the same rule.
      if (FoMInput.GetButton(InputManager.ButtonType.Bumper_Left, InputManager.ButtonState.Stay, true))
      {
        m_speedScale = 0.5f;
      }
      else if (FoMInput.GetButton(InputManager.ButtonType.Bumper_Right, InputManager.ButtonState.Stay, true))
      {
        m_speedScale = 4f;
      }
      else
      {
        m_speedScale = 1f;
      }

      // Height is along the camera's local up axis: -1 for the left trigger, +1 for the right.
      if (FoMInput.GetButton(InputManager.ButtonType.Trigger_Left, InputManager.ButtonState.Stay, true))
      {
        m_height = -1;
      }
      else if (FoMInput.GetButton(InputManager.ButtonType.Trigger_Right, InputManager.ButtonState.Stay, true))
      {
        m_height = 1;
      }
      else
        m_height = 0f;

      if (FoMInput.GetButton(InputManager.ButtonType.Up, InputManager.ButtonState.Stay, true))
      {
          m_globalHeight = 1;
      }
      else if(FoMInput.GetButton(InputManager.ButtonType.Down, InputManager.ButtonState.Stay, true))
      {
        m_globalHeight = -1;
      }
      else
        m_globalHeight = 0f;

      FoMInput.ConsumeAll();
    }
  }

  /// <summary>
  /// Does nothing unless HandleInput captured input since the last move.
  /// </summary>
  void LateUpdate()
  {
    if (m_haveInput)
      DoMovement();

  }

  void DoMovement()
  {
    // Yaw turns around the world up axis and pitch around the camera's own right axis, scaled by
    // unscaled delta time so the camera still moves when time scale is zero. Example: right stick
    // X of 1, speed 25, right bumper held (scale 4) and a delta of 0.02 s give 25 × 4 × 0.02 = 2
    // degrees.
    m_flyCamera.Rotate(Vector3.up, m_rightX * m_horizontalRotationSpeed * m_speedScale * Time.unscaledDeltaTime, Space.World);
    m_flyCamera.Rotate(m_flyCamera.right, m_rightY * m_verticalRotationSpeed * m_speedScale * Time.unscaledDeltaTime, Space.World);

    Vector3 horizontialMovement = m_leftX * Vector3.right * Time.unscaledDeltaTime * m_horizontalMovementSpeed * m_speedScale;
    Vector3 forwardMovement = m_leftY * Vector3.forward * Time.unscaledDeltaTime * m_forwardMovementSpeed * m_speedScale;
    Vector3 heightMovement = Vector3.up * m_height * m_heightSpeed * m_speedScale * Time.unscaledDeltaTime;

    // Translate defaults to local space, so forward follows the view direction and sideways
    // follows the camera's right axis.
    m_flyCamera.Translate(horizontialMovement + forwardMovement + heightMovement);

    m_haveInput = false;
    // Saved pose for CameraActivated; only this method sets it, so before the first move it holds
    // default values.
    m_prevPosition = m_flyCamera.position;
    m_prevRotation = m_flyCamera.rotation;
  }

  /// <summary>
  /// m_keepPosition is false only during the ActivateCamera call, so a CameraActivated call made
  /// within it skips restoring the saved pose; the game camera is then disabled again.
  /// </summary>
  void ResetCameraPosition()
  {
    m_keepPosition = false;
    GameManager.CameraManager.ActivateCamera(GameManager.CameraManager.CurrentCamera);
    GameManager.CameraManager.CurrentCamera.enabled = false;

    m_keepPosition = true;
  }

  /// <summary>
  /// Puts the fly camera back to the pose saved by the last DoMovement, unless a reset is in
  /// progress.
  /// </summary>
  public void CameraActivated()
  {
    if (m_keepPosition)
    {
      m_flyCamera.position = m_prevPosition;
      m_flyCamera.rotation = m_prevRotation;
    }
  }
}

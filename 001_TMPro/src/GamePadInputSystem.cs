using System;

public abstract class GamePadInputSystem : BaseInputSystem
{
  /// <summary>
  /// The delegate type to be used when the controller is connected
  /// </summary>
  /// <param name="controllerIndex">The index of the controller</param>
  public delegate void ControllerConnectedEvent(int controllerIndex);

  /// <summary>
  /// The delegate type to be used when the controller is disconnected
  /// </summary>
  /// <param name="controllerIndex">The index of the controller</param>
  public delegate void ControllerDisconnectedEvent(int controllerIndex);

  /// <summary>
  /// The delegate type to be used when the controller is established
  /// </summary>
  public delegate void ControllerEstablishedEvent();

  /// <summary>
  /// The different platforms we support
  /// </summary>
  public enum GamePadInputPlatform
  {
    XBO = 0,
    PS4 = 1,
    WiiU = 2,
    PC = 3,
    SWITCH = 4
  }

  /// <summary>
  /// Serves as our game pad settings
  /// </summary>
  public struct GamePadSettings
  {
    private int m_index;
    private uint m_uIndex;

    /// <summary>
    /// TRUE if the controller is connected
    /// </summary>
    public bool m_isConnected;

    /// <summary>
    /// Gamepad index
    /// </summary>
    public int Index
    {
      get
      {
        return m_index;
      }
      set
      {
        m_index = value;
        // Keeps the unsigned copy in step with Index; a negative index such as -1 wraps to
        // 4294967295 unless the code is compiled checked.
        m_uIndex = (uint)value;
      }
    }

    /// <summary>
    /// Gamepad index unsigned. This is just a casted version of <see cref="Index"/>
    /// </summary>
    public uint UIndex
    {
      get
      {
        return m_uIndex;
      }
      set
      {
        // Values above int.MaxValue wrap to negative numbers in Index, so both views always hold
        // the same bits.
        m_index = (int)value;
        m_uIndex = value;
      }
    }
  }

  private event ControllerEstablishedEvent m_onControllerEstablishedEvent;
  /// <summary>
  /// Event when a new controller connects
  /// </summary>
  public event ControllerConnectedEvent m_onControllerConnected;
  /// <summary>
  /// Event when a controller disconnects
  /// </summary>
  public event ControllerDisconnectedEvent m_onControllerDisconnected;

  /// <summary>
  /// This is a mutable struct held in a field, so the setters below change it in place; copying it
  /// into a local would change only the copy.
  /// </summary>
  private GamePadSettings m_currentGamepad = new GamePadSettings();

  /// <summary>
  /// Returns the index of the currently connected gamepad
  /// </summary>
  public int CurrentGamePadIndex { get { return m_currentGamepad.Index; } }

  /// <summary>
  /// Returns the unsigned index of the currently connected gamepad
  /// </summary>
  public uint CurrentGamePadUIndex { get { return m_currentGamepad.UIndex; } }

  /// <summary>
  /// Returns the UID of the currently connected gamepad
  /// </summary>
  public ulong CurrentGamePadUID { get { return GetControllerUID(); } }

  /// <summary>
  /// Returns the ID of the currently connected gamepad
  /// </summary>
  public int CurrentGamePadID { get { return GetControllerID(); } }

  /// <summary>
  /// Returns the user ID associated with the currently connected gamepad
  /// </summary>
  public int CurrentGamePadUserIndex { get { return GetControllerUserID(); } }

  /// <summary>
  /// TRUE if the currently active controller is connected
  /// </summary>
  public bool IsActiveControllerConnected { get { return m_currentGamepad.m_isConnected; } }

  /// <summary>
  /// Returns the input platform this system is managing
  /// </summary>
  /// <returns><see cref="GamePadInputPlatform"/></returns>
  public abstract GamePadInputPlatform GetInputPlatform();

  /// <summary>
  /// Default constructor. Inits the game pad system
  /// </summary>
  protected GamePadInputSystem()
  {
    // Makes controller 0 active and connected until a controller is established or set.
    // InitController is private and not virtual, so no derived override runs before the derived
    // constructor.
    InitController(0);
  }

  /// <summary>
  /// Starts listening for a controller in menu mode
  /// </summary>
  /// <param name="controllerEstablishedHandler">The method to call when we have established a controller</param>
  public void EstablishController(ControllerEstablishedEvent controllerEstablishedHandler)
  {
    // Assignment replaces any earlier handler, so only the most recent caller is notified.
    m_onControllerEstablishedEvent = controllerEstablishedHandler;
    GameManager.InputManager.PushInputHandler(EstablishingController, InputManager.Mode.Menu);
  }

  /// <summary>
  /// Delegate used when establishing the controller
  /// </summary>
  protected virtual void EstablishingController() { }

  /// <summary>
  /// Issue in derived classes when we have established our controller
  /// </summary>
  /// <param name="index">The controller index</param>
  protected void ControllerEstablished(int index)
  {
    // Listening is popped before the index changes and listeners run, so EstablishingController is
    // not called again for an already chosen controller.
    StopEstablishingController();
    InitController(index);
    // Called after InitController, so the handler already sees the new CurrentGamePadIndex and a
    // connected state.
    m_onControllerEstablishedEvent();
  }

  /// <summary>
  /// Call this when we are no longer looking for a controller
  /// Stops "listening" only
  /// </summary>
  public void StopEstablishingController()
  {
    GameManager.InputManager.PopHandler(EstablishingController);
  }

  /// <summary>
  /// Always marks the controller connected, even if that index was last reported as disconnected.
  /// </summary>
  private void InitController(int index)
  {
    m_currentGamepad.Index = index;

    // We can assume there is a gamepad (keyboard and mouse only allowed for some titles)
    m_currentGamepad.m_isConnected = true;
  }

  /// <summary>
  /// Inits a specific system controller. Derived classes implement this to init their system
  /// </summary>
  /// <param name="index">The index of the desired controller to init</param>
  protected virtual void InitSystemController(int index) { }

  /// <summary>
  /// Returns the user ID associated with the specified connected gamepad
  /// </summary>
  /// <param name="controllerIndex">The index of the gamepad to check</param>
  /// <returns></returns>
  public virtual int GetControllerUserID(int controllerIndex) { return 0; }

  /// <summary>
  /// Returns true if the active controller is paired to the active user
  /// </summary>
  public virtual bool IsPairedToActiveUser() { return true; }

  /// <summary>
  /// Returns the active controller user ID
  /// </summary>
  protected virtual int GetControllerUserID() { return 0; }

  /// <summary>
  /// Retrns the active controller ID
  /// </summary>
  protected virtual int GetControllerID() { return 0; }

  /// <summary>
  /// Returns the active controller UID
  /// </summary>
  protected virtual ulong GetControllerUID() { return 0; }

  /// <summary>
  /// Issued when a controller is connected
  /// </summary>
  /// <param name="controllerIndex">The index of the connected controller</param>
  protected virtual void ControllerConnected(int controllerIndex)
  {
    // A reconnect never sets the connected flag back; only InitController, through SetController
    // or ControllerEstablished, restores it.
    if(m_onControllerConnected != null)
    {
      m_onControllerConnected(controllerIndex);
    }
  }

  /// <summary>
  /// Issued when a controller is disconnected
  /// </summary>
  /// <param name="controllerIndex">The index of the disconnected controller</param>
  protected virtual void ControllerDisconnected(int controllerIndex)
  {
    // Only a disconnect of the active controller clears the connected flag; other controllers just
    // notify listeners.
    if (IsActiveController(controllerIndex))
    {
      m_currentGamepad.m_isConnected = false;
    }

    if (m_onControllerDisconnected != null)
    {
      m_onControllerDisconnected(controllerIndex);
    }
  }

  /// <summary>
  /// Returns true if the specified controller index is the active controller
  /// </summary>
  /// <param name="controllerIndex">The index to check</param>
  /// <returns></returns>
  public virtual bool IsActiveController(int controllerIndex)
  {
    return CurrentGamePadIndex == controllerIndex;
  }

  /// <summary>
  /// Sets the active controller
  /// </summary>
  /// <param name="controllerIndex">The controller index</param>
  public virtual void SetController(int controllerIndex)
  {
    InitController(controllerIndex);
  }
}

/*
 * Holds one button binding for saving: the game button plus the joystick button, keyboard key, or
 * joystick axis with a direction and an inversion flag that can trigger it. Nothing in this class
 * assigns the fields, so their values come only from deserialization and are exposed read-only.
 */
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[System.Serializable]
[RuntimeSerializable]
public class ButtonMapSave : BaseSaveObject
{
    #region Fields

    [SerializeField]
    [RuntimeSerializeField]
    private InputManager.ButtonType m_button;

    [SerializeField]
    [RuntimeSerializeField]
    private InputManager.JoystickButton m_joystickButton;

    [SerializeField]
    [RuntimeSerializeField]
    private KeyCode m_keyboardButton;

    [SerializeField]
    [RuntimeSerializeField]
    private InputManager.JoystickAxis m_joystickAxis;

    [SerializeField]
    [RuntimeSerializeField]
    private InputManager.ButtonInput.Direction m_direction;

    [SerializeField]
    [RuntimeSerializeField]
    private bool m_inverted;

    #endregion

    #region Constructors

    /// <summary>
    /// This is the only constructor. It leaves every field, including the inherited HasContent, at
    /// its default until serialized data is read in.
    /// </summary>
    public ButtonMapSave()
    {
    }

    #endregion

    #region Properties

    public InputManager.ButtonType Button
    {
        get { return m_button; }
    }

    public InputManager.JoystickButton JoystickButton
    {
        get { return m_joystickButton; }
    }

    public KeyCode KeyboardButton
    {
        get { return m_keyboardButton; }
    }

    public InputManager.JoystickAxis JoystickAxis
    {
        get { return m_joystickAxis; }
    }

    public InputManager.ButtonInput.Direction Direction
    {
        get { return m_direction; }
    }

    public bool Inverted
    {
        get { return m_inverted; }
    }

    #endregion
}

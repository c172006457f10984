/*
 * Holds one axis binding for saving: which game axis it is, the joystick axis, the mouse axis and
 * the positive and negative keys that drive it, plus an inversion flag and a dead zone. No code
 * here assigns the fields. Their values arrive only through the Unity and runtime serializers that
 * the attributes mark them for, and the read-only properties hand them back.
 */
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[System.Serializable]
[RuntimeSerializable]
public class AxisMapSave : BaseSaveObject
{
    #region Fields

    [SerializeField]
    [RuntimeSerializeField]
    private InputManager.AxisType m_axis;
    [SerializeField]
    [RuntimeSerializeField]
    private InputManager.JoystickAxis m_joystickAxis;
    [SerializeField]
    [RuntimeSerializeField]
    private bool m_inverted;
    [SerializeField]
    [RuntimeSerializeField]
    private float m_deadZone;

    [SerializeField]
    [RuntimeSerializeField]
    private InputManager.MouseAxis m_mouseAxis;

    [SerializeField]
    [RuntimeSerializeField]
    private KeyCode m_positiveKey;
    [SerializeField]
    [RuntimeSerializeField]
    private KeyCode m_negativeKey;

    #endregion

    #region Constructors

    /// <summary>
    /// Gives the serializers an instance to fill. It leaves every field, including the inherited
    /// HasContent, at its default.
    /// </summary>
    public AxisMapSave()
    {
    }

    #endregion

    #region Properties

    public InputManager.AxisType Axis
    {
        get { return m_axis; }
    }

    public InputManager.JoystickAxis JoystickAxis
    {
        get { return m_joystickAxis; }
    }

    public bool Inverted
    {
        get { return m_inverted; }
    }

    public float DeadZone
    {
        get { return m_deadZone; }
    }

    public InputManager.MouseAxis MouseAxis
    {
        get { return m_mouseAxis; }
    }

    public KeyCode PositiveKey
    {
        get { return m_positiveKey; }
    }

    public KeyCode NegativeKey
    {
        get { return m_negativeKey; }
    }

    #endregion
}

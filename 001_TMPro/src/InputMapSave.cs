/*
 * Groups the saved button and axis bindings with an IsCustomized flag. No constructor fills the
 * fields, so all three come from deserialization.
 */
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[System.Serializable]
[RuntimeSerializable]
public class InputMapSave : BaseSaveObject
{
    #region Fields

    [UnityEngine.SerializeField]
    [RuntimeSerializeField]
    private ButtonMapSave[] m_buttonMapSaves;

    [UnityEngine.SerializeField]
    [RuntimeSerializeField]
    private AxisMapSave[] m_axisMapSaves;

    [UnityEngine.SerializeField]
    [RuntimeSerializeField]
    private bool m_isCustomized;

    #endregion

    #region Constructors

    public InputMapSave()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Returns the stored array itself, so callers work on the same instance. It is null until
    /// deserialized.
    /// </summary>
    public ButtonMapSave[] ButtonMapSaves
    {
        get { return m_buttonMapSaves; }
    }

    public AxisMapSave[] AxisMapSaves
    {
        get { return m_axisMapSaves; }
    }

    public bool IsCustomized
    {
        get { return m_isCustomized; }
    }

    #endregion
}

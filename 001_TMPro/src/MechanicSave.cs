/*
 * Saves one active mechanic as its ID and state, copied from a MechanicInfo when built with one.
 */
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

using MechanicInfo = ActiveMechanic.MechanicInfo;

[System.Serializable]
[RuntimeSerializable]
public class MechanicSave : BaseSaveObject
{
    #region Fields

    [SerializeField]
    [RuntimeSerializeField]
    private int m_id;
    [SerializeField]
    private int m_state;

    #endregion

    #region Constructors

    public MechanicSave()
    {
    }

    /// <summary>
    /// Passes true to the base, so HasContent separates a filled save from one made by the
    /// parameterless constructor.
    /// </summary>
    public MechanicSave(MechanicInfo mechanicInfo)
        : base(true)
    {
        m_id = mechanicInfo.id;
        m_state = mechanicInfo.state;
    }

    public int ID 
    { 
        get { return m_id; } 
    }

    public int State 
    { 
        get { return m_state; } 
    }

    #endregion
}

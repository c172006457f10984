/*
 * Wraps an array of mechanic saves so they serialize as one object.
 */
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[System.Serializable]
[RuntimeSerializable]
public class MechanicsSave : BaseSaveObject
{
    #region Fields

    [UnityEngine.SerializeField]
    [RuntimeSerializeField]
    private MechanicSave[] m_mechanicSaves;

    #endregion

    #region Constructors

    public MechanicsSave()
    {
    }

    public MechanicsSave(MechanicSave[] mechanicSaves)
        : base(true)
    {
        // Keeps the caller's array reference rather than a copy, so later changes to that array
        // appear in this save.
        m_mechanicSaves = mechanicSaves;
    }

    #endregion

    #region Properties

    public MechanicSave[] MechanicSaves 
    { 
        get { return m_mechanicSaves; } 
    }

    #endregion

}

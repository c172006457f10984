/*
 * Wraps an array of object state saves so they serialize as one object, and marks the wrapper as
 * having content.
 */
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[System.Serializable]
[RuntimeSerializable]
public class ObjectStatesSave : BaseSaveObject
{
    #region Fields

    [UnityEngine.SerializeField]
    [RuntimeSerializeField]
    private ObjectStateSave[] m_objectStateSaves;

    #endregion

    #region Constructors

    public ObjectStatesSave() 
    {
    }

    public ObjectStatesSave(ObjectStateSave[] objectStateSaves)
        : base(true)
    {
        m_objectStateSaves = objectStateSaves;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Returns the stored array. It is null when built with the parameterless constructor and not
    /// yet deserialized.
    /// </summary>
    public ObjectStateSave[] ObjectStateSaves 
    { 
        get { return m_objectStateSaves; } 
    }

    #endregion

}

/*
 * Pairs a saved level with a port number to record a location.
 */
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[System.Serializable]
[RuntimeSerializable]
public class LocationSave : BaseSaveObject
{
    #region Fields

    [SerializeField]
    [RuntimeSerializeField]
    private LevelSave m_levelSave;
    /// <summary>
    /// Starts at -1 rather than 0, so an instance from the parameterless constructor reports port
    /// -1 until deserialization or the other constructor sets it.
    /// </summary>
    [SerializeField]
    [RuntimeSerializeField]
    private int m_port = -1;

    #endregion


    #region Constructors

    public LocationSave() { }

    public LocationSave(LevelSave levelSave, int port)
        : base(true)
    {
        m_levelSave = levelSave;
        m_port = port;
    }

    #endregion


    #region Accessors

    public LevelSave LevelSave
    {
        get { return m_levelSave; }
    }

    public int Port
    {
        get { return m_port; }
    }

    #endregion
}

/*
 * Saves a level by its number alone.
 */
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[System.Serializable]
[RuntimeSerializable]
public class LevelSave : BaseSaveObject
{
    #region Fields

    [SerializeField]
    [RuntimeSerializeField]
    private int m_level;

    #endregion


    #region Constructors

    public LevelSave() { }

    public LevelSave(BaseLevel.LevelID levelInfo)
        : base(true)
    {
        m_level = levelInfo.level;
    }

    #endregion


    #region Accessors

    /// <summary>
    /// Rebuilds a LevelID on each read and always uses LevelType.Level, because the type of the
    /// LevelID passed to the constructor is not stored.
    /// </summary>
    public BaseLevel.LevelID LevelInfo
    {
        get { return new BaseLevel.LevelID(BaseLevel.LevelID.LevelType.Level, m_level); }
    }

    public int Level
    {
        get { return m_level; }
    }

    #endregion
}

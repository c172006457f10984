using UnityEngine;

/// <summary>
/// Map points to travel to / travel from
/// </summary>
public class DatabaseMapPoint : BaseIconAsset
{
    #region VARIABLES

    /// <summary>
    /// The position of this MapPoint in it's world (0 to 1)
    /// </summary>
    public Vector2 m_position;

    /// <summary>
    /// The world which spawns this MapPoint
    /// </summary>
    [DatabaseList("Scenes/Worlds/", false, true)]
    public int m_worldID;

    /// <summary>
    /// Whether to include in event treasure collection
    /// </summary>
    [SerializeField]
    bool m_isTreasure;
    #endregion

    #region GETTERS

    /// <summary>
    /// DatabaseWorld to be spawned in to
    /// </summary>
    public DatabaseWorld World { get { return DatabaseLoader.Worlds.GetAsset(m_worldID); } }

    /// <summary>
    /// Whether or not this MapPoint is counted in the treasure count
    /// </summary>
    public bool IsTreasure { get { return m_isTreasure; } }

    #endregion
}

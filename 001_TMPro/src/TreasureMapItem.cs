using UnityEngine;

/// <summary>
/// Treasure maps, reveal a location
/// </summary>
public class TreasureMapItem : QuestItem
{
    #region VARIABLES

    /// <summary>
    /// Which map point is the treasure within?
    /// </summary>
    [SerializeField, DatabaseList("Scenes/MapPoints/", false, false)]
    private int m_mapPointID;

    #endregion VARIABLES

    #region GETTERS

    /// <summary>
    /// Read-only, so the map point can be set only through serialized data.
    /// </summary>
    public int MapPointID { get { return m_mapPointID; } }

    #endregion GETTERS
}

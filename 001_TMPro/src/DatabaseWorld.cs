using UnityEngine;

/// <summary>
/// Contains array of MapPoints as IDs
/// </summary>
public class DatabaseWorld : BaseAsset
{
    #region VARIABLES

    /// <summary>
    /// Asset of a world map
    /// </summary>
    public Sprite m_worldMapSprite;

    /// <summary>
    /// Visible sort order
    /// </summary>
    public int m_sortIndex;

    #endregion VARIABLES
}

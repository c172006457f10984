using UnityEngine;

/// <summary>
/// Base for scene assets (levels, arenas) stored in the database
/// </summary>
[System.Serializable]
public abstract class DatabaseLevel : BaseAsset
{
    #region VARIABLES

    public bool m_testScene;

    /// <summary>
    /// New levels are included in the build unless this is cleared.
    /// </summary>
    public bool includeInBuild = true;

    #endregion

    #region GETTERS

    public abstract string GetPath();

    #endregion
}

using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Class which acts as a container for arena data, stored as a database level asset.
/// </summary>
[System.Serializable]
public class ArenaInfo : DatabaseLevel
{
    #region CONSTRUCTORS
    public ArenaInfo()
    { }

    #endregion

    #region FUNCTIONS

    /// <summary>
    /// -1 for arenas left out of the build, so callers should not index with it directly.
    /// </summary>
    public int GetArenaIndex()
    {
        if (includeInBuild)
            return DatabaseLoader.GlobalSettings.LevelSettings.GetArenaIndex(ID);

        return -1;
    }

    #endregion

    #region GETTERS
    public bool IsInBuild { get { return DatabaseLoader.GlobalSettings.LevelSettings.ArenaExists(this.ID); } }

    public override string GetPath()
    {
        // Arena scenes are looked up by file name under a fixed folder.
        return "Assets/Scenes/Arenas/" + this.FileName + ".unity";
    }
    #endregion


}

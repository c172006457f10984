using UnityEngine;

/// <summary>
/// Holds the arena of the zone the player last entered and falls back to level or global defaults.
/// </summary>
public class ArenaManager : BaseGameManager
{
    private ArenaConnection areaArena;

    /// <summary>
    /// Returns the arena linked to the level
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public ArenaConnection GetArenaConnection(BaseLevel.LevelID info)
    {
        // Order is the level's own arena, then the global default arena, then null if neither is
        // valid.
        ArenaConnection arena = info.DatabaseLevel.arena;

        // does the arena exist?
        if (ValidateArena(arena))
            return arena;

        // arena didn't exist, try to get defaults
        if (DatabaseLoader.GlobalSettings.defaultArena.ValidConnection())
            return DatabaseLoader.GlobalSettings.defaultArena;

        // no arena exists/ there is no arena for this level, and no defaults are set
        return null;
    }

    /// <summary>
    /// Gets the arena for the current level
    /// </summary>
    /// <returns></returns>
    public ArenaConnection GetArenaConnection()
    {
        // An arena zone the player stands in takes priority over the current level's arena.
        if (ValidateArena(areaArena))
            return areaArena;

        return GetArenaConnection(GameManager.LevelManager.GetCurrentLevel().info);
    }

    private bool ValidateArena(ArenaConnection arena)
    {
        // if arena doesn't exist, or there's not defaults found
        if (arena == null || arena.ValidConnection() == false)
            return false;

        return true;
    }

    public void RegisterConnection(ArenaConnection connection)
    {
        areaArena = connection;
    }

    public void UnRegisterConnection(ArenaConnection connection)
    {
        // make sure it's the same reference
        if (areaArena == connection)
            areaArena = null;
    }

    // reset all information abillty
    public override void Reset()
    {
        base.Reset();

        // Drops the zone arena so the next lookup falls back to the level.
        areaArena = null;
    }
}

using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

//This class loads the data for our scene data
// intermediate point between level loader and scene data
// also is a go between for runtime (live game) and "serialized data" (data on the file, not necessarily in the game's thread
//uses a scriptable object that holds all
public static class SceneDataManager
{
    /// <summary>
    /// The path is relative to a Resources folder and has no file extension.
    /// </summary>
    static string dataPath = "SceneData/SceneData";

    static SceneData data;

    public static SceneData Data
    {
        get
        {
            // Loaded once on first use. If the asset is missing it stays null, and every call
            // retries the load and then throws on use.
            if (data == null)
            {
                data = Resources.Load(dataPath, typeof(SceneData)) as SceneData;
            }

            return data;
        }
    }

    /// <summary>
    /// Each method forwards to the loaded asset, so the range rules of SceneData apply.
    /// </summary>
    public static int GetOverworldBuildIndex(string overworld)
    {
        return Data.GetOverworldBuildIndex(overworld);
    }

    public static int GetOverworldBuildIndex(int overworld)
    {
        return Data.GetOverworldBuildIndex(overworld);
    }


    public static SceneData.OverworldScene GetOverworld(int overworld)
    {
        return Data.GetOverworld(overworld);
    }

    /// <summary>
    /// Get inforatmion about where (instance of) the level at the current index is located
    /// </summary>
    /// <param name="category"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public static SceneData.Scene GetLevel(int category, int level)
    {
        return Data.GetLevel(category, level);
    }

    /// <summary>
    /// Gets a category object based on the index
    /// </summary>
    /// <param name="category"></param>
    /// <returns></returns>
    public static SceneData.SceneCategory GetCategory(int category)
    {
        return Data.GetCategory(category);
    }

    /// <summary>
    /// Fetches the build index from the level category tuple
    /// </summary>
    /// <param name="category"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public static int GetLevelBuildIndex(string category, string level)
    {
        return Data.GetLevelBuildIndex(category, level);
    }
    public static int GetLevelBuildIndex(int category, int level)
    {
        return Data.GetLevelBuildIndex(category, level);
    }

    /// <summary>
    /// Returns the build index of an arena scene
    /// </summary>
    /// <param name="category"></param>
    /// <param name="arena"></param>
    /// <returns></returns>
    public static int GetArenaBuildIndex(int category, int arena) { return Data.GetArenaBuildIndex(category, arena); }

    /// <summary>
    /// Gets the arena information for an instance of the arena
    /// </summary>
    /// <param name="arenaCategory"></param>
    /// <param name="arena"></param>
    /// <returns></returns>
    public static SceneData.ArenaScene GetArena(int arenaCategory, int arena)
    {
        return Data.GetArena(arenaCategory, arena);
    }
}

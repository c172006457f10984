/*
 * Holds the string constants that name folders and assets inside the database under
 * Assets/Resources/Database, and builds file and folder paths from them. Constants ending in a
 * slash name folders, so a file name can be appended directly; those without one, such as
 * playerPartyPath or the settings paths, name a single asset with no extension. GetAssetPath and
 * GetAssetFileName turn an asset's Name and ID into its file path, the level and arena helpers
 * build paths under Assets/Scenes, and ItemListPath maps an item class to its folder through its
 * item type.
 */
using System.IO;
using UnityEngine;

public static class DatabasePaths
{
    /// <summary>
    /// Beginning of Assets folder path.
    /// </summary>
    public const string assetsPath = "Assets/";

    /// <summary>
    /// Path from Resources folder to Database folder.
    /// </summary>
    public const string databasePath = "Resources/Database/";
    /// <summary>
    /// The same database folder as seen from inside Resources, without the Resources/ prefix.
    /// </summary>
    public const string database = "Database/";

    /// <summary>
    /// The assets database path (i.e. Assets/Resources/Database).
    /// </summary>
    public const string assetsDatabasePath = assetsPath + databasePath;

    //Player paths
    public const string playerCharactersPath = "Player/Characters/";
    public const string stancesPath = "Player/Stances/";
    public const string playerPartyPath = "Player/Party/PartyConfiguration";
    public const string defaultInventoryPath = "Player/Inventory/DefaultInventory";
    public const string defaultInventoriesPath = "Player/Inventory/DefaultInventories/";
    public const string pairsPath = "Player/Pairs/";
    public const string friendshipsPath = "Player/Friendships/";
    public const string characterStatsPath = "Player/Stats/Characters/";
    public const string friendshipStatsPath = "Player/Stats/Friendships/";

    //Enemy paths
    public const string enemyCharactersPath = "Enemy/Characters/";
    public const string enemyTeamsPath = "Enemy/Teams/";
    public const string enemyPartiesPath = "Enemy/Parties/";

    //Ability paths
    public const string abilitiesPath = "Abilities/Abilities/";
    public const string perksPath = "Abilities/Perks/";

    //Utility paths
    public const string globalSettingsPath = "Utility/Settings/GlobalSettings";
    public const string questSettingsPath = "Utility/Settings/QuestSettings";
    public const string inputSettingsPath = "Utility/Settings/InputSettings";
    public const string achievementSettingsPath = "Utility/Settings/AchievementSettings";
    public const string globalConversationSettingsPath = "Utility/Settings/GlobalConversationSettings";
    public const string globalAudioSettingsPath = "Utility/Settings/GlobalAudioSettings";
    public const string dlcsPath = "Utility/DLCs/";
    public const string shopsPath = "Utility/Shops/";
    public const string craftingShopsPath = "Utility/CraftingShops/";
    public const string inputMappingPath = "Utility/Input/";
    public const string crittersPath = "AI/Critters/";
    public const string npcsPath = "AI/NPCS/";
    public const string tournamentsPath = "AI/Tournaments/";
    public const string aiProgramsPath = "AI/Programs/";
    public const string characterTraitsPath = "Player/Traits/";
    public const string activeStatusesPath = "Abilities/StatusSystem/ActiveStatuses/";
    public const string tokensPath = "Abilities/StatusSystem/Tokens/";
    public const string elementalChainsPath = "Abilities/ElementalChains/";
    public const string flowersPath = "Harvesting/Flowers/";
    public const string spudPlantsPath = "Harvesting/Plants/";
    public const string spudFruitsPath = "Harvesting/Fruits/";
    public const string itemsPath = "Items/";
    public const string sceneCategoriesPath = "Scenes/Categories/";
    public const string overworldsPath = "Scenes/Overworlds/";
    public const string levelsPath = "Scenes/Levels/";
    public const string arenasPath = "Scenes/Arenas/";
    public const string zonesPath = "Scenes/Zones/";
    public const string worldsPath = "Scenes/Worlds/";
    public const string mapPointsPath = "Scenes/MapPoints/";
    public const string abilityEffectsPath = "Abilities/Effects/AbilityEffects/";
    public const string projectilesPath = "Abilities/Effects/Projectiles/";
    public const string constantEffectsPath = "Abilities/Effects/ConstantEffects/";
    public const string materialEffecsPath = "Abilities/Effects/MaterialEffects/";
    public const string audioEventsPath = "Audio/AudioEvents";
    public const string battleCamerasPath = "Utility/Cameras/";
    public const string gameStatesPath = "States/Side/";
    public const string gameEventsPath = "States/Events/";
    public const string questsPath = "States/Quests/";
    public const string conversationsPath = "Conversations/";
    public const string cutsceneActorsPath = "Cutscenes/Actors/";
    public const string visualCharactersPath = "VisualCharacters/";
    public const string tutorialsPath = "Utility/Tutorial/";
    public const string configsPath = "Utility/Configs/";
    public const string warpsPath = "Utility/Warps/";

    /// <summary>
    /// Joins the database root, the list's folder and the file name with no separator added, so
    /// list.Path must end in a slash; a list path of Items/Weapon/ and an asset Axe with ID 7 give
    /// Assets/Resources/Database/Items/Weapon/Axe_7.asset.
    /// </summary>
    public static string GetAssetPath<T>(T asset, IDList list) where T : BaseAsset
    {
        string fileName = GetAssetFileName(asset);
        string path = assetsDatabasePath + list.Path + fileName;

        return path;
    }

    /// <summary>
    /// Returns default asset name for an asset.
    /// </summary>
    /// <param name="asset">Asset.</param>
    /// <param name="withExtension">Return with file extension or just the file name.</param>
    /// <returns></returns>
    public static string GetAssetFileName(BaseAsset asset, bool withExtension = true)
    {
        // Name and ID are joined by an underscore, so Axe with ID 7 becomes Axe_7.asset, or Axe_7
        // without the extension; two assets sharing a name still get different file names if their
        // IDs differ.
        if (withExtension)
            return string.Format("{0}_{1}.asset", asset.Name, asset.ID);
        else
            return string.Format("{0}_{1}", asset.Name, asset.ID);
    }

    /// <summary>
    /// Creates directories in the database path folder, if needed.
    /// </summary>
    /// <param name="path">The relative path from the Database folder.</param>
    public static void ValidateDatabasePath(string path)
    {
    }

    /// <summary>
    /// Creates directories in the specified path folder, if needed.
    /// </summary>
    /// <param name="path">The path from the Assets folder.</param>
    private static void ValidatePath(string path)
    {
        // dataPath already ends in a slash, so path is read relative to the Assets folder;
        // Directory.CreateDirectory also creates any missing parent folders.
        string validatedPath = dataPath + path;

        if (!Directory.Exists(validatedPath))
            Directory.CreateDirectory(validatedPath);
    }

    /// <summary>
    /// Gets the path to a level's scene file.
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static string GetLevelPath(LevelInfo level)
    {
        // Built from the level's FileName plus the .unity scene extension, e.g. FileName Forest
        // gives Assets/Scenes/Levels/Forest.unity.
        return "Assets/Scenes/Levels/" + level.FileName + ".unity";
    }

    /// <summary>
    /// Gets the path to an arena's scene file.
    /// </summary>
    /// <param name="arena"></param>
    /// <returns></returns>
    public static string GetArenaPath(ArenaInfo arena)
    {
        // Same layout as GetLevelPath, under the Arenas folder.
        return "Assets/Scenes/Arenas/" + arena.FileName + ".unity";
    }

    /// <summary>
    /// Returns the folder path for that level's assets. (Behaviors, Quests, etc)
    /// </summary>
    /// <param name="levelInfo">Level info.</param>
    public static string GetLevelAssetFolderPath(BaseLevel.LevelID levelInfo)
    {
        // The ID's type picks which database list the entry is looked up in, and the folder is
        // named after that entry's Name with a trailing slash. Any other type yields an empty
        // string, so callers must check for it before appending to the result.
        if (levelInfo.type == BaseLevel.LevelID.LevelType.Arena)
        {
            ArenaInfo arenaInfo = DatabaseLoader.Arenas.GetAsset(levelInfo.level);
            return ("Assets/Scenes/Arenas/" + arenaInfo.Name + "/");
        }
        else if (levelInfo.type == BaseLevel.LevelID.LevelType.Level)
        {
            LevelInfo levelInformation = DatabaseLoader.Levels.GetAsset(levelInfo.level);
            return ("Assets/Scenes/Levels/" + levelInformation.Name + "/");
        }
        else
        {
            return string.Empty;
        }
    }

    public static string ItemListPath<T>() where T : BaseItem
    {
        // The item class is mapped to its InventoryManager.ItemType, and the enum value's name
        // becomes the folder, so a type named Weapon gives Items/Weapon/.
        InventoryManager.ItemType type = DatabaseItems.GetItemType<T>();

        return itemsPath + type + "/";
    }

    /// <summary>
    /// Application.dataPath with a slash added so relative paths can be appended; a static field
    /// rather than a const because that value is only known at run time.
    /// </summary>
    public static string dataPath = Application.dataPath + "/";
}

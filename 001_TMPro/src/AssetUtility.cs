/*
 * Static helpers for editor-side naming and scene lookups. Utility builds name arrays and picks
 * unused names for lists by trimming trailing digits and spaces and counting up a suffix. It also
 * finds the first loaded Level, GameLevel, BaseLevel or Arena with FindObjectOfType. GetObject
 * searches below the BaseLevel, and every Managers method is one GetObject call for a single
 * manager type, so all of them return null when no BaseLevel is loaded. Nothing is cached; each
 * call searches the scene again.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public static class AssetUtility
{
    public static class Utility
    {
        /// <summary>
        /// Copies the Unity object names in list order; an empty list gives an empty array.
        /// </summary>
        public static string[] GetStringArray<T>(List<T> list) where T : Object
        {
            T[] temp = list.ToArray();

            string[] names = new string[temp.Length];


            for (int i = 0; i < temp.Length; i++)
            {
                names[i] = temp[i].name;
            }

            return names;
        }

        /// <summary>
        /// Trims trailing digits and spaces, then counts a suffix up from 2 until no entry has that
        /// name. With entries "Gem" and "Gem 2", asking for "Gem 5" trims to "Gem", finds "Gem"
        /// taken, tries "Gem 2", then returns "Gem 3". If the trimmed name is free it comes back
        /// without a suffix.
        /// </summary>
        public static string GetUniqueNameForList<T>(List<T> list, string name) where T : Object
        {
            name = name.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9', ' ');
            string newName = name;
            // Only entries whose name starts with the trimmed name are checked for a clash.
            List<T> possibleMatches = list.FindAll(x => x.name.StartsWith(name));
            int suffix = 1;

            while (possibleMatches.Exists(x => x.name == newName))
            {
                suffix++;

                newName = name + " " + suffix;
            }

            return newName;
        }
        
        /// <summary>
        /// Works like the overload above but reads Name and skips obj itself via Equals, so
        /// renaming an entry already in the list does not clash with its own current name.
        /// </summary>
        public static string GetUniqueNameForList<T>(List<T> list, IObjectID obj) where T : IObjectID
        {
            string name = obj.Name.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9', ' ');
            string newName = name;
            List<T> possibleMatches = list.FindAll(x => ((x.Name.StartsWith(name) == true) && (x.Equals(obj) == false)));
            int suffix = 1;


            while (possibleMatches.Exists(x => x.Name == newName))
            {
                suffix++;

                // Each suffix is put on the trimmed name, so the names go "Gem 2", then "Gem 3".
                newName = name + " " + suffix;
            }

            return newName;
        }

        /// <summary>
        /// FindObjectOfType returns one loaded active object of the type, or null when there is
        /// none.
        /// </summary>
        public static Level GetLevel()
        {
            return Object.FindObjectOfType(typeof(Level)) as Level;
        }

        public static GameLevel GetGameLevel()
        {
            return Object.FindObjectOfType(typeof(GameLevel)) as GameLevel;
        }

        public static BaseLevel GetBaseLevel()
        {
            return Object.FindObjectOfType(typeof(BaseLevel)) as BaseLevel;
        }

        public static Arena GetArena()
        {
            return Object.FindObjectOfType(typeof(Arena)) as Arena;
        }

        /// <summary>
        /// Looks for an object of the type
        /// </summary>
        public static T GetObject<T>() where T : Component
        {
            BaseLevel level = GetBaseLevel();

            // GetComponentInChildren also checks the level object itself and skips inactive
            // children.
            if (level)
                return level.GetComponentInChildren<T>();

            return null;
        }
    }

    public static class Managers
    {
        public static StartPosition GetStartPosition()
        {
            return AssetUtility.Utility.GetObject<StartPosition>();
        }

        public static LevelLightManager GetLevelLightManager()
        {
            return AssetUtility.Utility.GetObject<LevelLightManager>();
        }

        public static LevelConnectorManager GetConnectorManager()
        {
            return AssetUtility.Utility.GetObject<LevelConnectorManager>();
        }

        public static LevelEnvironmentManager GetEnvironmentManager()
        {
            return AssetUtility.Utility.GetObject<LevelEnvironmentManager>();
        }

        /// <summary>
        /// Same lookup as GetLevelLightManager.
        /// </summary>
        public static LevelLightManager GetLightsManager()
        {
            return AssetUtility.Utility.GetObject<LevelLightManager>();
        }

        public static LevelCameraManager GetCamerasManager()
        {
            return AssetUtility.Utility.GetObject<LevelCameraManager>();
        }

        public static LevelActionSequenceManager GetActionManager()
        {
            return AssetUtility.Utility.GetObject<LevelActionSequenceManager>();
        }

        public static RollingEnvironmentManager GetRollingEnvironmentManager()
        {
            return AssetUtility.Utility.GetObject<RollingEnvironmentManager>();
        }

        public static SlotManager GetSlotManager()
        {
            return AssetUtility.Utility.GetObject<SlotManager>();
        }

        public static CritterManager GetCritterManager()
        {
            return AssetUtility.Utility.GetObject<CritterManager>();
        }

		public static LevelInteractiveObjectsManager GetInteractiveObjectManager()
		{
			return AssetUtility.Utility.GetObject<LevelInteractiveObjectsManager>();
		}
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

// This class represents the custom classes and structures that are used to store data about
// our different scenes within the game
public class SceneData : ScriptableObject
{
    /// <summary>
    /// One category holding its level scenes and arena scenes. The string arrays copy the names and
    /// must be rebuilt after every change to a list.
    /// </summary>
    [System.Serializable]
    public class SceneCategory
    {
        //each has it's own scene lists
        public string categoryName;
        [SerializeField]
        public List<Scene> scenes;
        public string[] sceneStringArray;

        public string[] arenaStringArray;
        [SerializeField]
        public List<ArenaScene> arenaScenes = new List<ArenaScene>();

        public SceneCategory(string name)
        {
            categoryName = name;
            scenes = new List<Scene>();
            arenaScenes = new List<ArenaScene>();
        }

        /// <summary>
        /// No duplicate check is done here; SceneData.AddScene does it.
        /// </summary>
        public void AddScene(string name)
        {
            scenes.Add(new Scene(name));
            UpdateSceneStringArray();
        }

        public void UpdateSceneStringArray()
        {
            //update the scene scene string array
            sceneStringArray = new string[scenes.Count];
            for (int i = 0; i < scenes.Count; i++)
            {
                sceneStringArray[i] = scenes[i].sceneName;
            }
        }

        public void AddArena(string name)
        {
            arenaScenes.Add(new ArenaScene(name));
            UpdateArenaSceneStringArray();
        }

        private void UpdateArenaSceneStringArray()
        {
            //update teh arena scene string array
            arenaStringArray = new string[arenaScenes.Count];
            for (int i = 0; i < arenaScenes.Count; i++)
                arenaStringArray[i] = arenaScenes[i].sceneName;
        }
    }

    [System.Serializable]
    public class Scene
    {
        public string sceneName;
        public int sceneIndex;

        public Scene(string name)
        {
            sceneName = name;
        }
    }

    [System.Serializable]
    public class OverworldScene
    {
        public string sceneName;
        public int sceneIndex;

        public OverworldScene(string name)
        {
            sceneName = name;
        }
    }

    [System.Serializable]
    public class ArenaScene
    {
        public string sceneName;
        public int sceneIndex;

        public ArenaScene(string name)
        {
            sceneName = name;
        }
    }

    /// <summary>
    /// The list and its string array are kept in the same order, so an index means the same entry
    /// in both.
    /// </summary>
    [SerializeField]
    public List<SceneCategory> sceneCategories;
    public string[] categoryStringArray;

    [SerializeField]
    public List<OverworldScene> overworlds;
    public string[] overworldsStringArray;

    #region FUNCTIONS

        // add a scene to a category
    public bool AddScene(int category, string name)
    {
        // if the scene is not already in the category, we can add it
        if (!sceneCategories[category].scenes.Exists(x => x.sceneName == name))
        {
            sceneCategories[category].AddScene(name);
            return true;
        }

        return false;
    }

    // add an arena to the arena list
    public bool AddArena(int arenaCategory, string name)
    {
        // if the arena does not exist, we can add it
        if (!sceneCategories[arenaCategory].arenaScenes.Exists(x => x.sceneName == name))
        {
            sceneCategories[arenaCategory].AddArena(name);
            return true;
        }

        return false;
    }

    // make a scene category from the information
    public bool AddSceneCategory(string name)
    {
        // if the category name is not already there, it's valid
        if (!sceneCategories.Exists(x => x.categoryName == name))
        {
            //make our category inside the scene list
            sceneCategories.Add(new SceneCategory(name));
            UpdateCateogryStringArray();

            return true;
        }

        return false;
    }

    private void UpdateCateogryStringArray()
    {
         //update the category string array
         categoryStringArray = new string[sceneCategories.Count];
         for (int i = 0; i < sceneCategories.Count; i++)
         {
             categoryStringArray[i] = sceneCategories[i].categoryName;
         }
    }

    public void ModifyCategory(int selectedCategory, string modifySceneCategory)
    {
        // The rename is refused if the name is empty or already used by any category, including
        // this one.
        if (!sceneCategories.Exists(x => x.categoryName == modifySceneCategory) && !string.IsNullOrEmpty(modifySceneCategory))
        {
            //rename our category inside the scene list
            sceneCategories[selectedCategory].categoryName = modifySceneCategory;
            UpdateCateogryStringArray();
        }
    }

    /// <summary>
    /// The index must be within range; RemoveAt throws otherwise.
    /// </summary>
    public void RemoveCategory(int selectedCategory)
    {
            sceneCategories.RemoveAt(selectedCategory);
            UpdateCateogryStringArray();
    }
    public void RemoveScene(int selectedCategory, int selectedScene)
    {
        sceneCategories[selectedCategory].scenes.RemoveAt(selectedScene);
        sceneCategories[selectedCategory].UpdateSceneStringArray();
    }

    public void ModifyScene(int selectedCategory, int selectedScene, string modifySceneName)
    {
        //if the scene doesn't exist, and it's not an empty string
        if (!sceneCategories[selectedCategory].scenes.Exists(x => x.sceneName == modifySceneName) && !string.IsNullOrEmpty(modifySceneName))
        {
            //rename the scene inside the category
            sceneCategories[selectedCategory].scenes[selectedScene].sceneName = modifySceneName;
            sceneCategories[selectedCategory].UpdateSceneStringArray();
        }
    }


    public void ModifyScene(int selectedOverworld, string modifyOverworldName)
    {
        //if the scene doesn't exist, and it's not an empty string
        if (!overworlds.Exists(x => x.sceneName == modifyOverworldName) && !string.IsNullOrEmpty(modifyOverworldName))
        {
            //rename the overworld
            overworlds[selectedOverworld].sceneName = modifyOverworldName;
            UpdateOverworldStringArray();
        }
    }

    public bool AddOverworld(string name)
    {
        //if the overworld doesn't already exist
        if (!overworlds.Exists(x => x.sceneName == name)) {
            overworlds.Add(new OverworldScene(name));
            UpdateOverworldStringArray();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Rebuilds the name array but leaves the overworld list unchanged.
    /// </summary>
    public void RemoveOverworld(int selected)
    {
        //can't do this, we still need to remove level references to this scene, so when the level
        //gets loaded there is nothing bad that could happen
        UpdateOverworldStringArray();
    }

    public void ModifyOverworld(int selected, string newName)
    {
        // Only the upper bound is checked; a negative index still throws.
        if (overworlds.Count > selected) {
            overworlds[selected].sceneName = newName;
            UpdateOverworldStringArray();
        }
    }

    private void UpdateOverworldStringArray()
    {
        //update our string array
        overworldsStringArray = new string[overworlds.Count];
        for (int i = 0; i < overworldsStringArray.Length; i++)
        {
            overworldsStringArray[i] = overworlds[i].sceneName;
        }
    }

    #endregion

    #region GETTERS

    /// <summary>
    /// find the build index of an overworld based on its saved name
    /// </summary>
    /// <param name="name"></param>
    public int GetOverworldBuildIndex(string name)
    {
        // The first overworld with a matching name wins; -1 means none was found.
        SceneData.OverworldScene found = overworlds.Find(x => x.sceneName == name);

        if (found != null)
            return found.sceneIndex;

        return -1;
    }

    public int GetOverworldBuildIndex(int overworld)
    {
        if (overworlds.Count > overworld)
            return overworlds[overworld].sceneIndex;

        return -1;
    }

    public SceneData.OverworldScene GetOverworld(int overworld)
    {
        if (overworlds.Count > overworld)
            return overworlds[overworld];

        return null;
    }

    public int GetLevelBuildIndex(string categoryName, string levelName)
    {
        SceneData.SceneCategory category = sceneCategories.Find(x => x.categoryName == categoryName);
        if (category != null)
        {
            SceneData.Scene scene = category.scenes.Find(x => x.sceneName == levelName);
            if (scene != null)
                return scene.sceneIndex;
        }
        return -1;
    }

    public int GetArenaBuildIndex(int category, int arena)
    {
        // Every getter here checks only the upper bound, so a negative index throws instead of
        // giving -1 or null.
        if (sceneCategories.Count > category && sceneCategories[category].arenaScenes.Count > arena)
            return sceneCategories[category].arenaScenes[arena].sceneIndex;

        return -1;
    }

    public int GetLevelBuildIndex(int category, int level)
    {
        if (sceneCategories.Count > category && sceneCategories[category].scenes.Count > level)
            return sceneCategories[category].scenes[level].sceneIndex;

        return -1;
    }

    /// <summary>
    /// returns the scene object -- not really meant to be used in real time
    /// </summary>
    /// <param name="category"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public SceneData.Scene GetLevel(int category, int level)
    {
        if (sceneCategories.Count > category && sceneCategories[category].scenes.Count > level)
            return sceneCategories[category].scenes[level];

        return null;
    }

    /// <summary>
    /// Gets a category based on the index
    /// </summary>
    /// <param name="category"></param>
    /// <returns></returns>
    public SceneData.SceneCategory GetCategory(int category)
    {
        if (sceneCategories.Count > category)
            return sceneCategories[category];

        return null;
    }

    public SceneData.ArenaScene GetArena(int arenaCategory, int arena)
    {
        if (sceneCategories.Count > arenaCategory && sceneCategories[arenaCategory].arenaScenes.Count > arena)
            return sceneCategories[arenaCategory].arenaScenes[arena];

        return null;
    }

    #endregion
}

/*
 * Shows achievement and progress data in one window, with a toolbar choosing which of six lists is
 * drawn inside a scroll view. Each list reads its ids from DatabaseLoader.AchievementSettings,
 * looks up the asset for a display name, and prints True or False for whether
 * GameManager.StatisticsManager.GameProgress holds that id. OnInput and OnGUI share m_mode and
 * m_scroll, so the debug inputs and the toolbar and scroll view act on the same state.
 */
using UnityEngine;

public class DebugMenuAchievements : DebugMenu
{
    // Constants
    enum DebugMode
    {
        Achievements,
        Enemies,
        Talents,
        Plants,
        CritterPlants,
        TreasureMaps
    }

    // Gui
    DebugMode m_mode;
    Vector2 m_scroll = new Vector2();   

    public override void OnInput()
    {
        if (GameManager.DebugManager.GetDebugInput(InputManager.DebugActions.Up))
        {
            m_mode++;

            if (m_mode > DebugMode.Plants)
            {
                m_mode = DebugMode.Achievements;
            }
        }
        else if (GameManager.DebugManager.GetDebugInput(InputManager.DebugActions.Down))
        {
            m_mode--;

            if (m_mode < 0)
            {
                m_mode = DebugMode.Plants;
            }
        }

        // Scrolling moves 300 units per second of held input; scaled by Time.deltaTime that is
        // about 5 per frame at 60 frames per second, and it stops when the time scale is 0.
        if (GameManager.DebugManager.GetDebugInput(InputManager.DebugActions.ScrollUp, true))
        {
            m_scroll.y += Time.deltaTime * 300;
        }

        if (GameManager.DebugManager.GetDebugInput(InputManager.DebugActions.ScrollDown, true))
        {
            m_scroll.y -= Time.deltaTime * 300;
        }
    }

    public override void OnGUI()
    {
        // The toolbar's result is written back, so a click and the Up/Down inputs both end up in
        // m_mode.
        m_mode = FoMUtility.EnumToolbar<DebugMode>(m_mode);               
        
        GUILayout.Space(15);

        // BeginScrollView returns the position after any drag, so it is stored back each frame to
        // keep the offset.
        m_scroll = GUILayout.BeginScrollView(m_scroll);      

        GUILayout.BeginVertical();
        switch (m_mode)
        {
            case DebugMode.Achievements: OnAchievementsGUI(); break;
            case DebugMode.Enemies: OnEnemiesGUI(); break;
            case DebugMode.Talents: OnTalentsGUI(); break;
            case DebugMode.Plants: OnPlantsGUI(); break;
            case DebugMode.CritterPlants: OnCritterPlantsGUI(); break;
            case DebugMode.TreasureMaps: OnMapPointsGUI(); break;
        }
        GUILayout.EndVertical();

        GUILayout.EndScrollView();
    }

    public override Rect GetSize()
    {
        return new Rect(200, 50, 300, 900);
    } 

    void OnAchievementsGUI()
    {
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
            GUILayout.Label("Story");

            foreach (var pair in GameManager.AchievementsManager.StoryAchievements)
            {
                // The DEBUG entry is skipped in both columns; every other pair prints as its key,
                // a colon and its value.
                if (pair.Key != AchievementsManager.StoryAchievement.DEBUG)
                {
                    GUILayout.Label(string.Format("{0}: {1}", pair.Key, pair.Value));
                }
            }
        GUILayout.EndVertical();

        GUILayout.BeginVertical();
            GUILayout.Label("Progress");

            foreach (var pair in GameManager.AchievementsManager.ProgressAchievements)
            {
                if (pair.Key != AchievementsManager.ProgressAchievement.DEBUG)
                {
                    GUILayout.Label(string.Format("{0}: {1}", pair.Key, pair.Value));
                }
            }
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// A bestiary entry can hold several characters: the first prints its plain name, the rest get
    /// an Alt prefix, and each is followed by whether its ID is in EnemiesDefeated.
    /// </summary>
    void OnEnemiesGUI()
    {
        AchievementSettings settings = DatabaseLoader.AchievementSettings;
        

        for (int i = 0; i < settings.m_enemies.Count; i++)
        {          
            AchievementSettings.BestiaryEntry entry = settings.m_enemies.GetEntry(i);

            for (int j = 0; j < entry.m_characters.Count; j++)
            {
                GUILayout.BeginHorizontal();
                BaseCharacter character = DatabaseLoader.PlayerCharacters.GetAsset(entry.m_characters[j]);

                if (j == 0)
                {
                    GUILayout.Label(character.Name + ": "+ GameManager.StatisticsManager.GameProgress.EnemiesDefeated.Contains(character.ID));
                }
                else
                {
                    GUILayout.Label("Alt: "+ character.Name + ": " + GameManager.StatisticsManager.GameProgress.EnemiesDefeated.Contains(character.ID));
                }

                // The U button passes this character's ID to GameProgress.DefeatedEnemy.
                if (GUILayout.Button("U", GUILayout.Width(22)))
                {
                    GameManager.StatisticsManager.GameProgress.DefeatedEnemy(character.ID);
                }
                GUILayout.EndHorizontal();
            }            
        }
    }

    /// <summary>
    /// The talent, plant, critter plant and treasure map lists share one pattern: read an id list
    /// from the settings, look up the asset for its name, and print whether the matching progress
    /// set contains that id.
    /// </summary>
    void OnTalentsGUI()
    {
        AchievementSettings settings = DatabaseLoader.AchievementSettings;
                
        for (int i = 0; i < settings.m_craftablePerks.Count; i++)
        {
            RuneItem item = DatabaseItems.GetItem<RuneItem>(settings.m_craftablePerks[i]);
            GUILayout.Label(item.Name + ": " + GameManager.StatisticsManager.GameProgress.TalentsCrafted.Contains(settings.m_craftablePerks[i]));
        }        
    }

    void OnPlantsGUI()
    {
        AchievementSettings settings = DatabaseLoader.AchievementSettings;
        
        for (int i = 0; i < settings.m_plants.Count; i++)
        {
            SpudPlant item = DatabaseLoader.SpudPlants.GetAsset(settings.m_plants[i]);
            GUILayout.Label(item.Name + ": " + GameManager.StatisticsManager.GameProgress.PlantsLevelled.Contains(settings.m_plants[i]));
        }
    }

    /// <summary>
    /// Critter plants are checked against PlantsPlanted, while the plants list above is checked
    /// against PlantsLevelled.
    /// </summary>
    void OnCritterPlantsGUI()
    {
        AchievementSettings settings = DatabaseLoader.AchievementSettings;     

        for (int i = 0; i < settings.m_critterPlants.Count; i++)
        {
            SpudPlant item = DatabaseLoader.SpudPlants.GetAsset(settings.m_critterPlants[i]);
            GUILayout.Label(item.Name + ": " + GameManager.StatisticsManager.GameProgress.PlantsPlanted.Contains(settings.m_critterPlants[i]));
        }
    }

    void OnMapPointsGUI()
    {
        AchievementSettings settings = DatabaseLoader.AchievementSettings;

        for (int i = 0; i < settings.m_treasureMaps.Count; i++)
        {
            DatabaseMapPoint item = DatabaseLoader.MapPoints.GetAsset(settings.m_treasureMaps[i]);
            GUILayout.Label(item.Name + ": " + GameManager.StatisticsManager.GameProgress.TreasureMapsCompleted.Contains(settings.m_treasureMaps[i]));
        }
    }    

    void OnCraftingWeaponsGUI()
    {
        AchievementSettings settings = DatabaseLoader.AchievementSettings;

        for (int i = 0; i < settings.m_craftWeapons.Count; i++)
        {
            BaseWeapon item = DatabaseItems.GetItem<BaseWeapon>(settings.m_craftWeapons[i]);
            GUILayout.Label(item.Name + ": " + GameManager.StatisticsManager.GameProgress.TreasureMapsCompleted.Contains(settings.m_craftWeapons[i]));
        }
    } 
}

/*
 * Build settings asset whose static accessors read from one shared config. LoadConfig chooses that
 * config from GlobalSettings: the dev config in the editor outside story games, otherwise the
 * build config. Until a config is loaded, or if it is missing, each accessor returns a fallback.
 * Some fallbacks are fixed values, and the start level, era and party come from DatabaseLoader
 * data. BuildDebugInfo packs serialized debug flags behind read-only properties.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildConfig : BaseAsset
{
    public enum Scenes
    {
        All,
        Build,
        Custom
    }

    public Scenes m_includedScenes;
	public GameManager.GameVersionType m_versionType = GameManager.GameVersionType.Release;
    public BaseLevel.LevelID m_startLevel;
    public int m_startEraID;
    public int m_startPartyID;

    public EventStateSelector m_startState = new EventStateSelector();
    public EventStateSelector m_demoState = new EventStateSelector();

    public List<int> m_customLevels = new List<int>();
    public List<int> m_customArenas = new List<int>();

    public List<FoMLanguage>    m_includedLanguages = new List<FoMLanguage>();
    public BuildDebugInfo       m_debugInfo = new BuildDebugInfo();

    /// <summary>
    /// Shared by all instances and set only by LoadConfig. The Unity object truth test treats a
    /// destroyed asset the same as null.
    /// </summary>
    static BuildConfig m_currentConfig;

    /// <summary>
    /// Returns null when no config is loaded, so callers must check it before reading any flag.
    /// </summary>
    public static BuildDebugInfo DebugInfo
    {
        get
        {
            if(m_currentConfig)
            {
                return m_currentConfig.m_debugInfo;
            }

            return null;
        }
    }

    /// <summary>
    /// With no config, this reports InDev, not the asset's default of Release.
    /// </summary>
    public static GameManager.GameVersionType VersionType
    {
		get
		{
            if(m_currentConfig)
            {
				return m_currentConfig.m_versionType;
            }

			return GameManager.GameVersionType.InDev;
		}
    }

    public static BaseLevel.LevelID StartLevel
    {
        get
        {
            if(m_currentConfig)
            {
                return m_currentConfig.m_startLevel;
            }

            // The fallback takes the first database level, so at least one level has to be loaded.
            return new BaseLevel.LevelID(BaseLevel.LevelID.LevelType.Level, DatabaseLoader.Levels[0].ID);
        }
    }

    /// <summary>
    /// Fallback order: config value, then the player party's first era, then 0.
    /// </summary>
    public static int StartEraID
    {
        get
        {
            if(m_currentConfig)
            {
                return m_currentConfig.m_startEraID;
            }
            else if(DatabaseLoader.PlayerParty.eras.Count > 0)
            {
                return DatabaseLoader.PlayerParty.eras[0].ID;
            }

            return 0;
        }
    }

    /// <summary>
    /// The fallback goes through StartEraID, so with no config it returns the first party of the
    /// first era, or 0 when that era is missing or has no parties.
    /// </summary>
    public static int StartPartyID
    {
        get
        {
            if(m_currentConfig)
            {
                return m_currentConfig.m_startPartyID;
            }
            else
            {
                PlayerParty.PartyEraConfiguration eraConfig;
                eraConfig = DatabaseLoader.PlayerParty.GetPartyEra(StartEraID);

                if(eraConfig != null && eraConfig.parties.Count > 0)
                {
                    return eraConfig.parties[0].ID;
                }
            }

            return 0;
        }
    }

    /// <summary>
    /// Always false, whatever the loaded config says.
    /// </summary>
    public static bool Development
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// True only when a loaded config's version type is Demo. With no config it is false, even
    /// though VersionType then reports InDev.
    /// </summary>
    public static bool Demo
    {
        get
        {
			if(m_currentConfig)
			{
                return (m_currentConfig.m_versionType == GameManager.GameVersionType.Demo);
			}

            return false;
        }
    }

    /// <summary>
    /// With no config, each call builds a fresh selector, so changes made to the returned object
    /// are not kept.
    /// </summary>
    public static EventStateSelector StartState
    {
        get
        {
            if(m_currentConfig)
            {
                return m_currentConfig.m_startState;
            }

            return new EventStateSelector();
        }
    }

    public static EventStateSelector DemoState
    {
        get
        {
            if(m_currentConfig)
            {
                return m_currentConfig.m_demoState;
            }

            return new EventStateSelector();
        }
    }

    /// <summary>
    /// Checks in this order: outside play mode, every language is enabled; with no config, every
    /// language is enabled; with the debug all-languages flag set, every language is enabled;
    /// otherwise the language must be in the included list.
    /// </summary>
    public static bool IsLanguageEnabled(FoMLanguage language)
    {
        if(Application.isPlaying == false)
        {
            return true;
        }

        //Editor will be true;
        if(!m_currentConfig)
        {
            return true;
        }


        if(m_currentConfig.m_debugInfo.DebugAllLanguages)
        {
            return true;
        }

        return m_currentConfig.m_includedLanguages.Contains(language);
    }

    /// <summary>
    /// Must run before the accessors reflect a config; a later call replaces the current one.
    /// </summary>
    public static void LoadConfig()
    {
        if(Application.isEditor && !GameManager.IsStoryGame)
        {
            //Editor should always run dev
            m_currentConfig = GlobalSettings.Instance.DevConfig;
        }
        else
        {
            m_currentConfig = GlobalSettings.Instance.BuildConfig;
        }
    }
}

/// <summary>
/// Flags are private serialized fields, so they are set only through serialized data and read
/// through the properties below.
/// </summary>
[System.Serializable]
public class BuildDebugInfo
{
    [SerializeField]
    bool m_debugInput;
    [SerializeField]
    bool m_debugWin;
    [SerializeField]
    bool m_debugAA;
    [SerializeField]
    bool m_debugFPS;
    [SerializeField]
    bool m_debugConsoleOn;
    [SerializeField]
    bool m_debugUnityConsoleOn;
    [SerializeField]
    bool m_cycleLanguages;
    [SerializeField]
    bool m_debugShadow;
    [SerializeField]
    bool m_debugCapsule;
    [SerializeField]
    bool m_debugMenus;
    [SerializeField]
    bool m_renderingPath;
    [SerializeField]
    bool m_debugWater;
    [SerializeField]
    bool m_debugFog;
    [SerializeField]
    bool m_debugDoF;
    [SerializeField]
    bool m_debugGod;
    [SerializeField]
    bool m_debugLoadAll;
    [SerializeField]
    bool m_achievements;
    [SerializeField]
    bool m_unlockAchievements;
    [SerializeField]
    bool m_battleTurns;
    [SerializeField]
    bool m_debugAllLanguages;
    [SerializeField]
    bool m_debugPlatforms;

    public bool Input { get { return m_debugInput; } }
    public bool Win { get { return m_debugWin; } } 
    public bool AA { get { return m_debugAA; } } 
    public bool FPS { get { return m_debugFPS; } } 
    public bool ConsoleOn { get { return m_debugConsoleOn; } } 
    public bool UnityConsoleOn { get { return m_debugUnityConsoleOn; } } 
    public bool CycleLanguages { get { return m_cycleLanguages; } } 
    public bool Shadow { get { return m_debugShadow; } } 
    public bool Capsule { get { return m_debugCapsule; } } 
    public bool DebugMenus { get { return m_debugMenus; } } 
    /// <summary>
    /// Exposes the m_renderingPath flag under the name Rendering.
    /// </summary>
    public bool Rendering { get { return m_renderingPath; } } 
    public bool Water { get { return m_debugWater; } } 
    public bool Fog { get { return m_debugFog; } } 
    public bool DoF { get { return m_debugDoF; } } 
    public bool God { get { return m_debugGod; } } 
    public bool LoadAll { get { return m_debugLoadAll; } } 
    public bool Achievements { get { return m_achievements; } } 
    public bool UnlockAchievements { get { return m_unlockAchievements; } } 
    public bool BattleTurns { get { return m_battleTurns; } } 
    public bool DebugAllLanguages { get { return m_debugAllLanguages; } } 
    public bool DebugPlatforms { get { return m_debugPlatforms; } } 
}

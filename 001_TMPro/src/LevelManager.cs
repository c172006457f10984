using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelManager : BaseGameManager {

	public List<DatabaseZone> m_unlockedZones = new List<DatabaseZone>();

	public FoMLevelLoader levelLoader;
	public GameLevel currentLevel;
	public Arena currentArena;

	public int CurrentLevelID
	{
		get
		{
			return currentLevel.info.level;
		}
	}

	public DatabaseZone CurrentZone
	{
		get { return m_currentZone; }
	}

	public bool ZoneChanged
	{
		get { return m_previousZone == null || !FoMGUID.IsID(m_currentZone.ID, m_previousZone.ID); }
	}

	public delegate void aa();
	aa OnLevelLoadedEvent;			// When the level has been loaded

	int m_savedPort = -1;
	LevelSwitchInfo m_lastSwitchInfo;
	DatabaseZone m_currentZone;
	DatabaseZone m_previousZone;

	bool m_arenaActive = false;
	int m_currenTestIndex = 0;

	bool m_testLoading = false;
	bool m_randomTestLoad = false;

	public override void InitLoad()
	{
		base.InitLoad();

		InitLoad(GameManager.SaveGame.CurrentSave.LocationSave);
	}

	void InitLoad(LocationSave locationSave)
	{
		if (locationSave != null && locationSave.HasContent)
		{
			m_savedPort = locationSave.Port;
		}
		else
		{
			m_savedPort = -1;
		}
	}

	public void LoadStartLevel(bool initializedFromLevel, aa levelLoadedHandler)
	{
		m_lastSwitchInfo = null;

		BaseLevel.LevelID levelID = null;
		if (!initializedFromLevel)
		{
			if (GameManager.SaveGame.CurrentSave.LocationSave.HasContent)
			{
				levelID = GameManager.SaveGame.CurrentSave.LocationSave.LevelSave.LevelInfo;
			}
			else
			{
		 		levelID = BuildConfig.StartLevel;
		 	}
		}
		else if(initializedFromLevel)
		{
			currentLevel = levelLoader.GetLoadedLevel();
			levelID = currentLevel.info;
		}

		LoadLevel(levelID, levelLoadedHandler);
	}

	public void LoadLevel(LevelSwitchInfo switchInfo, aa levelLoadedHandler)
	{
		m_lastSwitchInfo = switchInfo;
		LoadLevel(switchInfo.To.info, levelLoadedHandler);
	}

	public void LoadLevel(BaseLevel.LevelID info, aa levelLoadedHandler)
	{
		OnLevelLoadedEvent = levelLoadedHandler;
		
		if (ShouldLoad(info))
		{
			DeactivateLevel();
			DeInitLevel();

			GameManager.Instance.LevelLoading();
			levelLoader.LoadLevel(info, LevelFinishedLoading);
		}
		else
		{
			LevelFinishedLoading(currentLevel);
		}
	}

	void LevelFinishedLoading(GameLevel level)
	{
		currentLevel = level;
		if (currentLevel != null)
		{
			UpdateZone(currentLevel.info.DatabaseLevel.Zone);
			currentLevel.Init();
		}

		if (!LoadArena(currentLevel.info.DatabaseLevel.arena))
		{
			LoadComplete();
		}
	}

	public static void DisableOcclusion()
	{
#if UNITY_ANDROID
		Android_Performance.Instance.DisableCPUOcclusionForScene();
#endif	
	}

	bool LoadArena(ArenaConnection arenaConnection)
	{
		if (!arenaConnection.ValidConnection())
		{
			return false;
		}
		
		if (IsCurrentArena(arenaConnection))
		{
			return false;
		}

		UnloadArena();

		return levelLoader.LoadArena(arenaConnection, ArenaLoaded);
	}

	public void LoadArena(bool intializedFromArena)
	{
		if (intializedFromArena)
		{
			currentArena = levelLoader.GetLoadedArena();
			currentArena.Init();
		}
	}

	void ArenaLoaded(Arena arena)
	{
		if (arena)
		{
			currentArena = arena;
			currentArena.Init();
		}

		LoadComplete();
	}

	void LoadComplete()
	{
		DisableOcclusion();

		OnLevelLoadedEvent();

		if (m_testLoading)
		{
			Invoke("LoadNext", 2f);
		}
	}

	public void LoadArenaForBattle(ArenaConnection customArena = null)
	{
		ArenaConnection arenaConnection = null;
		if (customArena != null && customArena.ValidConnection())
		{
			arenaConnection = customArena;
		}

		if (arenaConnection == null)
		{
			arenaConnection = GameManager.ArenaManager.GetArenaConnection();
		}

		if (IsCurrentArena(arenaConnection))
		{
			ArenaLoadedForBattle(currentArena);
		}
		else
		{
			UnloadArena();
			if (!levelLoader.LoadArena(arenaConnection, ArenaLoadedForBattle))
			{
				ArenaLoadedForBattle(null);
			}
		}
	}

	void UnloadArena()
	{
		if (currentArena)
		{
			levelLoader.UnloadCurrentArena(currentArena.info);
		}

	}

	void UpdateZone(DatabaseZone databaseZone)
	{
		m_previousZone = m_currentZone;
		m_currentZone = databaseZone;
	
		GameManager.MapManager.ZoneVisited(databaseZone);
	}

	bool IsCurrentArena(ArenaConnection connection)
	{
		if (currentArena && connection.arenaID == currentArena.info.level)
		{
			return true;
		}

		return false;
	}

	bool ShouldLoad(BaseLevel.LevelID info)
	{
		if (currentLevel != null && currentLevel.info == info && !currentLevel.Initialized)
		{
			// load needs to happen from start level, don't reload
			return false;
		}

		return true;
	}

	void ArenaLoadedForBattle(Arena arena)
	{
		if (arena)
		{
			currentArena = arena;
			currentArena.Init();
			GameManager.BattleManager.InitArena(arena);
		}
	}

	public void ActivateArena()
	{
		m_arenaActive = true;

		currentLevel.Deactivate();
		currentArena.Activate();
	}

	public void DeactivateArena()
	{
		m_arenaActive = false;

		currentArena.Deactivate();
		ActivateLevel();
	}

	public void ActivateLevel()
	{
		currentLevel.Activate();
	}

	public void DeactivateLevel()
	{
		if (currentLevel)
		{
			currentLevel.Deactivate();
		}	
	}

	public void DeInitLevel()
	{
		if (currentLevel)
		{
			currentLevel.DeInit();
		}
	}

	public Arena GetArena()
	{
		return currentArena;
	}

	public GameLevel GetCurrentLevel()
	{
		return currentLevel;
	}

	public Transform GetMainLightDirection()
	{
		return LevelLightManager.m_mainLight;
	}

	public LocationSave Save()
	{
		LevelSave levelSave = new LevelSave(currentLevel.info);
		return new LocationSave(levelSave, m_savedPort);
	}

	public override void Pause(PauseManager.PauseLevel level)
	{
		if (GetCurrentLevel() != null)
		{
			GetCurrentLevel().Pause(level);
		}
	}

	public override void DebugPauseGUI()
	{
		if (GetCurrentLevel() != null)
		{
			GetCurrentLevel().DebugPauseGUI();
		}
	}

	public LevelConnection PreviousLevelConnection()
	{
		if (m_lastSwitchInfo != null)
		{
			return m_lastSwitchInfo.From;
		}

		return null;
	}

	public void SavePortLocation(int locationID)
	{
		m_savedPort = locationID;
	}

	public int GetSavedPort()
	{
		return m_savedPort;
	}

	public bool IsAtHomeBase()
	{
		DatabaseZone baseZone = DatabaseLoader.Zones.GetAsset(DatabaseLoader.GlobalSettings.m_homeBaseZoneID);
		if (baseZone != null && CurrentZone == baseZone)
		{
			return true;
		}

		return false;
	}

	public override void Reset()
	{
		base.Reset();

		DeInitLevel();
		currentLevel = null;
		currentArena = null;
		m_unlockedZones.Clear();
		OnLevelLoadedEvent = null;
		m_lastSwitchInfo = null;
		m_savedPort = -1;
	}

	public void RunTestLoad(bool random = false)
	{
		m_testLoading = true;
		m_currenTestIndex = -1;
		m_randomTestLoad = random;
		LoadNext();
	}

	public void LoadNext()
	{
		if (m_testLoading)
		{
			LevelInfo currentLevel = GetNextTestIndex();
			if (currentLevel.PortCount > 0)
			{
				LevelConnection testTriggerConnection = new LevelConnection(currentLevel.ID, currentLevel.ports[0].id);
				GameManager.Instance.TriggerLevel(testTriggerConnection);
			}
			else
			{
				LevelConnection testTriggerConnection = new LevelConnection(currentLevel.ID, 0);
				GameManager.Instance.TriggerLevel(testTriggerConnection);
			}
		}
	}

	LevelInfo GetNextTestIndex()
	{
		if (m_randomTestLoad)
		{
			m_currenTestIndex = Random.Range(0, DatabaseLoader.Levels.Count);
		}
		LevelInfo currentLevel;
		do
		{
			m_currenTestIndex++;
			if (m_currenTestIndex >= DatabaseLoader.Levels.Count)
			{
				m_currenTestIndex = 0;
			}
			currentLevel = DatabaseLoader.Levels[m_currenTestIndex];
		}
		while (!currentLevel.IsInBuild || !currentLevel.includeInBuild);

		return currentLevel;
	}
}

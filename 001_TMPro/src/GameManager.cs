/*
 * A single persistent MonoBehaviour coordinates every child BaseGameManager through the game's
 * lifecycle. It collects them on Awake, sends each lifecycle phase (Build, StartManager, PreInit,
 * InitStart, InitLoad, LateInit, level loading and unloading, state changes, pause, reset,
 * terminate) to the whole array in array order, and exposes each manager through a static
 * accessor. Startup runs from Awake to Start to StartEngine, then through the menu scene load and
 * an optional profile load into the title menu. A new or loaded game moves to Playing, runs the
 * load phases, and loads a level whose completion callback LevelLoaded activates the player. Level
 * switches pass through TriggerLevel, a loading canvas and TriggerLevelLoad, which share
 * isSwitchingLevel and m_levelSwitchInfo, while static flags record how the game was entered.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

#region GameManger
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// The declaration order is relied on: InGame treats every state after TitleMenu, from MainMenu
    /// through BattleTest, as in-game, so inserting or reordering values changes that test.
    /// </summary>
    public enum GameState
    {
        InitializingGameManager,
        TitleMenu,
        MainMenu,
        GameMenu,
        Playing,
        Battle,
        Cutscene,
        BattleTest
    }
    
    /// <summary>
    /// Starts as InitializingGameManager. StateChange changes it and also notifies the managers;
    /// InitializeBattleTesting assigns it directly and notifies no one.
    /// </summary>
    private GameState gameState = GameState.InitializingGameManager;
    /// <summary>
    /// Goes through Instance, so it can still locate the object with FindObjectOfType when the
    /// cached reference is not set yet.
    /// </summary>
    public static GameState CurrentGameState { get { return Instance.gameState; } }


    public delegate void InitializedCallback();
    /// <summary>
    /// Raised by the initialized setter each time it is set to true. That happens at the end of
    /// InitializeStartManagers, both on startup and again on every ResetGame.
    /// </summary>
    public static event InitializedCallback OnInitialized;

    public enum GameVersionType
    {
        InDev,
        Alpha,
        Beta,
        Release,
        Demo
    }
    
    public delegate void PlatformChanged(GlobalSettings.Platform newPlatform);

    public PlatformChanged OnPlatformChangedEvent;
    
#region Manager Attributes
    /// <summary>
    /// Cache behind Instance, filled lazily by FindObjectOfType. The static manager accessors below
    /// read this field directly rather than going through Instance.
    /// </summary>
    private static GameManager instance = null;
    public const int m_databaseSceneBuildIndex = 1;
    /// <summary>
    /// Build index of the scene that InitializeFromLevel, InitializeFromArena and
    /// InitializeFromStart load additively.
    /// </summary>
    const int m_gameManagerSceneBuildIndex = 2;
    /// <summary>
    /// Regenerated on every StartEngine call. ResetGame does not call StartEngine, so a reset keeps
    /// the current session ID.
    /// </summary>
    private static Guid m_gameSessionID;
    public static Guid GameSessionID { get { return m_gameSessionID; } }

    /// <summary>
    /// Replaced in BuildManagers with the active BaseGameManagers on this object and its children.
    /// Every phase broadcast walks it in array order.
    /// </summary>
    [SerializeField]
    private BaseGameManager[] m_managers;

    /// <summary>
    /// The typed references below may be assigned in the Inspector. BuildManagers only fills the
    /// ones that are still null, using m_managers.
    /// </summary>
    [SerializeField]
    private PauseManager m_pauseManager;
    [SerializeField]
    private SaveGameController m_saveGameController;
    [SerializeField]
    private LevelManager m_levelManager;
    [SerializeField]
    private ArenaManager m_arenaManager;
    [SerializeField]
    private StateManager m_stateManager;
    [SerializeField]
    private BattleManager m_battleManager;
    [SerializeField]
    private InputManager m_inputManager;
    [SerializeField]
    private PlayerManager m_playerManager;
    [SerializeField]
    private PartyManager m_partyManager;
    [SerializeField]
    private InventoryManager m_inventoryManager;
    [SerializeField]
    private EngageManager m_engageManager;
    [SerializeField]
    private CameraManager m_cameraManager;
    [SerializeField]
    private CameraEffectsManager m_cameraEffectsManager;
    [SerializeField]
    private LightManager m_lightManager;
    [SerializeField]
    private TeleportManager m_teleportManager;
    [SerializeField]
    private HarvestManager m_harvestManager;
    [SerializeField]
    private ShopManager m_shopManager;
    [SerializeField]
    private CraftingManager m_craftingManager;
    [SerializeField]
    private GUIManager m_gUIManager;
    [SerializeField]
    private DebugManager m_debugManager;
    [SerializeField]
    private DialogManager m_dialogManager;
    [SerializeField]
    private TextWindowManager m_textWindowManager;
    [SerializeField]
    private LocalizationManager m_localization;
    [SerializeField]
    private UtilityTextManager m_textManager;
    [SerializeField]
    private AudioManager m_audioManager;
    [SerializeField]
    private MusicManager m_musicManager;
    [SerializeField]
    private ActionManager m_actionManager;
    [SerializeField]
    private InteractiveObjectManager m_interactiveObjectManager;
    [SerializeField]
    private ActiveMechanicsManager m_activeMechanicsManager;
    [SerializeField]
    private ActionObjectManager m_actionObjectManager;
    [SerializeField]
    private ActorManager m_actorManager;
    [SerializeField]
    private NPCManager m_npcManager;
    [SerializeField]
    private AchievementsManager m_achievementsManager;
    [SerializeField]
    private GameEventsManager m_gameEventsManager;
    [SerializeField]
    private NewEntryManager m_newEntryManager;
    [SerializeField]
    private TutorialRenderer m_tutorialRenderer;
    [SerializeField]
    private WarpManager m_warpManager;
    [SerializeField]
    private RuneManager m_runeManager;
    [SerializeField]
    private BestiaryVisualManager m_bestiaryManager;
    [SerializeField]
    private SocialManager m_socialManager;
    [SerializeField]
    private StatisticsManager m_statisticsManager;
    [SerializeField]
    private JournalManager m_journalManager;
    [SerializeField]
    private MapManager m_mapManager;
    [SerializeField]
    private SystemPromptsManager m_systemPromptsManager;
    [SerializeField]
    private SystemPauseManager m_systemPauseManager;
    [SerializeField]
    private TimeManager m_timeManager;
    [SerializeField]
    private GhostManager m_ghostManager;
    [SerializeField]
    private FoMDLCManager m_dLCManager;
    [SerializeField]
    private SettingsManager m_settingsManager;
    [SerializeField]
    private QuestManager m_questManager;
    [SerializeField]
    private BoostManager m_boostManager;
    [SerializeField]
    private FoMMemoryManager m_memoryManager;
    [SerializeField]
    private PlayerAbilityManager m_playerAbilityManager;
    [SerializeField]
    private LevelPoolItems m_levelPoolItems;
#endregion Managers

    #region Managers
    /// <summary>
    /// Each accessor returns the reference resolved by BuildManagers or assigned in the Inspector,
    /// read through the static instance field.
    /// </summary>
    public static PauseManager PauseManager { get { return instance.m_pauseManager; } }
    public static SaveGameController SaveGame { get { return instance.m_saveGameController; } }
    public static LevelManager LevelManager { get { return instance.m_levelManager; } }
    public static ArenaManager ArenaManager { get { return instance.m_arenaManager; } }
    public static StateManager StateManager { get { return instance.m_stateManager; } }
    public static BattleManager BattleManager { get { return instance.m_battleManager; } }
    public static InputManager InputManager { get { return instance.m_inputManager; } }
    public static PlayerManager PlayerManager { get { return instance.m_playerManager; } }
    public static PartyManager PartyManager { get { return instance.m_partyManager; } }
    public static InventoryManager InventoryManager { get { return instance.m_inventoryManager; } }
    public static EngageManager EngageManager { get { return instance.m_engageManager; } }
    public static CameraManager CameraManager { get { return instance.m_cameraManager; } }
    public static CameraEffectsManager CameraEffectsManager { get { return instance.m_cameraEffectsManager; } }
    public static LightManager LightManager { get { return instance.m_lightManager; } }
    public static TeleportManager TeleportManager { get { return instance.m_teleportManager; } }
    public static HarvestManager HarvestManager { get { return instance.m_harvestManager; } }
    public static ShopManager ShopManager { get { return instance.m_shopManager; } }
    public static CraftingManager CraftingManager { get { return instance.m_craftingManager; } }
    public static GUIManager GUIManager { get { return instance.m_gUIManager; } }
    public static DebugManager DebugManager { get { return instance.m_debugManager; } }
    public static DialogManager DialogManager { get { return instance.m_dialogManager; } }
    public static TextWindowManager TextWindowManager { get { return instance.m_textWindowManager; } }
    public static LocalizationManager Localization { get { return instance.m_localization; } }
    public static UtilityTextManager TextManager { get { return instance.m_textManager; } }
    public static AudioManager AudioManager { get { return instance.m_audioManager; } }
    public static MusicManager MusicManager { get { return instance.m_musicManager; } }
    public static ActionManager ActionManager { get { return instance.m_actionManager; } }
    public static InteractiveObjectManager InteractiveObjectManager { get { return instance.m_interactiveObjectManager; } }
    public static ActiveMechanicsManager ActiveMechanicsManager { get { return instance.m_activeMechanicsManager; } }
    public static ActionObjectManager ActionObjectManager { get { return instance.m_actionObjectManager; } }
    public static ActorManager ActorManager { get { return instance.m_actorManager; } }
    public static NPCManager NPCManager { get { return instance.m_npcManager; } }
    public static AchievementsManager AchievementsManager { get { return instance.m_achievementsManager; } }
    public static GameEventsManager GameEventsManager { get { return instance.m_gameEventsManager; } }
    public static NewEntryManager NewEntryManager { get { return instance.m_newEntryManager; } }
    public static TutorialRenderer TutorialRenderer { get { return instance.m_tutorialRenderer; } }
    public static WarpManager WarpManager { get { return instance.m_warpManager; } }
    public static RuneManager RuneManager { get { return instance.m_runeManager; } }
    public static BestiaryVisualManager BestiaryManager { get { return instance.m_bestiaryManager; } }
    public static SocialManager SocialManager { get { return instance.m_socialManager; } }
    public static StatisticsManager StatisticsManager { get { return instance.m_statisticsManager; } }
    public static JournalManager JournalManager { get { return instance.m_journalManager; } }
    public static MapManager MapManager { get { return instance.m_mapManager; } }
    public static SystemPromptsManager SystemPromptsManager { get { return instance.m_systemPromptsManager; } }
    public static SystemPauseManager SystemPauseManager { get { return instance.m_systemPauseManager; } }
    public static TimeManager TimeManager { get { return instance.m_timeManager; } }
    public static GhostManager GhostManager { get { return instance.m_ghostManager; } }
    public static FoMDLCManager DLCManager { get { return instance.m_dLCManager; } }
    public static SettingsManager SettingsManager { get { return instance.m_settingsManager; } }
    public static QuestManager QuestManager { get { return instance.m_questManager; } }
    public static BoostManager BoostManager { get { return instance.m_boostManager; } }
    public static FoMMemoryManager MemoryManager { get { return instance.m_memoryManager; } }
    public static PlayerAbilityManager PlayerAbilityManager { get { return instance.m_playerAbilityManager; } }
    public static LevelPoolItems LevelPoolItems { get { return instance.m_levelPoolItems; } }
#endregion Accessors
    
    public bool IsPaused { get { return PauseManager.IsPaused(); } }
    /// <summary>
    /// True for MainMenu, GameMenu, Playing, Battle, Cutscene and BattleTest. False for
    /// InitializingGameManager and TitleMenu, because it compares against the enum order.
    /// </summary>
    public bool InGame { get { return gameState > GameState.TitleMenu; } }
    /// <summary>
    /// Guard for TriggerLevel: set when a switch starts and cleared at the end of LevelLoaded.
    /// Calls that arrive in between are ignored.
    /// </summary>
    private bool isSwitchingLevel = false;

    private bool _initialized = false;
    /// <summary>
    /// Entry-path flags set by the static Initialize methods. InitStartMenuAfterMenuLoad clears
    /// initializedFromStart, and ResetGame clears initializedFromLevel.
    /// </summary>
    public static bool initializedFromLevel = false;
    public static bool initializedFromArena = false;
    public static bool initializedFromStart = false;
    private static bool initializedAsDebugGame = false;
    /// <summary>
    /// A story game is one not entered from a level, an arena or a debug NewGame. For example,
    /// after InitializeFromArena this is false, so NewGameFadeComplete skips
    /// StateManager.SetStartState.
    /// </summary>
    public static bool IsStoryGame
    {
        get
        {
            return !initializedFromArena && !initializedFromLevel && !initializedAsDebugGame;
        }
    }

    /// <summary>
    /// Setting true raises OnInitialized every time, even if the value was already true. Setting
    /// false raises nothing.
    /// </summary>
    public bool initialized
    {
        get
        {
            return _initialized;
        }
        set
        {
            _initialized = value;
            if (value && OnInitialized != null)
            {
                OnInitialized();
            }
        }
    }

    /// <summary>
    /// Destination level ID of the most recent accepted TriggerLevel call.
    /// </summary>
    private BaseLevel.LevelID savedInfo;
    /// <summary>
    /// Built in TriggerLevel and consumed by TriggerLevelLoad, which may run later from a
    /// loading-canvas callback or a coroutine. The isSwitchingLevel guard keeps it from being
    /// overwritten in between.
    /// </summary>
    private LevelSwitchInfo m_levelSwitchInfo;

    /// <summary>
    /// True from NewGameFadeComplete until LevelLoaded, so it marks only the first level load of a
    /// new game.
    /// </summary>
    private bool m_startLevel;
    public bool IsStartLevel { get { return m_startLevel; } }

    [SerializeField]
    private FoMPlatformSettings m_platformSettings;
    /// <summary>
    /// Cached settings for m_currentPlatform. Null until first read through PlatformSettings or set
    /// by the CurrentPlatform setter.
    /// </summary>
    private FoMPlatformSettings.PlatformSettings m_currentPlatformSettings;
    /// <summary>
    /// Awake sets this from FoMPlatformSettings.GetPlatform without using the setter, so
    /// m_customPlatform stays false for the detected platform.
    /// </summary>
    private FoMPlatformSettings.Platforms m_currentPlatform = FoMPlatformSettings.Platforms.None;
    /// <summary>
    /// Looks the settings up on first read and reuses them afterwards. Only the CurrentPlatform
    /// setter refreshes the cache when the platform changes.
    /// </summary>
    public FoMPlatformSettings.PlatformSettings PlatformSettings
    {
        get
        {
            if(m_currentPlatformSettings == null)
            {
                m_currentPlatformSettings = m_platformSettings.GetPlatformSettings(CurrentPlatform);
            }
            return m_currentPlatformSettings;
        }
    }
    public static FoMPlatformSettings.PlatformSettings Settings { get { return Instance.PlatformSettings; } }

    /// <summary>
    /// Becomes true only once the CurrentPlatform setter has run.
    /// </summary>
    private bool m_customPlatform = false;

    public FoMPlatformSettings.Platforms CurrentPlatform
    {
        get { return m_currentPlatform; }
        set
        {
            // Refreshes the cached settings right away instead of waiting for the lazy getter, and
            // marks the platform as custom.
            m_currentPlatform = value;
            m_currentPlatformSettings = m_platformSettings.GetPlatformSettings(m_currentPlatform);
            m_customPlatform = true;
        }
    }

    public bool CustomPlatform { get { return m_customPlatform; } }

    

    public static FoMPlatformSettings.Platforms Platform { get { return Instance.CurrentPlatform;  } }

    /// <summary>
    /// Finds the scene's GameManager on first use and caches it. The Unity object check also
    /// triggers a new search after the cached object is destroyed. It returns null when no
    /// GameManager exists.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(GameManager)) as GameManager;
            }
            return instance;
        }
    }

    /// <summary>
    /// Fills manager only while it is still null, scanning all of m_managers without stopping. When
    /// several entries match T, including subclasses since is checks assignability, the last one
    /// wins. With no match the field stays null.
    /// </summary>
    private void GetManager<T>(ref T manager) where T : BaseGameManager
    {
        if (manager==null)
        {
            for (int i = 0; i < m_managers.Length; i++)
            {
                if (m_managers[i] is T)
                {
                    manager = m_managers[i] as T;
                }
            }
        }
    }

    /// <summary>
    /// Order matters here: the platform is detected before BuildManagers and BeginManagers run.
    /// DontDestroyOnLoad keeps this object and its child managers alive across the single-mode
    /// scene load in LoadMenuScene.
    /// </summary>
    public void Awake()
    {
        LevelManager.DisableOcclusion();
        BuildConfig.LoadConfig();

        DontDestroyOnLoad(gameObject);
        m_currentPlatform = FoMPlatformSettings.GetPlatform();

        BuildManagers();

        BeginManagers();
    }

    /// <summary>
    /// Two full passes: every manager's Build finishes before any StartManager runs, so
    /// StartManager code can rely on all managers being built.
    /// </summary>
    private void BeginManagers()
    {
        for (int i = 0; i < m_managers.Length; i++)
        {
            m_managers[i].Build();
        }

        for (int i = 0; i < m_managers.Length; i++)
        {
            m_managers[i].StartManager();
        }
    }

    /// <summary>
    /// When entered through InitializeFromStart, Start skips StartEngine. The managers then get no
    /// PreInit or InitStart until StartEngine is called explicitly.
    /// </summary>
    void Start()
    {
        if (!initializedFromStart)
        {
            StartEngine();
        }
    }

    private void BuildManagers()
    {
        // Called without arguments, GetComponentsInChildren includes this object's own components
        // and skips inactive ones.
        m_managers = GetComponentsInChildren<BaseGameManager>();

        GetManager<PauseManager>(ref m_pauseManager);
        GetManager<SaveGameController>(ref m_saveGameController);
        GetManager<LevelManager>(ref m_levelManager);
        GetManager<ArenaManager>(ref m_arenaManager);
        GetManager<StateManager>(ref m_stateManager);
        GetManager<BattleManager>(ref m_battleManager);
        GetManager<InputManager>(ref m_inputManager);
        GetManager<PlayerManager>(ref m_playerManager);
        GetManager<PartyManager>(ref m_partyManager);
        GetManager<InventoryManager>(ref m_inventoryManager);
        GetManager<EngageManager>(ref m_engageManager);
        GetManager<CameraManager>(ref m_cameraManager);
        GetManager<CameraEffectsManager>(ref m_cameraEffectsManager);
        GetManager<LightManager>(ref m_lightManager);
        GetManager<TeleportManager>(ref m_teleportManager);
        GetManager<HarvestManager>(ref m_harvestManager);
        GetManager<ShopManager>(ref m_shopManager);
        GetManager<CraftingManager>(ref m_craftingManager);
        GetManager<GUIManager>(ref m_gUIManager);
        GetManager<DebugManager>(ref m_debugManager);
        GetManager<DialogManager>(ref m_dialogManager);
        GetManager<TextWindowManager>(ref m_textWindowManager);
        GetManager<LocalizationManager>(ref m_localization);
        GetManager<UtilityTextManager>(ref m_textManager);
        GetManager<AudioManager>(ref m_audioManager);
        GetManager<MusicManager>(ref m_musicManager);
        GetManager<ActionManager>(ref m_actionManager);
        GetManager<InteractiveObjectManager>(ref m_interactiveObjectManager);
        GetManager<ActiveMechanicsManager>(ref m_activeMechanicsManager);
        GetManager<ActionObjectManager>(ref m_actionObjectManager);
        GetManager<ActorManager>(ref m_actorManager);
        GetManager<NPCManager>(ref m_npcManager);
        GetManager<AchievementsManager>(ref m_achievementsManager);
        GetManager<GameEventsManager>(ref m_gameEventsManager);
        GetManager<NewEntryManager>(ref m_newEntryManager);
        GetManager<TutorialRenderer>(ref m_tutorialRenderer);
        GetManager<WarpManager>(ref m_warpManager);
        GetManager<RuneManager>(ref m_runeManager);
        GetManager<BestiaryVisualManager>(ref m_bestiaryManager);
        GetManager<SocialManager>(ref m_socialManager);
        GetManager<StatisticsManager>(ref m_statisticsManager);
        GetManager<JournalManager>(ref m_journalManager);
        GetManager<MapManager>(ref m_mapManager);
        GetManager<SystemPromptsManager>(ref m_systemPromptsManager);
        GetManager<SystemPauseManager>(ref m_systemPauseManager);
        GetManager<GhostManager>(ref m_ghostManager);
        GetManager<FoMDLCManager>(ref m_dLCManager);
        GetManager<SettingsManager>(ref m_settingsManager);
        GetManager<QuestManager>(ref m_questManager);
        GetManager<BoostManager>(ref m_boostManager);
        GetManager<PlayerAbilityManager>(ref m_playerAbilityManager);
        GetManager<TimeManager>(ref m_timeManager);
        GetManager<FoMMemoryManager>(ref m_memoryManager);
    }

    /// <summary>
    /// Marks the entry path and loads the manager scene on top of the current one. The flag is
    /// later passed to LoadStartLevel by NewGameFadeComplete, and it excludes the game from
    /// IsStoryGame.
    /// </summary>
    public static void InitializeFromLevel()
    {
        initializedFromLevel = true;
        SceneManager.LoadScene(m_gameManagerSceneBuildIndex, LoadSceneMode.Additive);
    }

    public static void InitializeFromArena()
    {
        initializedFromArena = true;
        SceneManager.LoadScene(m_gameManagerSceneBuildIndex, LoadSceneMode.Additive);
    }

    /// <summary>
    /// The only asynchronous entry point. It returns the load operation and sets
    /// initializedFromStart, so Start skips StartEngine and InitStartMenu skips its own menu-scene
    /// load.
    /// </summary>
    public static AsyncOperation InitializeFromStart()
    {
        initializedFromStart = true;
        return SceneManager.LoadSceneAsync(m_gameManagerSceneBuildIndex, LoadSceneMode.Additive);
    }

    /// <summary>
    /// loggedOut flows through BeginGame into InitStartMenu, where it decides whether the profile
    /// is reset and reloaded.
    /// </summary>
    public void StartEngine(bool loggedOut = true)
    {
        m_gameSessionID = Guid.NewGuid();

        InitializeStartManagers();
        BeginGame(loggedOut);
    }

    private void BeginGame(bool loggedOut = true)
    {
        InitStartMenu(loggedOut);
    }

    /// <summary>
    /// PreInit runs on every manager before any InitStart. Only after both passes does initialized
    /// become true, which raises OnInitialized.
    /// </summary>
    private void InitializeStartManagers()
    {
        for (int i = 0; i < m_managers.Length; i++)
        {
            m_managers[i].PreInit();
        }

        for (int i = 0; i < m_managers.Length; i++)
        {
            m_managers[i].InitStart();
        }
        
        initialized = true;
    }

    /// <summary>
    /// Load-phase counterpart of InitializeStartManagers, used by NewGameFadeComplete and
    /// DoBeginGameAfterLoading before the level load begins. All InitLoad calls run first, then all
    /// LateInit calls.
    /// </summary>
    private void InitializeManagers()
    {
        for (int i = 0; i < m_managers.Length; i++)
        {
            m_managers[i].InitLoad();
        }

        for (int i = 0; i < m_managers.Length; i++)
        {
            m_managers[i].LateInit();
        }
    }

    private void ManagersLevelLoaded()
    {
        // Runs from LevelLoaded before LevelManager.ActivateLevel.
        for (int i = 0; i < m_managers.Length; i++)
        {
            m_managers[i].LevelLoaded();
        }
    }

    private void ManagersLevelUnLoading()
    {
        // Runs from TriggerLevelLoad after the player and camera are deactivated and before
        // LevelManager.LoadLevel is called.
        for (int i = 0; i < m_managers.Length; i++)
        {
            m_managers[i].LevelUnloading();
        }
    }

    public void InitSettingsLoaded()
    {
        for (int i = 0; i < m_managers.Length; i++)
        {
            m_managers[i].InitLoadSettings();
        }
    }

    private void InitializeBattleTesting()
    {
        // Assigns gameState directly instead of calling StateChange, so managers get no
        // GameStateChanged call for BattleTest. The start camera is expected to hold a
        // BattleCamera, which starts orbiting before BattleManager.InitializeBattleTest runs.
        LevelManager.LoadArena(initializedFromArena);
        CameraManager.ActivateArenaCamera( LevelManager.currentArena.LevelCameras.GetStartCamera() );

        BattleCamera battleCamera = LevelManager.currentArena.LevelCameras.GetStartCamera().m_camera as BattleCamera;
        battleCamera.BeginOrbitCamera();

        BattleManager.InitializeBattleTest();
        gameState = GameState.BattleTest;
    }

    public bool IsBattleTest()
    {
        return gameState == GameState.BattleTest;
    }

    public void StateChange(GameState newState)
    {
        // The state is stored before the broadcast, so a manager reading CurrentGameState inside
        // GameStateChanged sees the new value. Setting the same state again still triggers the
        // broadcast.
        gameState = newState;

        for (int i = 0; i < m_managers.Length; i++)
        {
            m_managers[i].GameStateChanged();
        }
    }

    private void InitStartMenu(bool loggedOut = true)
    {
        // With initializedFromStart set, setup continues at once without loading the menu scene.
        // Otherwise WaitForMenuLoad loads it first.
        if (!initializedFromStart)
        {
            StartCoroutine(WaitForMenuLoad(loggedOut));
        }
        else
        {
            InitStartMenuAfterMenuLoad(loggedOut);
        }
    }

    private IEnumerator WaitForMenuLoad(bool loggedOut)
    {
        // The menu load starts before the loading canvas opens, so the two overlap. If
        // OpenLoadingCanvas returns true, the coroutine waits out the 0.5-second fade before
        // waiting on the load. A null operation from LoadMenuScene makes that yield last one
        // frame.
        AsyncOperation menuLoadingOperation = LoadMenuScene(true);

        if (GUIManager.OpenLoadingCanvas(0.5f, null, true))
        {
            yield return new WaitForSeconds(0.5f);
        }

        yield return menuLoadingOperation;
        InitStartMenuAfterMenuLoad(loggedOut);
    }

    private void InitStartMenuAfterMenuLoad(bool loggedOut = true)
    {
        // Clears initializedFromStart so that later startups take the normal path.
        initializedFromStart = false;

        // With loggedOut, the profile is reset. On platforms without a login requirement it is
        // loaded right away, and its callbacks open the title menu. Otherwise the title menu opens
        // with loadProfile true. Without loggedOut, the title menu opens with both flags false.
        if (loggedOut)
        {
            SaveGame.ResetProfile();

            if (ShouldPreInitProfile())
            {
                SaveGame.LoadProfile(ProfileLoadCompleted, ProfileLoadCanceled);
            }
            else
            {
                StartTitleMenu(true, true);
            }
        }
        else
        {
            StartTitleMenu(false, false);
        }
    }

    private void StartTitleMenu(bool loggedOut, bool loadProfile)
    {
        // When CloseLoadingCanvas returns false, the screen fades in over 1 second; when it
        // returns true, the fade-in is instant (0).
        if (!GUIManager.CloseLoadingCanvas(1f, null))
        {
            CameraEffectsManager.Fade.FadeInScreen(1f);
        }
        else
        {
            CameraEffectsManager.Fade.FadeInScreen(0);
        }
        MusicManager.PlayMainMenu();
        // The state becomes TitleMenu, and managers are notified, before
        // SocialManager.InitTitleMenu runs.
        StateChange(GameState.TitleMenu);
        SocialManager.InitTitleMenu(loggedOut, loadProfile);
    }

    /// <summary>
    /// A completed profile load opens the title menu with loadProfile false.
    /// </summary>
    private void ProfileLoadCompleted()
    {
        StartTitleMenu(true, false);
    }

    /// <summary>
    /// A canceled profile load opens the title menu with loadProfile true, the same as when no
    /// profile was pre-loaded.
    /// </summary>
    private void ProfileLoadCanceled()
    {
        StartTitleMenu(true, true);
    }

    /// <summary>
    /// Pre-loading the profile is allowed only when the platform settings do not require a user
    /// login.
    /// </summary>
    private bool ShouldPreInitProfile()
    {
        return !PlatformSettings.m_requireUserLogin;
    }

    /// <summary>
    /// Loads the database's menu level in single mode, replacing the loaded scenes. Returns the
    /// load operation only when async is true and the level is found; otherwise returns null.
    /// </summary>
    public static AsyncOperation LoadMenuScene(bool async = false)
    {
        LevelInfo sceneInfo = DatabaseLoader.Levels.GetAsset(DatabaseLoader.GlobalSettings.m_menuSceneID);
        if (sceneInfo != null)
        {
            if (async)
            {
                return SceneManager.LoadSceneAsync(sceneInfo.GetLevelIndex());
            }
            else
            {
                SceneManager.LoadScene(sceneInfo.GetLevelIndex());
            }
        }
        return null;
    }

    public void NewGame(bool debug = false)
    {
        // The debug flag is stored first, because IsStoryGame and NewGameFadeComplete read it
        // later.
        initializedAsDebugGame = debug;
        MusicManager.StopMain();
        const float fadeTime = 0.25f;
        GUIManager.OpenLoadingCanvas( fadeTime);
        SocialManager.BeginGame();
        // After a fixed 3-second WaitForSeconds, which depends on Time.timeScale,
        // NewGameFadeComplete is registered to run when the database load completes.
        StartCoroutine(Wait(3, WaitForDatabase));
    }

    private void WaitForDatabase()
    {
        DatabaseLoader.RegisterToLoadComplete(NewGameFadeComplete);
    }

    /// <summary>
    /// The state becomes Playing and SaveGame.NewGame runs before InitializeManagers, so InitLoad
    /// and LateInit come before the start state, the debug setup and the start-level load.
    /// m_startLevel stays true until LevelLoaded clears it.
    /// </summary>
    private void NewGameFadeComplete()
    {
        StateChange(GameState.Playing);
        GUIManager.CloseStartMenu();
        SaveGame.NewGame();

        InitializeManagers();

        if (IsStoryGame)
        {
            StateManager.SetStartState();
        }
        
        if (initializedAsDebugGame)
        {
            InitializeDebugFunctionality();
        }

        m_startLevel = true;
        LevelManager.LoadStartLevel(initializedFromLevel, LevelLoaded);
    }

    /// <summary>
    /// HasCharacter keeps characters already in the party from being added twice. LevelAll runs 20
    /// times, and RestAllCharacters only runs after all of them, followed by the warp state.
    /// </summary>
    void InitializeDebugFunctionality()
    {
        for (int i = 0; i < DatabaseLoader.AchievementSettings.m_partyCharacters.Count; i++)
        {
            if (!PartyManager.HasCharacter(DatabaseLoader.AchievementSettings.m_partyCharacters[i]))
            {
                PartyManager.AddPartyMember(DatabaseLoader.AchievementSettings.m_partyCharacters[i], BattleCharacter.BattleStance.Melee);
            }
        }

        for (int i = 0; i < DatabaseLoader.Friendships.Count; i++)
        {
            PartyManager.AddFriendship(DatabaseLoader.Friendships[i].ID);
        }

        InventoryManager.FillInventory();
        MapManager.DebugUnlockAllMapPoints();
        WarpManager.DebugUnlockAllWarps();
        BestiaryManager.UnlockAll();
        InventoryManager.AddMoney(100000);
        for (int i = 0; i < 20; i++)
        {
            PartyManager.LevelAll();
        }
        PartyManager.RestAllCharacters();
        JournalManager.UnlockAll();
        TutorialRenderer.UnlockAll();

        StateManager.SetWarpState();
    }

    public void BeginLoading(System.Action readyHandler = null)
    {
        const float fadeTime = 0.25f;
        // Opens the loading canvas with a 0.25-second fade and passes readyHandler on to
        // GUIManager.
        GUIManager.OpenLoadingCanvas(fadeTime, readyHandler);
    }

    public void LoadComplete(bool success)
    {
        // Only a successful load continues into the game. On failure nothing here changes state or
        // closes the loading canvas.
        if (success)
        {
            DoBeginGameAfterLoading();
        }
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so the wait depends on Time.timeScale. WaitHelper below
    /// uses real time instead.
    /// </summary>
    private IEnumerator Wait(float time, Action actionAfterWait)
    {
        yield return new WaitForSeconds(time);
        actionAfterWait();
    }

    /// <summary>
    /// Loaded-save counterpart of NewGameFadeComplete: Playing state, then InitLoad and LateInit,
    /// then the level stored in the save's location is loaded with LevelLoaded as the callback.
    /// There is no start-state or debug step, and m_startLevel is not set.
    /// </summary>
    void DoBeginGameAfterLoading()
    {
        StateChange(GameState.Playing);
        SocialManager.BeginGame();
        GUIManager.CloseStartMenu();
        InitializeManagers();
        BaseLevel.LevelID info = new BaseLevel.LevelID(SaveGame.CurrentSave.LocationSave.LevelSave);
        LevelManager.LoadLevel(info, LevelLoaded);
        
    }

    public bool InitBattle(int battleID, BattleModifier modifier, BattleManager.BattleCompleteEvent endCombatEvent = null, bool doTransition = true)
    {
        // Wraps the battle ID and the modifier's intialiseContext in an EngageSetup, then uses the
        // overload below.
        EngageManager.EngageSetup setup = new EngageManager.EngageSetup(battleID, modifier.intialiseContext);
        return InitBattle(setup, endCombatEvent, doTransition);
    }

    public bool InitBattle(EngageManager.EngageSetup setup, BattleManager.BattleCompleteEvent endCombatEvent = null, bool doTransition = true)
    {
        // The state switches to Battle, with managers notified, before the active-battle check. It
        // is therefore Battle even when false is returned because a battle is already running.
        StateChange(GameState.Battle);

        if (!BattleManager.IsBattleActive())
        {
            BattleManager.Init(setup, endCombatEvent, doTransition);
            return true;
        }

        return false;
    }

    public void BattleEnded()
    {
        StateChange(GameState.Playing);

    }

    public void SetPause(PauseManager.PauseLevel pauseLevel)
    {
        // Sends the pause level to every manager in array order.
        for (int i = 0; i < m_managers.Length; i++)
        {
            m_managers[i].Pause(pauseLevel);
        }
    }

    public void TriggerLevel(LevelConnection to, LevelConnection from = null, bool instantLoad = false, bool walking = false)
    {
        // Ignored while another switch is in progress.
        if (!isSwitchingLevel)
        {
            isSwitchingLevel = true;

            // With no origin given, the current level's info becomes the origin of the switch.
            if (from == null)
            {
                from = new LevelConnection(LevelManager.GetCurrentLevel().info);
            }

            LevelManager.SavePortLocation(to.connectToPort);
            m_levelSwitchInfo = new LevelSwitchInfo(from, to);

            savedInfo = to.info;

            // Walking transitions take a Soft pause; all others take a Solid one.
            if (walking)
            {
                PauseManager.RegisterPause(PauseManager.PauseLevel.Soft, this);
            }
            else
            {
                PauseManager.RegisterPause(PauseManager.PauseLevel.Solid, this);
            }

            // A non-instant switch opens the loading canvas with a 0.25-second fade and reaches
            // TriggerLevelLoad through its callback. The exception is a large scene whose music
            // must fade out: it opens the canvas without a callback and goes through
            // WaitForMusicFadeout instead.
            if (!instantLoad)
            {
                float fadeTime = 0.25f;
                if (to.info.DatabaseLevel.m_largeScene)
                {
                    if (MusicManager.ShouldWaitForMusicFadeOut(to.info.DatabaseLevel))
                    {
                        GUIManager.OpenLoadingCanvas(fadeTime);
                        StartCoroutine(WaitForMusicFadeout());
                    }
                    else
                    {
                        GUIManager.OpenLoadingCanvas(fadeTime, TriggerLevelLoad);
                    }
                }
                else
                {
                    GUIManager.OpenLoadingCanvas(fadeTime, TriggerLevelLoad, true);
                }
            }
            else
            {
                TriggerLevelLoad();
            }
        }
    }

    IEnumerator WaitForMusicFadeout()
    {
        // Stops main and ambient music and waits one scaled second before loading.
        MusicManager.StopMain();
        MusicManager.StopAmbient();
        yield return new WaitForSeconds(1);
        TriggerLevelLoad();
    }

    void TriggerLevelLoad()
    {
        // Registers a Solid pause for this object even if TriggerLevel already did. LevelLoaded
        // releases it with RegisterUnPause.
        PauseManager.RegisterPause(PauseManager.PauseLevel.Solid, this);
        PlayerManager.ActivateCharacterState();
        PlayerManager.DeactivatePlayer();
        CameraManager.DeactivateCurrentCamera(false);
        ActiveMechanicsManager.LevelEnded();
        ActionObjectManager.LevelEnded();
        // Player, camera, mechanics and manager teardown all finish before LevelManager.LoadLevel
        // is called. The audio pool is cleaned after the load call is issued.
        ManagersLevelUnLoading();
        LevelManager.LoadLevel(m_levelSwitchInfo, LevelLoaded);
        AudioManager.CleanPool();
    }

    void LevelLoaded()
    {
        ManagersLevelLoaded();
        LevelManager.ActivateLevel();
        // Clears the first-load marker set by NewGameFadeComplete.
        m_startLevel = false;
        PauseManager.RegisterUnPause(this);
        // DoAutoTriggers is always evaluated, and CurrentSequenceType is checked only when it
        // returns true. The fade-in and player activation happen here only when DoAutoTriggers
        // returns false or the sequence is Instant.
        if (!LevelManager.GetCurrentLevel().ActionManager.DoAutoTriggers() || ActionManager.CurrentSequenceType == ActionActivateMultipleActions.ActivationSequence.Instant)
        {
            CameraEffectsManager.Fade.FadeInScreen(0.5f);
            ActivatePlayerAfterLoad();
        }

        GUIManager.CloseLoadingCanvas(0.5f, null);
        // Cleared last, which lets TriggerLevel accept the next switch.
        isSwitchingLevel = false;
    }

    public void LevelLoading()
    {
        for (int i = 0; i < m_managers.Length; i++)
        {
            m_managers[i].LevelLoading();
        }
    }

    void ActivatePlayerAfterLoad()
    {
        // The player is activated, and a checkpoint possibly saved, before any zone-change
        // display.
        ActivateAtSavedConnector();

        if (LevelManager.ZoneChanged)
        {
            GUIManager.DisplayZoneChange(LevelManager.CurrentZone);
        }
    }

    public void ActivateAtSavedConnector()
    {
        PlayerManager.ActivateAtSavedLocation();

        // A checkpoint is saved unless the database level sets dontSaveCheckPoint.
        if (!LevelManager.currentLevel.info.DatabaseLevel.dontSaveCheckPoint)
        {
            SaveGame.SaveCheckPoint();
        }
    }

    public void ResetGame(bool loggedOut = true, bool continued = false)
    {
        // Every manager is Reset before the start phases run again. Running them again sets
        // initialized and raises OnInitialized once more.
        for (int i = 0; i < m_managers.Length; i++)
        {
            m_managers[i].Reset();
        }
        SocialManager.Reset(loggedOut);
        // Only initializedFromLevel is cleared here; the arena and debug flags keep their values.
        initializedFromLevel = false;
        InitializeStartManagers();
        if (continued)
        {
            // With continued, a failed LoadLatestSlot logs a warning and falls back to the menu
            // path.
            if (!SaveGame.LoadLatestSlot())
            {
                Debug.LogWarning("Could not load latest save slot, returning to menu instead");
                BeginGame(loggedOut);
            }
        }
        else
        {
            BeginGame(loggedOut);
        }
    }

    public void Terminate()
    {
        for (int i = 0; i < m_managers.Length; i++)
        {
            m_managers[i].Terminate();
        }
    }

    public void DebugPauseGUI()
    {
        for (int i = 0; i < m_managers.Length; i++)
        {
            m_managers[i].DebugPauseGUI();
        }
    }

    /// <summary>
    /// True for Windows and macOS players and editors and for the Linux player. Any other platform,
    /// including the Linux editor, gives false.
    /// </summary>
    bool CanChooseController(RuntimePlatform platform)
    {
        return platform == RuntimePlatform.OSXPlayer || platform == RuntimePlatform.WindowsPlayer || platform == RuntimePlatform.WindowsEditor ||
            platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxPlayer;
    }

    public static bool CanQuit()
    {
        // Reads the current platform settings through Instance, looking them up on first use.
        return Instance.PlatformSettings.m_quitOptionEnabled;
    }

    public static void Quit()
    {
        // SocialManager.Quit runs before Application.Quit. In the editor, Application.Quit has no
        // effect.
        SocialManager.Quit();
        Application.Quit();
    }

    public static GameVersionType VersionType
    {
        get
        {
            return BuildConfig.VersionType;
        }
    }

    public void StartWaitHelper(float time, System.Action completeHandler)
    {
        StartCoroutine(WaitHelper(time, completeHandler));
    }

    /// <summary>
    /// Uses Time.realtimeSinceStartup, so the wait ignores Time.timeScale. For example, time 2
    /// started at 10.0 s completes on the first frame at or after 12.0 s. A null handler is
    /// allowed.
    /// </summary>
    private IEnumerator WaitHelper(float time, System.Action completeHandler)
    {
        float pauseEndTime = Time.realtimeSinceStartup + time;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return null;
        }
        if (completeHandler != null)
        {
            completeHandler();
        }
    }

    public void FallbackFadeIn()
    {
        CameraEffectsManager.Fade.FadeInScreen();
    }

    public void AsyncLoadHelper<T>(ResourceRequest request, System.Action<T> completeHandler) where T : UnityEngine.Object
    {
        StartCoroutine(AsyncLoad(request, completeHandler));
    }

    /// <summary>
    /// Yields until the request finishes. The asset is cast with as, so a missing asset or one of
    /// another type reaches the handler as null.
    /// </summary>
    private IEnumerator AsyncLoad<T>(ResourceRequest request, System.Action<T> completeHandler) where T : UnityEngine.Object
    {
        yield return request;
        if (completeHandler != null)
        {
            completeHandler(request.asset as T);
        }
    }

    private static bool m_versionNumberLoaded = false;
    private static string m_versionNumber;
    /// <summary>
    /// Reads version.txt from streaming assets once and caches the text as it is, trailing
    /// whitespace included. Exceptions are swallowed. If the file is missing, unreadable or not a
    /// plain file on the platform, the database build version is used instead. Either way the value
    /// is cached, so later file changes are ignored.
    /// </summary>
    public static string GetVersionNumber()
    {
        if (!m_versionNumberLoaded)
        {
            try
            {
                string fileName = Path.Combine(Application.streamingAssetsPath, "version.txt");
                if (File.Exists(fileName))
                {
                    m_versionNumber = File.ReadAllText(fileName);
                    m_versionNumberLoaded = true;
                }
            }
            catch
            { }
            
            if(!m_versionNumberLoaded)
            {
                m_versionNumber = DatabaseLoader.GlobalSettings.m_buildVersion;
                m_versionNumberLoaded = true;
            }
        }
        return m_versionNumber;
    }

    private static bool m_revisionNumberLoaded = false;
    private static int m_revisionNumber;
    /// <summary>
    /// Uses the same caching scheme as GetVersionNumber. int.TryParse accepts surrounding
    /// whitespace, so "1234\n" gives 1234. Text such as "r1234" fails, leaves 0, and then falls
    /// back to the database build revision.
    /// </summary>
    public static int GetRevisionNumber()
    {
        if (!m_revisionNumberLoaded)
        {
            try
            {
                string fileName = Path.Combine(Application.streamingAssetsPath, "revision.txt");
                if (File.Exists(fileName))
                {

                    if(int.TryParse(File.ReadAllText(fileName), out m_revisionNumber))
                    {
                        m_revisionNumberLoaded = true;
                    }

                }
            }
            catch { }

            if(!m_revisionNumberLoaded)
            {
                m_revisionNumber = DatabaseLoader.GlobalSettings.m_buildRevision;
                m_revisionNumberLoaded = true;
            }
        }
        
        return m_revisionNumber;
    }

}
#endregion GameManager

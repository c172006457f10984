/*
 * Holds a whole game's saved state as one serializable object and builds it in one of two ways:
 * with fresh parts for a new game, or by asking each game manager for its current state.
 * DatabaseSaveGame keeps one SaveGameContent as a serialized asset field, which callers can read
 * or replace. SaveGameContent marks every field for both Unity serialization and the runtime
 * serializer, so the same data can travel through either path. Each part is read through a
 * get-only property. Code here assigns the parts only in Default and Save, beyond what a
 * serializer writes, so a content object is built whole and then only read.
 */
using System;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

public class DatabaseSaveGame : BaseAsset {
    /// <summary>
    /// The initializer uses the empty constructor, not Default, so no part is filled in here;
    /// callers wanting a built content object pass one through SetSaveGameContent.
    /// </summary>
    [SerializeField]
    SaveGameContent m_saveGameFile = new SaveGameContent();

    public DatabaseSaveGame() {

    }

    public SaveGameContent SaveGameContent {
        get {
            return m_saveGameFile;
        }
    }

    /// <summary>
    /// Stores the reference itself, so the asset and the caller share one object and later changes
    /// to it show through this asset.
    /// </summary>
    public void SetSaveGameContent(SaveGameContent content) {
        m_saveGameFile = content;
    }
}

/// <summary>
/// Every field below carries both [SerializeField] and [RuntimeSerializeField], so Unity
/// serialization and the runtime serializer both keep it.
/// </summary>
[Serializable]
[RuntimeSerializable(null, true, false)]
public class SaveGameContent {

    [SerializeField]
    [RuntimeSerializeField]
    TutorialSave m_tutorialSave;
    [SerializeField]
    [RuntimeSerializeField]
    StatesSave m_statesSave;
    [SerializeField]
    [RuntimeSerializeField]
    ObjectStatesSave m_objectStatesSave;
    [SerializeField]
    [RuntimeSerializeField]
    OverworldSave m_overworldSave;
    [SerializeField]
    [RuntimeSerializeField]
    LocationSave m_locationSave;
    [SerializeField]
    [RuntimeSerializeField]
    PlayerSave m_playerSave;
    [SerializeField]
    [RuntimeSerializeField]
    InputMapSave m_inputMapSave;
    [SerializeField]
    [RuntimeSerializeField]
    ShopsSave m_shopsSave;
    [SerializeField]
    [RuntimeSerializeField]
    MechanicsSave m_mechanicsSave;
    /// <summary>
    /// Holds the party's state: Save fills it from PartyManager and PartySave exposes it, though
    /// its type is GameSave.
    /// </summary>
    [SerializeField]
    [RuntimeSerializeField]
    GameSave m_partySave;
    [SerializeField]
    [RuntimeSerializeField]
    WarpSave m_warpSave;
    [SerializeField]
    [RuntimeSerializeField]
    StatisticsSave m_statisticsSave;
    [SerializeField]
    [RuntimeSerializeField]
    JournalSave m_journalSave;
    [SerializeField]
    [RuntimeSerializeField]
    AchievementsSave m_achievementsSave;
    [SerializeField]
    [RuntimeSerializeField]
    NewEntriesSave m_newEntriesSave;
    [SerializeField]
    [RuntimeSerializeField]
    QuestSave m_questSave;

    /// <summary>
    /// Records which build produced the content: Default always writes InDev, while Save copies the
    /// running build's GameManager.VersionType.
    /// </summary>
    [SerializeField]
    [RuntimeSerializeField]
    GameManager.GameVersionType m_versionType;


    public SaveGameContent() {

    }


    public TutorialSave Tutorials {
        get {
            return m_tutorialSave;
        }
    }

    public StatesSave StatesSave {
        get {
            return m_statesSave;
        }
    }

    public ObjectStatesSave ObjectStatesSave {
        get {
            return m_objectStatesSave;
        }
    }

    public OverworldSave OverworldSave {
        get {
            return m_overworldSave;
        }
    }

    public LocationSave LocationSave {
        get {
            return m_locationSave;
        }
    }

    public PlayerSave PlayerSave {
        get {
            return m_playerSave;
        }
    }

    public InputMapSave InputMapSave {
        get {
            return m_inputMapSave;
        }
    }

    public ShopsSave ShopsSave {
        get {
            return m_shopsSave;
        }
    }

    public MechanicsSave MechanicsSave {
        get {
            return m_mechanicsSave;
        }
    }

    public GameSave PartySave {
        get {
            return m_partySave;
        }
    }

    public WarpSave WarpSave {
        get {
            return m_warpSave;
        }
    }

    public StatisticsSave StatisticsSave {
        get {
            return m_statisticsSave;
        }
    }

    public JournalSave JournalSave {
        get {
            return m_journalSave;
        }
    }

    public AchievementsSave AchievementsSave {
        get {
            return m_achievementsSave;
        }
    }

    public NewEntriesSave NewEntriesSave {
        get {
            return m_newEntriesSave;
        }
    }

    public QuestSave QuestSave {
        get {
            return m_questSave;
        }
    }

    public GameManager.GameVersionType VersionType {
        get {
            return m_versionType;
        }
    }

    /// <summary>
    /// Builds the starting content for a new game by giving the parts fresh instances with their
    /// constructor defaults, and marks the version InDev whatever build is running.
    /// </summary>
    public static SaveGameContent Default() {
        SaveGameContent content = new SaveGameContent();

        content.m_statesSave = new StatesSave();
        content.m_objectStatesSave = new ObjectStatesSave();
        content.m_overworldSave = new OverworldSave();
        content.m_shopsSave = new ShopsSave();
        content.m_mechanicsSave = new MechanicsSave();

        content.m_partySave = new GameSave();
        content.m_playerSave = new PlayerSave();
        content.m_tutorialSave = new TutorialSave();
        content.m_warpSave = new WarpSave();
        content.m_statisticsSave = new StatisticsSave();
        content.m_journalSave = new JournalSave();
        content.m_locationSave = new LocationSave();
        content.m_achievementsSave = new AchievementsSave();
        content.m_newEntriesSave = new NewEntriesSave();
        content.m_questSave = new QuestSave();
        content.m_versionType = GameManager.GameVersionType.InDev;
        return content;
    }
    /// <summary>
    /// Snapshots the live game by collecting each manager's Save result into a new content object,
    /// so a snapshot taken earlier is not touched by this call.
    /// </summary>
    public static SaveGameContent Save() {
        // Runs before any manager is asked for its state, so whatever SaveCurrentFields writes is
        // already in place when the snapshot below is taken.
        GameManager.HarvestManager.SaveCurrentFields();

        SaveGameContent content = new SaveGameContent();
        content.m_statesSave = GameManager.StateManager.Save();
        content.m_objectStatesSave = GameManager.InteractiveObjectManager.Save();
        content.m_overworldSave = GameManager.MapManager.Save();
        content.m_shopsSave = GameManager.ShopManager.Save();
        content.m_mechanicsSave = GameManager.ActiveMechanicsManager.Save();

        content.m_partySave = GameManager.PartyManager.Save();
        content.m_playerSave = GameManager.PlayerManager.Save();
        content.m_locationSave = GameManager.LevelManager.Save();
        content.m_tutorialSave = GameManager.TutorialRenderer.Save();
        content.m_warpSave = GameManager.WarpManager.Save();
        content.m_statisticsSave = GameManager.StatisticsManager.Save();
        content.m_journalSave = GameManager.JournalManager.Save();
        content.m_achievementsSave = GameManager.AchievementsManager.Save();
        content.m_newEntriesSave = GameManager.NewEntryManager.Save();
        content.m_questSave = GameManager.QuestManager.Save();
        content.m_versionType = GameManager.VersionType;
        return content;
    }
}

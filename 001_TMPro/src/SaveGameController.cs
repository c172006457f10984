/*
 * Coordinates profile, save slots, checkpoints and game loading. A profile is loaded once through
 * the writer, and slots are then read from it, saved into and loaded from. Saving snapshots the
 * game, stamps the file, shows the save indicator and hands serialized bytes to the writer, whose
 * completion callback stops the indicator. Loading records the target file, lets
 * GameManager.BeginLoading decide when DoLoad runs, then deserializes the writer's bytes into
 * mainSave before raising the completion handler and GameManager.LoadComplete. Checkpoints stay in
 * memory. StartManager must run before LoadProfile, and a loaded profile is needed before the slot
 * methods, since they use the writer and currentProfile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SaveGameController : BaseGameManager {

    public delegate void ProfileEvent();
    public delegate void LoadCompleteEvent(bool success);

    public event ProfileEvent m_onProfileLoadedEvent;
    public event ProfileEvent m_onProfileLoadedFailedEvent;
    /// <summary>
    /// Handler for the load in progress; LoadComplete calls it once and then clears it.
    /// </summary>
    event SaveGameController.LoadCompleteEvent m_onLoadComplete;

    /// <summary>
    /// Content of the game in progress: set by NewGame, each save, a successful load and
    /// LoadCheckPoint, and null after a failed load or ResetProfile.
    /// </summary>
    SaveGameContent mainSave;
    /// <summary>
    /// Snapshot from SaveCheckPoint that is never passed to the writer; LoadCurrentGame and
    /// LoadCheckPoint both clear it.
    /// </summary>
    SaveGameContent checkPoint;
    SaveProfileInfo currentProfile;
    /// <summary>
    /// File that later saves and reloads target: set by SaveSlot, NewSave and every LoadGame, and
    /// cleared by NewGame.
    /// </summary>
    SaveFileInfo m_lastUsedSaveFile;
    int m_lastUsedSaveSlot = -1;
    /// <summary>
    /// True when a load targets the file already in use, compared by name; left unchanged when no
    /// file was in use.
    /// </summary>
    bool m_reloaded = false;

    bool m_profileLoaded = false;
    /// <summary>
    /// Kept apart from m_lastUsedSaveFile because DoLoad and LoadGameComplete run later as
    /// callbacks and need the file being loaded.
    /// </summary>
    SaveFileInfo m_currentLoadingSaveFile;
    /// <summary>
    /// False after the profile fails; the save methods then skip the writer but still call their
    /// completion, so the indicator is stopped.
    /// </summary>
    bool m_saveSystemValid = false;

    BaseSaveGameWriter m_saveGameWriter;

    public bool IsProfileLoaded { get { return m_profileLoaded; } }

    /// <summary>
    /// Needs a loaded profile, since ProfileFailed and ResetProfile set currentProfile to null.
    /// </summary>
    public SettingsSave SettingsContent { get { return currentProfile.m_settingsSave; } }
    public bool HasSettingsData { get { return currentProfile.HasSettings; } }
    public override void StartManager() {
        base.StartManager();
        // The writer is created here, so Update, LoadProfile and every save or load depend on
        // StartManager having run.
        m_saveGameWriter = BaseSaveGameWriter.Init();
    }
    public override void InitStart() {
        base.InitStart();
    }

    public override void LateInit() {
        base.LateInit();
        // In a Release build with a demo save in use, asks the achievements manager to validate
        // demo achievements.
        ConvertDemoSave();
    }

    private void ConvertDemoSave() {
        if (GameManager.VersionType == GameManager.GameVersionType.Release) {
            if (HasCurrentSaveFile && CurrentSaveFile.IsDemo) {
                GameManager.AchievementsManager.ValidateDemoAchievements();
            }
        }
    }


    /// <summary>
    /// Ticks the writer each frame; the null check covers frames before StartManager has created
    /// it.
    /// </summary>
    void Update() {
        if (m_saveGameWriter != null) {
            m_saveGameWriter.Update();
        }
    }

    /// <summary>
    /// The handlers are assigned with =, so they replace any earlier subscribers instead of adding
    /// to them; MaxSaveSlots is passed along to the writer.
    /// </summary>
    public void LoadProfile(ProfileEvent profileLoadedHandler, ProfileEvent profileLoadingFailedHandler = null) {
        m_onProfileLoadedEvent = profileLoadedHandler;
        m_onProfileLoadedFailedEvent = profileLoadingFailedHandler;
        m_saveGameWriter.LoadProfile(ProfileLoaded, MaxSaveSlots);
    }

    /// <summary>
    /// A null profile takes the failure path and turns saving off.
    /// </summary>
    void ProfileLoaded(SaveProfileInfo profile) {
        if (profile != null) {

            m_profileLoaded = true;
            m_saveSystemValid = true;

            currentProfile = profile;

            // Settings are announced first, and when the profile has none, SaveSettings writes the
            // current ones at once.
            GameManager.Instance.InitSettingsLoaded();

            if (!currentProfile.HasSettings) {
                SaveSettings();
            }

            if (m_onProfileLoadedEvent != null) {
                m_onProfileLoadedEvent();
            }
        }
        else {
            currentProfile = new SaveProfileInfo("DISABLED");
            m_saveSystemValid = false;
            ProfileFailed();
        }

    }

    void ProfileFailed() {
        m_profileLoaded = false;
        currentProfile = null;
        if (m_onProfileLoadedFailedEvent != null) {
            m_onProfileLoadedFailedEvent();
        }
    }

    public SaveGameContent CurrentSave {
        get {
            return mainSave;
        }
    }


    public SaveGameContent CurrentCheckPoint {
        get {
            return checkPoint;
        }
    }

    public bool HasCurrentSaveFile {
        get {
            return m_lastUsedSaveFile != null;
        }
    }

    public bool Reloaded {
        get {
            return m_reloaded;
        }
    }

    public SaveFileInfo CurrentSaveFile {
        get {
            return m_lastUsedSaveFile;
        }
    }

    /// <summary>
    /// Clears the file in use, so OverwriteCurrent does nothing and LoadLatestSlot returns false
    /// until a slot is saved or loaded.
    /// </summary>
    public void NewGame() {
        m_lastUsedSaveFile = null;
        InitDefaultSaveContent();
    }

    void InitDefaultSaveContent() {
        mainSave = SaveGameContent.Default();
    }

    public void SaveSlot(int index) {
        SaveFileInfo save = GetSaveSlot(index);
        m_lastUsedSaveFile = save;
        SaveGame(save);
    }

    public void OverwriteCurrent() {
        if (m_lastUsedSaveFile != null) {
            SaveGame(m_lastUsedSaveFile);
        }
    }

    /// <summary>
    /// Saves over the newest uncorrupted file; with none yet, makes a new one as NewSave does.
    /// </summary>
    public void Save() {
        SaveFileInfo save = currentProfile.GetLatestSave();
        if (save == null) {
            NewSave();
            return;
        }
        SaveGame(save);
    }


    /// <summary>
    /// True if any registered save is uncorrupted, which is the same condition GetLatestSave needs
    /// to return a file.
    /// </summary>
    public bool CanContinue() {
        return currentProfile.HasValidSaves();
    }

    public bool HasSaves() {
        return currentProfile.HasSaves();
    }

    /// <summary>
    /// Returns null for an index outside 0..Count-1; for example, index 3 with three saves gives
    /// null.
    /// </summary>
    SaveFileInfo GetSaveSlot(int index) {
        List<SaveFileInfo> saves = currentProfile.saves;
        if (index >= 0 && index < saves.Count) {
            return saves[index];
        }
        return null;
    }

    SaveFileInfo CreateNewSave() {
        SaveFileInfo newSave = currentProfile.RegisterNewSave();
        return newSave;
    }

    public bool LoadLatestSlot() {
        if (m_lastUsedSaveFile != null) {
            LoadSave(m_lastUsedSaveFile);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Loads the newest uncorrupted file by time, or returns false without loading when there is
    /// none.
    /// </summary>
    public bool LoadLatestSave(SaveGameController.LoadCompleteEvent completeHandler = null) {
        SaveFileInfo save = currentProfile.GetLatestSave();
        if (save != null) {
            LoadSave(save, completeHandler);
            return true;
        }
        return false;

    }

    /// <summary>
    /// Returns false for corrupted slots and out-of-range indexes; unlike the file-based LoadSave,
    /// it leaves m_reloaded as it was.
    /// </summary>
    public bool LoadSave(int index, LoadCompleteEvent completeHandler = null) {
        SaveFileInfo save = GetSaveSlot(index);
        if (save != null && !save.Corrupted) {
            LoadGame(save, completeHandler);
            return true;
        }
        return false;
    }

    void LoadSave(SaveFileInfo save, LoadCompleteEvent completeHandler = null) {
        if (HasCurrentSaveFile) {
            m_reloaded = m_lastUsedSaveFile.m_name == save.m_name;
        }
        LoadGame(save, completeHandler);
    }

    /// <summary>
    /// Deactivates the player before loading, as a load started from inside gameplay needs.
    /// </summary>
    public void InGameLoadSave(SaveFileInfo save) {
        InGameLoad();
        LoadSave(save);
    }

    public void LoadGameCheckpoint(LoadCompleteEvent completeHandler = null) {
        InGameLoad();
        LoadCheckPoint(completeHandler);
    }

    void InGameLoad() {
        GameManager.PlayerManager.DeactivatePlayer();
    }

    /// <summary>
    /// Keeps mainSave as it is, drops the checkpoint and reports a successful load.
    /// </summary>
    public void LoadCurrentGame(LoadCompleteEvent completeHandler = null) {
        checkPoint = null;
        LoadComplete();
    }

    /// <summary>
    /// mainSave takes whatever checkpoint holds, null included, and the load is reported as
    /// successful.
    /// </summary>
    public void LoadCheckPoint(LoadCompleteEvent completeHandler = null) {
        mainSave = checkPoint;
        checkPoint = null;
        LoadComplete();

    }

    public void SaveCheckPoint() {
        checkPoint = SaveGameContent.Save();
    }

    /// <summary>
    /// The handler is cleared after its one call, so a later checkpoint load, which sets none,
    /// cannot fire it again; GameManager is told every time.
    /// </summary>
    void LoadComplete(bool success = true) {
        if (m_onLoadComplete != null) {
            m_onLoadComplete(success);
            m_onLoadComplete = null;
        }
        GameManager.Instance.LoadComplete(success);
    }

    public void NewSave() {
        SaveFileInfo save = CreateNewSave();
        m_lastUsedSaveFile = save;
        SaveGame(save);
    }

    /// <summary>
    /// The order matters: snapshot into mainSave, then Overwrite stamps time and fresh metadata, so
    /// the metadata serialized next is current; the indicator starts before the writer runs, and
    /// the writer's completion stops it.
    /// </summary>
    void SaveGame(SaveFileInfo save) {
        mainSave = SaveGameContent.Save();

        save.Overwrite();
        BeginSaving();
        SaveGame(mainSave, save, SaveGameCompleted);

    }

    /// <summary>
    /// While saving is off nothing is written, but the completion still runs so the indicator
    /// stops.
    /// </summary>
    void SaveGame(SaveGameContent content, SaveFileInfo save, Action saveGameComplete) {
        if (m_saveSystemValid) {
            byte[] serializedData = RSManager.SerializeToByteArray(content);
            byte[] metaInfoData = RSManager.SerializeToByteArray(save.m_metaInfo);
            m_saveGameWriter.SaveGame(serializedData, metaInfoData, save, saveGameComplete);
        }
        else {
            if (saveGameComplete != null) {
                saveGameComplete();
            }
        }
    }

    /// <summary>
    /// Overwrite captures the current settings, and names them the first time, before they are
    /// serialized.
    /// </summary>
    public void SaveSettings() {
        currentProfile.Overwrite();
        BeginSaving();
        SaveSettings(currentProfile.m_settingsSave, SaveGameCompleted);
    }


    void SaveSettings(SettingsSave content, Action saveSettingsComplete) {
        if (m_saveSystemValid) {
            byte[] serializedData = RSManager.SerializeToByteArray(content);
            m_saveGameWriter.SaveSettings(serializedData, currentProfile, saveSettingsComplete);
        }
        else {
            if (saveSettingsComplete != null) {
                saveSettingsComplete();
            }
        }
    }

    /// <summary>
    /// DisplaySaveIndicator gets true for DisplayWhileSaving and false for DisplayForDefaultTime;
    /// DoNotDisplay shows nothing, yet SaveGameCompleted still calls StopIndicator.
    /// </summary>
    void BeginSaving() {

        switch (GameManager.Instance.PlatformSettings.m_iconSaveType) {
            case FoMPlatformSettings.PlatformSettings.IconSaveType.DoNotDisplay:
            break;
            case FoMPlatformSettings.PlatformSettings.IconSaveType.DisplayForDefaultTime:
            GameManager.GUIManager.DisplaySaveIndicator(false);
            break;
            case FoMPlatformSettings.PlatformSettings.IconSaveType.DisplayWhileSaving:
            GameManager.GUIManager.DisplaySaveIndicator(true);
            break;
        }
        
    }

    void SaveGameCompleted() {
        GameManager.GUIManager.StopIndicator();
    }



    /// <summary>
    /// The read is deferred: BeginLoading receives DoLoad and decides when the writer starts.
    /// </summary>
    void LoadGame(SaveFileInfo save, LoadCompleteEvent loadCompleteHandler) {
        m_lastUsedSaveFile = save;
        m_currentLoadingSaveFile = save;
        m_onLoadComplete = loadCompleteHandler;
        GameManager.Instance.BeginLoading(DoLoad);
    }

    void DoLoad() {
        m_saveGameWriter.LoadGame(m_currentLoadingSaveFile, LoadGameComplete);
    }

    /// <summary>
    /// Null data and a deserialization exception both mark the file corrupted, so GetLatestSave and
    /// LoadSave(int) skip it from then on; content stays null and the load reports failure.
    /// </summary>
    void LoadGameComplete(byte[] data) {
        SaveGameContent content = null;
        if (data != null) {
            try {
                content = RSManager.DeserializeData<SaveGameContent>(data);
            }
            catch {
                m_currentLoadingSaveFile.SetContentCorrupted();
            }
        }
        else {
            Debug.LogError("Save file empty" + m_currentLoadingSaveFile.m_name);
            m_currentLoadingSaveFile.SetContentCorrupted();
        }
        LoadGameContentComplete(content);
    }

    
    /// <summary>
    /// A failed load leaves mainSave null rather than keeping the previous game.
    /// </summary>
    void LoadGameContentComplete(SaveGameContent content) {
        if (content != null) {
            mainSave = content;
            LoadComplete();
        }
        else {
            mainSave = null;
            LoadComplete(false);
        }
    }


    public List<SaveFileInfo> GetSaveList() {
        return currentProfile.saves;
    }

    public SaveFileInfo FindSaveSlot(int slot) {        
        return GetSaveSlot(slot);
    }

    /// <summary>
    /// Keeps the writer and m_lastUsedSaveFile; LoadProfile must run again before the slot methods
    /// are used.
    /// </summary>
    public void ResetProfile() {
        mainSave = null;
        checkPoint = null;
        currentProfile = null;
        m_profileLoaded = false;
        m_lastUsedSaveSlot = -1;
    }

    /// <summary>
    /// A slot setting of zero or less means no limit: 0 slots gives false even with ten saves,
    /// while 3 slots and 3 saves gives true.
    /// </summary>
    public bool IsFull() {
        int slots = MaxSaveSlots;
        return slots > 0 && GetSaveList().Count >= slots;
    }

    public int MaxSaveSlots {
        get {
            return GameManager.Instance.PlatformSettings.m_saveSlots;
        }
    }

    /// <summary>
    /// Names come from the writer; SaveProfileInfo.RegisterNewSave calls this with its current save
    /// count.
    /// </summary>
    public string GenerateSaveName(int index) {
       return m_saveGameWriter.GenerateSaveName(index);
    }
}

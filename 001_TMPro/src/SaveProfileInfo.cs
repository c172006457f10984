/*
 * Holds one profile's list of save files and its settings. Saves are kept in the order they were
 * registered, and a new save is named through the controller from the list's current count. The
 * latest save is chosen by time rather than by list order, and corrupted files are skipped.
 * Settings are held as a deserialized object with a name and a corruption flag, and Overwrite
 * refreshes them from the live game.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveProfileInfo  {


    public string name;
    public List<SaveFileInfo> m_autoSaves = new List<SaveFileInfo>();
    public List<SaveFileInfo> saves = new List<SaveFileInfo>();

    public enum Type {
        Auto, Manual
    }

    public SettingsSave m_settingsSave;

    string m_settingsSaveName;
    bool m_settingsCorrupted;

    public SaveProfileInfo() {
    }

    public SaveProfileInfo(string name) {
        this.name = name;
    }

    public bool HasSettings { get { return m_settingsSave != null; } }
    public string SettingsSaveName { get { return m_settingsSaveName; } }
    public bool SettingsCorrupted { get { return m_settingsCorrupted; } }

    /// <summary>
    /// Defaults to corrupted, so a file registered by name alone cannot be loaded until
    /// SetUnCorrupted is called.
    /// </summary>
    public SaveFileInfo RegisterSave(string name, bool corrupted = true) {
        SaveFileInfo save = new SaveFileInfo(name, corrupted);
        saves.Add(save);

        return save;
    }

    public SaveFileInfo RegisterSave(string name, System.DateTime time) {
        SaveFileInfo save = new SaveFileInfo(name, time);
        saves.Add(save);

        return save;
    }

    /// <summary>
    /// The name index is saves.Count before adding, so with two saves the new one is named for
    /// index 2; it gets the current time and is not corrupted.
    /// </summary>
    public SaveFileInfo RegisterNewSave() {
        string saveName = GenerateSaveName(saves.Count);
        SaveFileInfo newSave = new SaveFileInfo(saveName, System.DateTime.Now);
        saves.Add(newSave);
        return newSave;
    }
    private string GenerateSaveName(int index) {
        return GameManager.SaveGame.GenerateSaveName(index);
    }

    /// <summary>
    /// Sorts a copy newest first (y against x), leaving saves in its own order, then returns the
    /// first uncorrupted file. For example, 10:00 corrupted, 9:00 fine and 8:00 fine gives the 9:00
    /// file; the result is null when the list is empty or all corrupted.
    /// </summary>
    public SaveFileInfo GetLatestSave() {
        if (saves.Count > 0) {
            List<SaveFileInfo> tempList = new List<SaveFileInfo>();
            tempList.AddRange(saves);
            tempList.Sort(delegate (SaveFileInfo x, SaveFileInfo y) {
                return y.Time.CompareTo(x.Time);
            });
            for (int i = 0; i < tempList.Count; ++i) {
                if (!tempList[i].Corrupted) {
                    return tempList[i];
                }
            }
        }
        return null;
    }


    public bool HasSaves() {
        return saves.Count > 0;
    }

    public bool HasValidSaves() {
        for (int i = 0; i < saves.Count; ++i) {
            if (!saves[i].Corrupted) {
                return true;
            }
        }
        return false;
    }

    public void SetSettingsData(bool corrupted) {
        m_settingsCorrupted = corrupted;
    }

    /// <summary>
    /// Null data changes nothing; bad data sets the corruption flag but keeps any earlier settings
    /// and name.
    /// </summary>
    public void SetSettingsData(byte[] data, string name) {
        if (data != null) {
            try {
                m_settingsSave = RSManager.DeserializeData<SettingsSave>(data);
                m_settingsSaveName = name;
                m_settingsCorrupted = false;
            }
            catch {
                m_settingsCorrupted = true;
            }
        }
    }

    /// <summary>
    /// The settings name is set only when no settings exist yet; later calls keep the name already
    /// held.
    /// </summary>
    public void Overwrite() {
        if (!HasSettings) {
            m_settingsSaveName = "Earthlock_Settings";
        }
        m_settingsSave = SettingsSave.Save();
    }

}

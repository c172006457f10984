/*
 * Describes one save file by its name, a timestamp, optional metadata and whether it may be
 * loaded. A file starts either as a bare name with a corruption flag and no time, or with a known
 * time. Metadata set later fills in the time only when none was set, so an explicit time wins.
 * Byte metadata is deserialized, and when platform validation is on, a version mismatch marks the
 * file corrupt, as does any exception during that step. Corrupted is what the profile and
 * controller check before loading a file.
 */
using System;
using UnityEngine;

public class SaveFileInfo {

    public string m_name;
    public DateTime m_time;
    /// <summary>
    /// Tracks whether m_time was set on purpose, since a default DateTime can't be told apart from
    /// a real one.
    /// </summary>
    bool m_timeIsSet = false;
    public SaveFileMetaInfo m_metaInfo;

    bool m_invalid = false;
    bool m_corrupt;

    public SaveFileInfo(string name, bool corrupted) {
        m_name = name;
        m_corrupt = corrupted;
        m_timeIsSet = false;
    }

    public SaveFileInfo(string name, DateTime time) {
        m_name = name;
        SetTime(time);
    }

    #region PROPERTIES

    public DateTime Time {
        get {
            return m_time;
        }
    }

    public bool HasMetaData {
        get {
            return m_metaInfo != null;
        }
    }

    public bool Corrupted {
        get {
            return m_corrupt;
        }
    }

    public bool IsDemo {
        get {
            // False when there is no metadata, so a file without it never counts as a demo save.
            return HasMetaData && m_metaInfo.VersionType == GameManager.GameVersionType.Demo;
        }
    }
    #endregion

    #region METHODS

    public void SetMetaData(string simpleData) {
        m_metaInfo = new SaveFileMetaInfo(simpleData);
        if (!m_timeIsSet) {
            SetTime(m_metaInfo.Time);
        }
    }

    public void SetTime(DateTime time) {
        m_time = time;
        m_timeIsSet = true;
    }

    /// <summary>
    /// Null data leaves the metadata, the time and the corruption flag all unchanged.
    /// </summary>
    public void SetMetaData(byte[] data) {
        if (data != null) {
            try {
                Debug.Log("Deserializing Meta Data: " + data.Length);
                m_metaInfo = RSManager.DeserializeData<SaveFileMetaInfo>(data);
                if (!m_timeIsSet) {
                    Debug.Log("Setting Time");
                    SetTime(m_metaInfo.Time);
                }
                Debug.Log("Meta Data Deserialized");
                // Version checks run only when the platform enables validation; otherwise metadata
                // from any build is accepted.
                if (GameManager.Instance.PlatformSettings.m_validateSaving) {
                    if (!ValidateSaveMetaData()) {
                        m_corrupt = true;
                        m_invalid = false;
                    }
                }
            }
            catch {
                m_corrupt = true;
            }
        }
    }

    /// <summary>
    /// An InDev build accepts every file; otherwise the versions must match, with one allowance: a
    /// Release build also accepts Demo files. Example: a Demo build reading a Release file gets
    /// false.
    /// </summary>
    bool ValidateSaveMetaData() {
        if (GameManager.VersionType == GameManager.GameVersionType.InDev) {
            return true;
        }

        return m_metaInfo.VersionType == GameManager.VersionType ||
                (m_metaInfo.VersionType == GameManager.GameVersionType.Demo && GameManager.VersionType == GameManager.GameVersionType.Release);
    }

    /// <summary>
    /// Stamps the current time and replaces the metadata with a fresh SaveFileMetaInfo.Save
    /// snapshot; the corruption flag is left as it was.
    /// </summary>
    public void Overwrite() {
        SetTime(DateTime.Now);
        m_metaInfo = SaveFileMetaInfo.Save();
    }

    public void SetContentCorrupted() {
        m_corrupt = true;
    }

    public void SetUnCorrupted() {
        m_corrupt = false;
    }
    #endregion
}

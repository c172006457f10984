/*
 * Describes a save slot in one of two forms. The full form comes from the static Save method and
 * records progress, play time, location, version, revision and the current local time. The simple
 * form comes from the string constructor, which parses a details line of the shape GetDetails
 * writes and keeps its three pieces only as text. GetSimpleDetails rebuilds that line from the
 * parsed pieces, and StringLocation looks up a localized name for the stored location text on each
 * read.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

#region Structures
[System.Serializable]
[RuntimeSerializable]
public class SaveFileMetaInfo {
    [SerializeField]
    [RuntimeSerializeField]
    private GameManager.GameVersionType m_versionType;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_revision;
    [SerializeField]
    [RuntimeSerializeField]
    private float m_gameProgress;
    [SerializeField]
    [RuntimeSerializeField]
    private float m_playTime;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_locationID;
    [SerializeField]
    [RuntimeSerializeField]
    private DateTime m_time;
    [SerializeField]
    [RuntimeSerializeField]
    private SaveProfileInfo.Type m_type;

    // Simple save
    private bool m_simpleMetaData;
    private string m_simpleDetails;
    private string m_stringGameProgress;
    private string m_stringPlayTime;
    private string m_stringLocation;

    #region Init
    public SaveFileMetaInfo() { }
    public SaveFileMetaInfo(float progress, float playTime, int locationID, GameManager.GameVersionType versionType, int revision) {
        m_gameProgress = progress;
        m_playTime = playTime;
        m_locationID = locationID;
        m_time = System.DateTime.Now;
        m_versionType = versionType;
        m_revision = revision;

        Debug.Log("Saving Metadata with time: " + m_time.ToString("dd/MM/yy H:mm:ss"));
    }
    public SaveFileMetaInfo(string details) {
        m_simpleMetaData = true;
        m_simpleDetails = details;

        // The pattern matches the GetDetails format. A line such as "Playtime: 3:05 -
        // Gameprogress: 40% - Location: Harbor" gives groups 1 to 3 as "3:05", "40%" and "Harbor",
        // so the percent sign stays in the progress text. Matching ignores case, and if nothing
        // matches the three string fields stay null.
        MatchCollection info = Regex.Matches(details, "Playtime: (.*) - Gameprogress: (.*) - Location: (.*)", RegexOptions.IgnoreCase);

        if (info.Count > 0 && info[0].Groups.Count >= 4) {
            m_stringPlayTime = info[0].Groups[1].Value;
            m_stringGameProgress = info[0].Groups[2].Value;
            m_stringLocation = info[0].Groups[3].Value;
        }

        // The simple form carries no version data of its own, so it is set to the release version
        // type with revision 0.
        m_versionType = GameManager.GameVersionType.Release;
        m_revision = 0;
    }
    #endregion

    #region Properties
    public GameManager.GameVersionType VersionType { get { return m_versionType; } set { m_versionType = value; } }
    public int Revision { get { return m_revision; } }
    public float GameProgress { get { return m_gameProgress; } }
    public float PlayTime { get { return m_playTime; } }
    public TimeSpan PlayTimeSpan { get { return System.TimeSpan.FromSeconds(PlayTime); } }
    public int LocationID { get { return m_locationID; } }
    public DateTime Time { get { return m_time; } }
    public SaveProfileInfo.Type Type { get { return m_type; } }
    public bool SimpleMetaData { get { return m_simpleMetaData; } }
    public string SimpleDetails { get { return m_simpleDetails; } }
    public string StringGameProgress { get { return m_stringGameProgress; } }
    public string StringPlayTime { get { return m_stringPlayTime; } }
    public string StringLocation { get { return GameManager.Localization.FindLocalizationInfo(LocalizationManager.UtilityType.Locations, UtilityLocalizationData.BaseLocalization.Info.Name, m_stringLocation); } }
    #endregion

    #region Interface
    public string GetDetails() {
        var playTime = TimeSpan.FromSeconds(m_playTime);
        // Hours come from TotalHours cast to int, so they are not capped at 24: 90000 seconds
        // gives 25 hours and 0 minutes, written as "25:00". Minutes are padded to two digits.
        var formattedPlayTime = string.Format("{0}:{1:D2}", (int)playTime.TotalHours, playTime.Minutes);
        var levelInfo = DatabaseLoader.Levels.GetAsset(m_locationID);
        // The area name is resolved through the level asset's localization ID rather than through
        // the location ID itself.
        var subarea = GameManager.Localization.GetLocalizationInfo(levelInfo.m_localizationID, LocalizationManager.UtilityType.Locations, UtilityLocalizationData.BaseLocalization.Info.Name, true);
        
        return string.Format("Playtime: {0} - Gameprogress: {1}% - Location: {2}", formattedPlayTime, m_gameProgress, subarea);
    }
    public string GetSimpleDetails() {
        // No percent sign is added here because the parsed progress text already carries it.
        return string.Format("Playtime: {0} - Gameprogress: {1} - Location: {2}", m_stringPlayTime, m_stringGameProgress, m_stringLocation);
    }
    public static SaveFileMetaInfo Save() {
        return new SaveFileMetaInfo(
            GameManager.StatisticsManager.GameProgress.Progress,
            GameManager.StatisticsManager.GlobalStats.TotalGameTime,
            GameManager.LevelManager.CurrentLevelID,
            GameManager.VersionType,
            DatabaseLoader.GlobalSettings.m_buildRevision
        );
    }
    #endregion
}
#endregion

/*
 * Database asset that links a map point ID to a level connection. MapPoint, Level and Zone are
 * looked up again on each access. The warp is valid only when it has a level, a map point and that
 * map point's World. Its name comes from the map point unless m_overrideLocalization selects a
 * Locations entry instead.
 */
using UnityEngine;
using static UtilityLocalizationData;

public class WarpPoint : BaseAsset
{
    public int m_mapPointID;
    public bool m_overrideLocalization;
    public int m_localizationSelection;

    public LevelConnection m_levelConnection = new LevelConnection();

    public DatabaseMapPoint MapPoint
    {
        get { return DatabaseLoader.MapPoints.GetAsset(m_mapPointID); }
    }

    public LevelInfo Level
    {
        get
        {
            if (m_levelConnection.info != null)
            {
                return m_levelConnection.info.DatabaseLevel;
            }

            return null;
        }
    }

    public DatabaseZone Zone
    {
        get
        {
            if (m_levelConnection.info != null && m_levelConnection.info.DatabaseLevel != null)
            {
                return m_levelConnection.info.DatabaseLevel.Zone;
            }

            return null;
        }
    }

    public bool ConnectsTo(BaseLevel.LevelID levelID, int portID)
    {
        // Matches only when both the connected level and the port equal the given values.
        return (m_levelConnection.info == levelID && m_levelConnection.connectToPort == portID);
    }

    public bool IsValid()
    {
        return (this.Level != null && this.MapPoint != null && this.MapPoint.World != null);
    }

    public override LocalizationInfo GetLocalizationSelection(BaseLocalization.Info info)
    {
        if (!m_overrideLocalization)
        {
            return MapPoint.GetLocalizationSelection(info);
        }

        // Uses m_localizationSelection as an index into the Locations utility text in place of the
        // map point's name.
        return new LocalizationInfo(LocalizationManager.UtilityType.Locations, m_localizationSelection, info);
    }
}

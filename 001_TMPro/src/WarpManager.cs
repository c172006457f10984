/*
 * Tracks the warp points the player has activated and the last one used, loads them from a
 * WarpSave and writes them back to one, and builds the entries for a map and warp selection list.
 * Save points are resolved by matching the current level and a port ID against every warp in the
 * database. GetMapWarpList walks the unlocked map points from MapManager. It adds one warp entry
 * for each activated warp at a map point, or a single map entry when there are none.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WarpManager : BaseGameManager
{
    /// <summary>
    /// Wraps either an unlocked map point or an activated warp; m_type records which constructor
    /// built the entry.
    /// </summary>
    public class MapWarpEntry
    {
        public enum Type
        {
            Map,
            Warp
        }

        public Type m_type;

        private DatabaseMapPoint m_databaseMapPoint;
        private WarpPoint m_warpPoint;
        private MapManager.UnlockedMapPoint m_mapPoint;

        /// <summary>
        /// Map entries have no warp point, so CanWarp is false and Name comes from the database map
        /// point.
        /// </summary>
        public MapWarpEntry(MapManager.UnlockedMapPoint mapPoint)
        {
            m_type = Type.Map;
            m_mapPoint = mapPoint;
            m_databaseMapPoint = mapPoint.MapPoint;
        }

        /// <summary>
        /// Warp entries look up the map point's unlock state from MapManager using the warp's own
        /// map point.
        /// </summary>
        public MapWarpEntry(WarpPoint warpPoint)
        {
            m_type = Type.Warp;
            m_warpPoint = warpPoint;
            m_databaseMapPoint = m_warpPoint.MapPoint;
            m_mapPoint = GameManager.MapManager.GetMapPointState(m_databaseMapPoint);
        }

        public bool CanWarp
        {
            get { return m_warpPoint != null; }
        }

        public WarpPoint WarpPoint
        {
            get { return m_warpPoint; }
        }

        public DatabaseMapPoint DatabaseMapPoint
        {
            get { return m_databaseMapPoint; }
        }

        public MapManager.UnlockedMapPoint MapPoint
        {
            get { return m_mapPoint; }
        }

        public LocalizationInfo Name
        {
            get
            {
                if (CanWarp)
                {
                    return m_warpPoint.GetLocalizationSelectionName();
                }

                return m_databaseMapPoint.GetLocalizationSelectionName();
            }
        }

        public bool IsNew()
        {
            // Only map entries consult NewEntryManager; warp entries always report false.
            switch (m_type)
            {
                case Type.Map:
                    return GameManager.NewEntryManager.IsMapPointNew(m_databaseMapPoint.ID);

                case Type.Warp:
                default:
                    return false;
            }
        }
    }


    /// <summary>
    /// Initialised here so that ActivateWarp and Reset work before InitLoad runs. ActivatedWarps
    /// hands out this same list, not a copy.
    /// </summary>
    private List<WarpPoint> m_activatedWarps = new List<WarpPoint>();

    WarpPoint m_lastUsedWarp;


    public List<WarpPoint> ActivatedWarps
    {
        get { return m_activatedWarps; }
    }

    public WarpPoint LastUsedWarp
    {
        get { return m_lastUsedWarp; }
    }

    public override void InitLoad()
    {
        base.InitLoad();
        InitLoad(GameManager.SaveGame.CurrentSave.WarpSave);
    }

    private void InitLoad(WarpSave warpSave)
    {
        m_activatedWarps = new List<WarpPoint>();

        // A save with no content leaves the list empty and leaves m_lastUsedWarp as it was.
        if (warpSave.HasContent)
        {
            LoadActivatedWarps(warpSave.Warps);
            m_lastUsedWarp = DatabaseLoader.Warps.GetAsset(warpSave.LastUsedWarp);
        }
    }

    private void LoadActivatedWarps(int[] warpIDs)
    {
        for (int i = 0; i < warpIDs.Length; i++)
        {
            WarpPoint warp = DatabaseLoader.Warps.GetAsset(warpIDs[i]);

            // IDs that resolve to nothing, or to a warp that fails IsValid, are dropped. Unlike
            // ActivateWarp, this loop does not check for duplicates.
            if (warp != null && warp.IsValid())
            {
                m_activatedWarps.Add(warp);
            }
        }
    }

    public void ActivateSavePoint(int savePointID)
    {
        WarpPoint warp = GetWarpPointCurrentLevel(savePointID);

        if (warp)
        {
            ActivateWarp(warp);
        }
    }

    public void ActivateWarp(WarpPoint warp)
    {
        if (warp != null)
        {
            if (warp.IsValid())
            {
                // Activating a warp that is already listed changes nothing.
                if (!IsActivated(warp))
                {
                    m_activatedWarps.Add(warp);
                }
            }
        }
    }

    public bool IsActivated(WarpPoint warp)
    {
        return m_activatedWarps.Contains(warp);
    }

    public bool IsActivated(DatabaseMapPoint mapPoint)
    {
        return GetWarp(mapPoint) != null;
    }

    public WarpPoint GetWarp(DatabaseMapPoint mapPoint)
    {
        for (int i = 0; i < m_activatedWarps.Count; i++)
        {
            // Warps that override their localization are skipped. A map point therefore counts as
            // activated only through a warp that uses the map point's own name, and the first such
            // warp in activation order is returned.
            if (FoMGUID.IsID(m_activatedWarps[i].m_mapPointID, mapPoint.ID) && !m_activatedWarps[i].m_overrideLocalization)
            {
                return m_activatedWarps[i];
            }
        }

        return null;
    }

    public void UseSavepoint(int savePointID)
    {
        // Set even when no warp matches, in which case it becomes null.
        m_lastUsedWarp = GetWarpPointCurrentLevel(savePointID);
    }

    public void UseWarppoint(WarpPoint warp, LevelConnection localConnection = null)
    {
        m_lastUsedWarp = warp;
        // Records the warp before triggering the level load through its level connection.
        GameManager.Instance.TriggerLevel(warp.m_levelConnection, localConnection, false, false);
    }

    private WarpPoint GetWarpPointCurrentLevel(int savePointID)
    {
        BaseLevel.LevelID info = GameManager.LevelManager.GetCurrentLevel().info;

        return GetWarpPoint(info, savePointID);
    }

    private WarpPoint GetWarpPoint(BaseLevel.LevelID levelID, int savePointID)
    {
        // Returns the first warp in the database whose connection matches both the level and the
        // port. For example, level L with port 3 matches a warp whose connection info equals L and
        // whose connectToPort is 3.
        for (int i = 0; i < DatabaseLoader.Warps.Count; i++)
        {
            if (DatabaseLoader.Warps[i].ConnectsTo(levelID, savePointID))
            {
                return DatabaseLoader.Warps[i];
            }
        }

        return null;
    }

    public WarpSave Save()
    {
        // A save with nothing to record uses the parameterless WarpSave constructor.
        if (m_activatedWarps.Count > 0 || m_lastUsedWarp)
        {
            return new WarpSave(m_activatedWarps, m_lastUsedWarp);
        }

        return new WarpSave();
    }

    public void DebugUnlockAllWarps()
    {
        GenericIDList<WarpPoint> inventory = DatabaseLoader.Warps;

        for (int i = 0; i < inventory.Count; i++)
        {
            ActivateWarp(inventory[i]);
        }
    }




    public List<MapWarpEntry> GetMapWarpList(bool isWarps = false)
    {
        // For example, suppose map point A has two activated warps, B has none but has warps in
        // the database, and C has no warps at all. With isWarps false, the result is [warp A1,
        // warp A2, map B, map C]. With isWarps true, C is left out.
        List<MapManager.UnlockedMapPoint> allUnlockedMapPoints = GameManager.MapManager.GetUnlockedMapPoints();
        List<MapWarpEntry> warpList = new List<MapWarpEntry>();

        for (int i = 0; i < allUnlockedMapPoints.Count; i++)
        {
            List<WarpPoint> points = GetActiveWarpsAtMapPoint(allUnlockedMapPoints[i].MapPoint);

            if (points.Count > 0)
            {
                for (int mapItemIndex = 0; mapItemIndex < points.Count; mapItemIndex++)
                {
                    warpList.Add(new MapWarpEntry(points[mapItemIndex]));
                }
            }
            else if (!isWarps || MapPointHasWarps(allUnlockedMapPoints[i].MapPoint))
            {
                warpList.Add(new MapWarpEntry(allUnlockedMapPoints[i]));
            }
        }

        return warpList;
    }

    private bool MapPointHasWarps(DatabaseMapPoint mapPoint)
    {
        GenericIDList<WarpPoint> inventory = DatabaseLoader.Warps;

        // Checks every warp in the database, not only the activated ones.
        for (int i = 0; i < inventory.Count; i++)
        {
            if (FoMGUID.IsID(mapPoint.ID, inventory[i].m_mapPointID))
            {
                return true;
            }
        }

        return false;
    }

    private List<WarpPoint> GetActiveWarpsAtMapPoint(DatabaseMapPoint unlockedMapPoint)
    {
        List<WarpPoint> warps = new List<WarpPoint>();

        // Unlike GetWarp, this includes warps that override their localization.
        for (int i = 0; i < m_activatedWarps.Count; i++)
        {
            if (FoMGUID.IsID(m_activatedWarps[i].m_mapPointID, unlockedMapPoint.ID))
            {
                warps.Add(m_activatedWarps[i]);
            }
        }

        return warps;
    }

    public override void Reset()
    {
        base.Reset();

        // The list is cleared in place, so callers that hold the list from ActivatedWarps see it
        // emptied.
        m_activatedWarps.Clear();
        m_lastUsedWarp = null;
    }
}

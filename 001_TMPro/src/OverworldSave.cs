/*
 * Saves the overworld's unlocked map points by converting each UnlockedMapPoint in the given list
 * into a MapPointSave.
 */
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

using MapPointInfo = MapManager.UnlockedMapPoint;

[System.Serializable]
[RuntimeSerializable]
public class OverworldSave : BaseSaveObject
{
    #region Fields

    [SerializeField]
    [RuntimeSerializeField]
    private MapPointSave[] m_unlockedMapPoints;

    #endregion


    #region Constructors

    public OverworldSave()
    {
    }

    public OverworldSave(List<MapPointInfo> unlockedMapPoints)
        : base(true)
    {
        // The array is sized from the list's count and filled in list order, so an empty list
        // gives an empty array rather than null.
        m_unlockedMapPoints = new MapPointSave[unlockedMapPoints.Count];
        for (int i = 0; i < unlockedMapPoints.Count; i++)
        {
            m_unlockedMapPoints[i] = new MapPointSave(unlockedMapPoints[i]);
        }
    }

    #endregion


    #region Properties

    public MapPointSave[] UnlockedMapPoints
    {
        get { return m_unlockedMapPoints; }
    }

    #endregion
}

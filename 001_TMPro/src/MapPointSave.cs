/*
 * Saves an unlocked map point as its ID and its state cast to int.
 */
using VoxelBusters.RuntimeSerialization;

using MapPointInfo = MapManager.UnlockedMapPoint;

[System.Serializable]
[RuntimeSerializable]
public class MapPointSave : BaseSaveObject
{
    #region Fields

    [UnityEngine.SerializeField]
    [RuntimeSerializeField]
    private int m_mapPointID;
    [UnityEngine.SerializeField]
    [RuntimeSerializeField]
    private int m_state;

    #endregion

    #region Constructors

    public MapPointSave()
    {
    }

    public MapPointSave(MapPointInfo mapPointInfo)
    {
        m_mapPointID = mapPointInfo.MapPoint.ID;
        // The state is stored as a plain int, so turning it back into its enum is left to whoever
        // reads State.
        m_state = (int)mapPointInfo.State;
    }

    #endregion

    #region Properties

    public int MapPointID { get { return m_mapPointID; } }

    public int State { get { return m_state; } }

    #endregion
}

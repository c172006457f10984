/*
 * Saves the IDs of the given warp points and the ID of the last one used.
 */
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[System.Serializable]
[RuntimeSerializable]
public class WarpSave : BaseSaveObject
{
    #region Fields

    [SerializeField]
    [RuntimeSerializeField]
    private int[] m_warps;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_lastUsedWarp;
    [SerializeField]
    [RuntimeSerializeField]
    private bool m_canWarpToPlumpet;

    #endregion


    #region Constructors

    public WarpSave() { }

    public WarpSave(List<WarpPoint> warps, WarpPoint lastUsedWarp)
        : base(true)
    {
        // Relies on WarpPoint converting to bool. When the conversion gives false, m_lastUsedWarp
        // stays at 0.
        if (lastUsedWarp)
        {
            m_lastUsedWarp = lastUsedWarp.ID;
        }

        // IDs are stored in list order, so warps[i] becomes Warps[i], and an empty list gives an
        // empty array.
        m_warps = new int[warps.Count];
        for (int i = 0; i < warps.Count; i++)
        {
            m_warps[i] = warps[i].ID;
        }
    }

    #endregion


    #region Accessors

    public int[] Warps
    {
        get { return m_warps; }
    }

    public int LastUsedWarp
    {
        get { return m_lastUsedWarp; }
    }

    public bool CanWarpToPlumpet
    {
        get { return m_canWarpToPlumpet; }
    }

    #endregion
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hub world zone
/// </summary>
public class DatabaseZone : BaseAsset
{
    /// <summary>
    /// Values are single bits, so traits can be combined with OR.
    /// </summary>
    public enum ZoneTrait
    {
        None        = 0,
        Temperate   = 1 << 0,
        Cold        = 1 << 1,
        Warm        = 1 << 2,
    }

    public int m_worldID;

    /// <summary>
    /// Units with the following attributes will be affected by global zone weather controls
    /// </summary>
    public ZoneTrait m_traits = ZoneTrait.Temperate;

    /// <summary>
    /// IDs of the map points in this zone; no default is given, so it may be null before
    /// serialization.
    /// </summary>
    public List<int> m_mapPointIDs;

    public DatabaseWorld World { get { return DatabaseLoader.Worlds.GetAsset(m_worldID); } }
}

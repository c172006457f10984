/*
 * Saves two player values, a player value and a crystal charge, passed straight into the
 * constructor.
 */
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[System.Serializable]
[RuntimeSerializable]
public class PlayerSave : BaseSaveObject
{
    #region Fields

    [SerializeField]
    [RuntimeSerializeField]
    private int m_player;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_crystalCharge;

    #endregion
    #region Constructors

    public PlayerSave() { }

    /// <summary>
    /// Both values are stored as given, with no range check, and the base is told the save has
    /// content.
    /// </summary>
    public PlayerSave(int player, int crystalCharge)
        : base(true)
    {
        m_player = player;
        m_crystalCharge = crystalCharge;
    }

    #endregion

    #region Accessors

    public int Player
    {
        get { return m_player; }
    }

    public int CrystalCharge
    {
        get { return m_crystalCharge; }
    }

    #endregion
}

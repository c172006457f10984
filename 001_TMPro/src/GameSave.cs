/*
 * Snapshots the game's eras for saving by wrapping the current era and each inactive era in an
 * EraSave, then flagging the save as having content.
 */
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[System.Serializable]
[RuntimeSerializable]
public class GameSave : BaseSaveObject
{
    #region Fields

    [SerializeField]
    [RuntimeSerializeField]
    private EraSave m_currentEra;
    [SerializeField]
    [RuntimeSerializeField]
    private EraSave[] m_inactiveEras;

    #endregion

    #region Constructors

    public GameSave() { }

    public GameSave(GameEra currentEra, GameEra[] inactiveEras)
        : base(true)
    {
        m_currentEra = new EraSave(currentEra);

        // The inactive array keeps the input's length and order, so index i of InactiveEras
        // matches inactiveEras[i]. A null inactiveEras throws here.
        m_inactiveEras = new EraSave[inactiveEras.Length];
        for (int i = 0; i < m_inactiveEras.Length; i++)
        {
            m_inactiveEras[i] = new EraSave(inactiveEras[i]);
        }
    }

    #endregion

    #region Accessors

    public EraSave CurrentEra
    {
        get { return m_currentEra; }
    }

    public EraSave[] InactiveEras
    {
        get { return m_inactiveEras; }
    }

    #endregion
}

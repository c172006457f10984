/*
 * Records where one state chain stands by copying its chain ID and current state ID from a
 * GameState. The parameterless constructor leaves both at 0 for deserialization.
 */
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[System.Serializable]
[RuntimeSerializable]
public class GameStatesSave : BaseSaveObject
{
    #region Fields

    [SerializeField]
    [RuntimeSerializeField]
    [Database("States/Side/")]
    private int m_stateChainID;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_stateID;

    #endregion


    #region Constructors

    public GameStatesSave() { }

    public GameStatesSave(GameState gameState)
        : base(true)
    {
        m_stateChainID = gameState.m_stateChainID;
        // Only these two ints are stored; nothing else of the GameState is saved.
        m_stateID = gameState.m_stateID;
    }

    #endregion


    #region Accessors

    public int StateChainID
    {
        get { return m_stateChainID; }
    }

    public int StateID
    {
        get { return m_stateID; }
    }

    #endregion
}

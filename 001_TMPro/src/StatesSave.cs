/*
 * Bundles saved state chains and event lists, exposing them by count and index rather than as
 * arrays.
 */
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[System.Serializable]
[RuntimeSerializable]
public class StatesSave : BaseSaveObject
{
    #region Fields

    [UnityEngine.SerializeField]
    [RuntimeSerializeField]
    private GameStatesSave[] m_stateChains;
    [UnityEngine.SerializeField]
    [RuntimeSerializeField]
    private GameEventsSave[] m_eventLists;

    #endregion


    #region Constructors

    public StatesSave() { }

    public StatesSave(GameStatesSave[] stateChains, GameEventsSave[] eventLists)
        : base(true)
    {
        m_stateChains = stateChains;
        m_eventLists = eventLists;
    }

    #endregion


    #region Accessors

    /// <summary>
    /// Reads Length directly, so it throws while the array is null, as it is after the
    /// parameterless constructor until deserialization fills it.
    /// </summary>
    public int StateChainsCount
    {
        get { return m_stateChains.Length; }
    }

    public int EventListsCount
    {
        get { return m_eventLists.Length; }
    }

    /// <summary>
    /// Plain array indexing: valid indexes run from 0 to StateChainsCount - 1, and others throw
    /// IndexOutOfRangeException.
    /// </summary>
    public GameStatesSave GetStateChain(int index)
    {
        return m_stateChains[index];
    }

    public GameEventsSave GetEventsList(int index)
    {
        return m_eventLists[index];
    }

    #endregion
}

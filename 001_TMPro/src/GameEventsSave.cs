/*
 * Captures which events of one event list have fired. The constructor takes the list's ID and the
 * int array from GameEvents.Save(), and marks the save as having content.
 */
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[System.Serializable]
[RuntimeSerializable]
public class GameEventsSave : BaseSaveObject
{
    #region Fields

    [SerializeField]
    [RuntimeSerializeField]
    [Database("States/Events/")]
    private int m_eventListID;
    [SerializeField]
    [RuntimeSerializeField]
    private int[] m_activatedEvents;

    #endregion


    #region Constructors

    public GameEventsSave() { }

    public GameEventsSave(GameEvents gameEvents)
        : base(true)
    {
        m_eventListID = gameEvents.m_eventListID;
        // Stores whatever array Save() returns, as is; its layout is defined by GameEvents.
        m_activatedEvents = gameEvents.Save();
    }

    #endregion


    #region Accessors

    public int EventListID
    {
        get { return m_eventListID; }
    }

    public int[] ActivatedEvents
    {
        get { return m_activatedEvents; }
    }

    #endregion
}

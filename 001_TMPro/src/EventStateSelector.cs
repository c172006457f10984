/*
 * Serializable choice of either a game state or an event to apply. Activate passes its list and
 * element IDs to the StateManager: it sets the state, or switches the event on or off as
 * m_eventEnabled says. The Non type does nothing.
 */
using System;

[Serializable]
public class EventStateSelector
{
    public enum Type
    {
        Non,
        State,
        Event
    }

    /// <summary>
    /// Editor display flag only; it is not serialized, and the copy constructor leaves it out.
    /// </summary>
    [NonSerialized]
    public bool m_foldout;
    public Type m_type;
    public int m_listID;
    public int m_elementID;
    public bool m_eventEnabled = true;

    public EventStateSelector()
    {

    }

    public EventStateSelector(EventStateSelector eventStateSelector)
    {
        m_type = eventStateSelector.m_type;
        m_listID = eventStateSelector.m_listID;
        m_elementID = eventStateSelector.m_elementID;
        m_eventEnabled = eventStateSelector.m_eventEnabled;
    }

    public void Activate(bool temp = false)
    {
        switch (m_type)
        {
            case Type.State:
                GameManager.StateManager.SetState(m_listID, m_elementID);
                break;

            case Type.Event:
                GameManager.StateManager.SetEvent(m_listID, m_elementID, m_eventEnabled, temp);
                break;
        }
    }
}

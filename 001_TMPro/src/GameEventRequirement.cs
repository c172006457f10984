/*
 * Passes when the chosen event in the chosen event list is on, or when it is off if on is false.
 */
using System;

[Serializable]
public class GameEventRequirement : BaseRequirement
{
    public int m_eventsID;
    public int m_eventID;
    public bool on = true;

    public GameEventRequirement()
    {

    }

    public override bool IsActive()
    {
        bool active = GameManager.StateManager.GetEvent(m_eventsID, m_eventID);

        if (!on)
        {
            active = !active;
        }

        return active;
    }
}

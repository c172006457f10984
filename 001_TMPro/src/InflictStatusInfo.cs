/*
 * Pairs a status to inflict with the character that caused it, which may be null. Status forwards
 * to the info's status.
 */
using UnityEngine;

public class InflictStatusInfo
{
    public InflictStatusInfo(AbilityComponent.StatusInfo info) : this(info, null)
    {

    }

    public InflictStatusInfo(AbilityComponent.StatusInfo info, GameCharacter source)
    {
        this.m_info = info;
        this.m_source = source;
    }

    public AbilityComponent.StatusInfo m_info { get; private set; }
    public GameCharacter m_source { get; private set; }

    public ActiveStatus Status
    {
        get { return m_info.Status; }
    }
}

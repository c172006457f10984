/*
 * Requirement list whose entries each check one event's on/off flag.
 */
using System;
using UnityEngine;

[Serializable]
public class GameEventsRequirements : BaseGameRequirements<GameEventRequirement>
{
    public GameEventsRequirements()
    {

    }

}

/*
 * Scene component listing status definitions. Each has a name, a duration rule (end of battle, a
 * fromTurns-toTurns turn range, or until cured) and integer lists for protectedBy and curedBy.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatManager : MonoBehaviour
{
    [System.Serializable]
    public class StatusDuration
    {
        public enum Duration
        {
            EndOfBattle = 0,
            Turns,
            UntilCured,
        }

        public Duration duration;
        public int fromTurns;
        public int toTurns;
    }

    [System.Serializable]
    public class Status
    {
        public string name;
        public StatusDuration duration;

        public List<int> protectedBy;
        public List<int> curedBy;
    }

    public List<Status> statusList;
}

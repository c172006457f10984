/// <summary>
/// The behaviour a critter runs; BaseCritter maps each type to its CritterBehaviour class.
/// </summary>
public enum CritterBehaviourType
{
    None,
    Idle,
    Wander,
    Chase,
    Guard,
    Patrol,
    Follow,
    GoTo,
    FollowTheLeader
}

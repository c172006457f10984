/// <summary>
/// How a battle ended; None while no result is set.
/// </summary>
public enum BattleResult
{
    None,
    Victory,
    Defeat,
    Draw
}

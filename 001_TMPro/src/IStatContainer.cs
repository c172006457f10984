/// <summary>
/// Something that changes a stat value during one pass of StatModSystem's evaluation.
/// </summary>
public interface IStatContainer
{
    int GetModifiedStat(int value, StatModSystem.ModType modType, StatModSystem.ModCategory category, GameCharacter owner);
}

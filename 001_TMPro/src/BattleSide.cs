/// <summary>
/// A side in battle. Enemy and Player keep the order of SlotManager.SlotType (Enemy 0, Player 1);
/// a side is flipped by casting 0 or 1. All stands for both sides.
/// </summary>
public enum BattleSide
{
    Enemy,
    Player,
    All
}

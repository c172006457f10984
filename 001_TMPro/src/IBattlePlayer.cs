/// <summary>
/// One side's controller in a battle: the player's battle controls or an enemy AI. It chooses the
/// ready character's action and reports it through the handler.
/// </summary>
public interface IBattlePlayer
{
    void DoTurn(BattleCharacter character, TurnManager.TurnActionChosen actionChosenHandler);
}

/// <summary>
/// Readies a character at the start of its turn: fires a battle event, regenerates SP, initialises
/// the turn and queues a BattleActionCharacterTurn for it.
/// </summary>
public class BattleActionReadyCharacter : BattleActionCharacter
{
    public BattleActionReadyCharacter(BattleCharacter character)
            : base(character)
    {
    }

    protected override void Execute()
    {
        GameManager.BattleManager.DoBattleEvent(Character);

        Character.RegenSP();
        Character.InitTurn();

		BattleManager.Instance.turnManager.AddAction(new BattleActionCharacterTurn(Character));
	}
}

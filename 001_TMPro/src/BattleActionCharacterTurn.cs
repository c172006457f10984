/// <summary>
/// Opens a character's turn: an active character gets a BattleTaskCharacterTurn, while an inactive
/// one has a BattleActionWait queued instead; m_doTimeout is cleared for this action.
/// </summary>
public class BattleActionCharacterTurn : BattleActionCharacter
{
	public BattleActionCharacterTurn(BattleCharacter character) : base(character)
	{
		m_doTimeout = false;
	}

	protected override void Execute()
	{
		if(Character.IsActive)
		{
			AddNewTask(new BattleTaskCharacterTurn(Character));
		}
		else
		{
			SkipCharacterTurn();
		}
	}

	public void SkipCharacterTurn()
	{
		BattleActionWait waitAction = new BattleActionWait(Character);
		GameManager.BattleManager.turnManager.AddAction(waitAction);
	}
}

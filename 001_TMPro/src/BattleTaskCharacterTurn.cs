public class BattleTaskCharacterTurn : BaseBattleTask
{
	private BattleCharacter m_character;
	
	public BattleTaskCharacterTurn(BattleCharacter character)
	{
		m_character = character;

		// needs to be false because BattleTaskCharacterTurn is not an execution of an ability, but a human player input
		completeIfNoSubTasks = false;
	}
	
	protected override void ExecuteTask()
	{	
		GameManager.BattleManager.visualManager.OnSelectCharacter(m_character);
		// The player's input callback is TaskComplete, so the turn ends only when the player acts.
		GameManager.BattleManager.turnManager.currentPlayer.DoTurn(m_character, TaskComplete);
	}
}

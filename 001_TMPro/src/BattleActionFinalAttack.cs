/// <summary>
/// Takes the final attack ability from the status controller, which also uses it up, and runs it as
/// a targeted ability with null targets so AI targeting chooses them.
/// </summary>
public class BattleActionFinalAttack : BattleActionCharacter
{
	GameStatuses.ActiveStatusController m_controller;

	public BattleActionFinalAttack(BattleCharacter character, GameStatuses.ActiveStatusController controller) : base(character)
	{
		m_controller = controller;
	}

	protected override void Execute ()
	{
		BaseAbility ability = m_controller.GetAndUseFinalAttack();
		AddNewTask(new BattleTaskTargetAbility(Character, ability, null));

	}
}

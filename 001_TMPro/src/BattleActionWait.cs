/// <summary>
/// Passes a character's turn as a Wait utility action, adding the configured waiting SP
/// regeneration to the character and firing a Wait battle event.
/// </summary>
public class BattleActionWait: BattleActionCharacter
{
	public BattleActionWait(BattleCharacter character) : base(character, AbilityManager.UtilityAction.Wait)
	{
	}

	protected override void Execute ()
	{
		// APPLY REGENERATION FOR WAITING
		Character.ModifySP(GlobalSettings.Instance.battle.regeneratedSPFromWaiting);

		GameManager.BattleManager.DoBattleEvent(Character, BattleEvent.ActionEvent.Wait);
	}

	public override string ToString ()
	{
		return "No action!";
	}

	public override bool IsValid()
	{
		return Character != null;
	}
}

/// <summary>
/// Returns a character, and with forceBoth also its friend, from special mode to the previous
/// stance. It ends the friendship's special mode only when that is allowed. Without forceBoth, a
/// friend still in special mode makes Execute return early, so the shared mode stays on.
/// </summary>
public class BattleActionExitSpecialMode : BattleActionCharacter
{
	private bool m_forceBoth;

	public BattleActionExitSpecialMode(BattleCharacter character, bool forceBoth = false) : base(character)
	{
		m_forceBoth = forceBoth;
	}

	protected override void Execute ()
	{
		if(Character.gameCharacter.IsInSpecialMode && Character.IsActive)
		{
			AddNewTask(new BattleTaskStanceTransition(Character, Character.gameCharacter.stances.PreviousStance));
		}

		if(Character.GetFriend().gameCharacter.IsInSpecialMode && Character.GetFriend().IsActive && m_forceBoth)
		{
			AddNewTask(new BattleTaskStanceTransition(Character.GetFriend(), Character.GetFriend().gameCharacter.stances.PreviousStance));
		}

		if(!m_forceBoth && Character.GetFriend().gameCharacter.IsInSpecialMode)
		{
			return;
		}

		Character.GetFriendship().ExitSpecialMode();
	}

	public override bool IsValid()
	{
		if(Character.gameCharacter.IsActive && Character.gameCharacter.IsInSpecialMode || Character.GetFriend().IsActive && Character.GetFriend().gameCharacter.IsInSpecialMode && m_forceBoth)
		{
			return true;
		}

		return false;
	}

}

/*
 * Puts the character's friendship into special mode, moves the character to the special stance and
 * fires a Special event; on completion it queues a fresh turn for the same character.
 */
using UnityEngine;

public class BattleActionEnterSpecialMode : BattleActionCharacter
{
	public BattleActionEnterSpecialMode(BattleCharacter character) : base(character)
	{
	}

	protected override void Execute ()
	{
		Character.GetFriendship().EnterSpecialMode();

		AddNewTask(new BattleTaskStanceTransition(Character, Character.gameCharacter.stances.SpecialStanceIndex));
		GameManager.BattleManager.DoBattleEvent(Character, BattleEvent.ActionEvent.Special);
	}

	public override bool IsValid()
	{
		// Valid only when the character is active and has a living friendship that allows entering
		// special mode.
		return Character.IsActive && Character.HasFriend() && Character.gameCharacter.IsFriendshipAlive() && Character.GetFriendship().CanEnterSpecial();
	}

	protected override void Completed ()
	{
		base.Completed ();

		GameManager.BattleManager.turnManager.AddAction(new BattleActionCharacterTurn(Character));

	}
}

/*
 * Swaps two characters as a Swap utility action: a swap effect plays on each character's current
 * slot, then the party and battle character managers swap them and a Swap event fires.
 */
using UnityEngine;

public class BattleActionSwap : BattleActionCharacter
{	
	private BattleCharacter m_target;

	public BattleActionSwap(BattleCharacter source, BattleCharacter target) : base(source, AbilityManager.UtilityAction.Swap)
	{
		m_target = target;
	}

	protected override void Execute ()
	{
		// The effects are attached to the slot transforms read before the swap, so they play at
		// the original positions.
		AddNewTask(new BattleTaskEffect(DatabaseLoader.GlobalSettings.battle.m_swapEffectID, Character.currentSlot.transform));
		AddNewTask(new BattleTaskEffect(DatabaseLoader.GlobalSettings.battle.m_swapEffectID, m_target.currentSlot.transform));
		GameManager.PartyManager.SwapCharactersDuringBattle(Character.gameCharacter, m_target.gameCharacter);
		GameManager.BattleManager.characterManager.SwapCharacters(Character, m_target);
		GameManager.BattleManager.DoBattleEvent(Character, BattleEvent.ActionEvent.Swap);
	}

	public override string ToString ()
	{
		return Character.Name + " Swapping with " + m_target.Name;
	}

	public override bool IsValid()
	{
		return Character != null && m_target != null;
	}
}

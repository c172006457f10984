/*
 * Queues a stance transition for a character and fires a Stance battle event; the cost comes from
 * the Stance utility action or from an explicit cost.
 */
using UnityEngine;

public class BattleActionChangeStance : BattleActionCharacter
{
	int stanceIndex;
	int prevStance;

	GameStance m_gameStance;

	public BattleActionChangeStance(BattleCharacter character, int stanceIndex) : base(character, AbilityManager.UtilityAction.Stance)
	{
		this.stanceIndex = stanceIndex;
		// The current stance is captured at construction, before any transition, so ToString can
		// show the old index next to the new one.
		prevStance = character.Stance;
	}

	public BattleActionChangeStance(BattleCharacter character, GameStance stance) : base(character, AbilityManager.UtilityAction.Stance)
	{
		m_gameStance = stance;
	}

	public BattleActionChangeStance(BattleCharacter character, GameStance stance, ActionCost cost) : base(character, cost)
	{
		m_gameStance = stance;
	}

	protected override void Execute ()
	{
		// A GameStance given to a constructor takes priority; otherwise the index from the integer
		// constructor is used.
		if(m_gameStance != null)
		{
			AddNewTask(new BattleTaskStanceTransition(Character, m_gameStance));
		}
		else
		{
			AddNewTask(new BattleTaskStanceTransition(Character, stanceIndex));
		}
		
		GameManager.BattleManager.DoBattleEvent(Character, BattleEvent.ActionEvent.Stance);
	}

	public override string ToString ()
	{
		return string.Format("{0}: move : {1} -> {2}", Character, prevStance, stanceIndex);
	}

	public override bool IsValid()
	{
		return Character != null && !Character.IsDead;
	}
}

/*
 * Payload handed to battle-event listeners: a main event kind plus actor, ability, hit result,
 * target results and targets, filled according to the kind.
 */
using System.Collections.Generic;

[System.Serializable]
public class BattleModifier
{
    public TurnQueueManager.BattleInitialiseContext intialiseContext;
}

public class BattleEvent
{
	public MainEvent mainEvent;
    public ActionEvent actionEvent;
    public BattleCharacter character;
    public BaseAbility ability;
	public AbilityResult result;
	public BattleTaskTargetAbility.TargetResults targetResults;
	public List<BattleCharacter> targets;

    public bool m_doUpdateGUI = true;

    /// <summary>
    /// Values are distinct bits, so several can be combined into one mask.
    /// </summary>
    public enum MainEvent
    {
        Begun = 1 << 0,
        Finished = 1 << 1,
        Action_Performed = 1 << 2,
        Action_Hit = 1 << 3,
        Character_Ready = 1 << 4,
        Ability_Ready = 1 << 5,
    }

    public enum ActionEvent
    {
        Wait = 1 << 0,
        Stance = 1 << 1,
        Ability = 1 << 2,
        Swap = 1 << 3,
        Special = 1 << 4,
        /// <summary>
        /// All sets all five action bits, so a mask test against it matches any action kind.
        /// </summary>
        All = Wait | Stance | Ability | Swap | Special
    }
}

/// <summary>
/// Base for actions owned by one battle character: each constructor resolves a time cost once, up
/// front, and Continued charges that stored value to the character. The cost is looked up in
/// layers. The character's statuses may first override which cost type applies, then what value a
/// cost type is worth, with the global action settings as the fallback at each step. A constructor
/// that takes only the character leaves the cost at zero.
/// </summary>
public abstract class BattleActionCharacter : BattleAction
{
	private BattleCharacter m_character;

	private float m_actionCostValue = 0.0f;


	public BattleActionCharacter(BattleCharacter character)
	{
		m_character = character;
	}

	public BattleActionCharacter(BattleCharacter character, ActionCost cost) : this(character)
	{
		m_actionCostValue = GetCost (character, cost);
	}

	public BattleActionCharacter(BattleCharacter character, AbilityManager.UtilityAction utilityAction) : this(character)
	{
		m_actionCostValue = GetUtilityCost(character, utilityAction);
	}

	public BattleActionCharacter(BattleCharacter character, BaseAbility ability) : this(character)
	{
		m_actionCostValue = GetAbilityCost(character, ability);
	}


	public BattleCharacter Character
	{
		get{ return m_character; }
	}

	protected override void Execute ()
	{

	}

	protected override void Continued ()
	{
		m_character.ConsumeActionCost (m_actionCostValue);
	}

	/// <summary>
	/// For utility actions a status may remap the action to another cost type, else the global
	/// settings pick one; the value then goes through the utility-specific override before the
	/// general one.
	/// </summary>
	private float GetUtilityCost(BattleCharacter character, AbilityManager.UtilityAction utilityAction)
	{
		ActionCost actionCost = ActionCost.Non;
		if (!character.gameCharacter.statuses.GetUtilityCost (utilityAction, out actionCost))
		{
			actionCost = GlobalSettings.Instance.battle.m_actionSettings.GetCostType(utilityAction);
		}

		return GetActionUtilityCost(character, actionCost);
	}

	private float GetActionUtilityCost(BattleCharacter character, ActionCost actionCost)
	{
		float actionValue = 0;
		if (!character.gameCharacter.statuses.GetActionUtilityCost (actionCost, out actionValue))
		{
			actionValue = GetCost (character, actionCost);
		}
		return actionValue;
	}


	/// <summary>
	/// Ability costs go through GetActionAbilityCost, so an ability-cost status override
	/// applies to abilities.
	/// </summary>
	private float GetAbilityCost(BattleCharacter character, BaseAbility ability)
	{
		ActionCost actionCost = ActionCost.Non;
		if (!character.gameCharacter.statuses.GetAbilityCost (ability.ID, out actionCost))
		{
			actionCost = ability.m_timeCost;
		}

		return GetActionAbilityCost(character, actionCost);
	}

	private float GetActionAbilityCost(BattleCharacter character, ActionCost actionCost)
	{
		float actionValue = 0;
		if (!character.gameCharacter.statuses.GetActionAbilityCost (actionCost, out actionValue))
		{
			actionValue = GetCost (character, actionCost);
		}
		return actionValue;
	}

	/// <summary>
	/// Last layer of every value lookup: a status-supplied value for the cost type wins, otherwise
	/// the global settings value is used.
	/// </summary>
	private float GetCost(BattleCharacter character,  ActionCost actionCost)
	{
		float actionValue = 0;
		if (!character.gameCharacter.statuses.GetActionCost (actionCost, out actionValue))
		{
			actionValue = GlobalSettings.Instance.battle.m_actionSettings.GetCost (actionCost);
		}
		return actionValue;
	}

	// DEBUG
	public override void OnDebugGUILight ()
	{
		UnityEngine.GUILayout.Label(string.Format("{0}: {1}", GetType().Name, Character.Name));
	}
}

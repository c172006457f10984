/*
 * Groups five kinds of game requirement that together gate an action.
 */
using System;

[Serializable]
public class ActionRequirement
{
	public GameStatesRequirements stateRequirements = new GameStatesRequirements ();
	public GameEventsRequirements eventRequirements = new GameEventsRequirements ();
	public GameItemRequirements itemRequirements = new GameItemRequirements ();
	public PlayerRequirements playerRequirements = new PlayerRequirements ();
	public QuestsRequirements questRequirements = new QuestsRequirements ();

	[NonSerialized]
	public bool foldout = true;

	public bool IsRequirementMet ()
	{
		// Met only when all five are active; evaluation stops at the first that is not.
		return  stateRequirements.IsActive () && 
			eventRequirements.IsActive () && 
			itemRequirements.IsActive() && 
			playerRequirements.IsActive () && 
			questRequirements.IsActive();
	}

	public bool HasRequirements()
	{
		// True when at least one group has a requirement set, so an all-empty requirement reports
		// false.
		return stateRequirements.HasRequirements() ||
			   eventRequirements.HasRequirements() ||
			   itemRequirements.HasRequirements() ||
			   playerRequirements.HasRequirements() ||
			   questRequirements.HasRequirements();
	}
}

/*
 * Applies m_scenario to the current level's lights and ends at once. The field is private but
 * serialized, so it is set in the inspector.
 */
using UnityEngine;

[ActionAttribute(Action="Level/Set Lighting Scenario", Type = ActionAttribute.ActionType.Object)] 
public class ActionSetLightingScenario : ActionBase
{
    [SerializeField]
    LightingScenario m_scenario;

	protected override void Activate()
	{
		GameManager.LevelManager.GetCurrentLevel().LevelLights.SetLightingScenario( m_scenario );
		EndAction();
	}
}

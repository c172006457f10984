/*
 * Triggers a level change along connection and ends immediately. The third argument passed is the
 * inverse of m_openLoadingScreen.
 */
using UnityEngine;

[ActionAttribute(Action="Scene/Go to Scene", Type = ActionAttribute.ActionType.Script)] 
public class ActionScene : ActionBase
{
    [SerializeField]
    public LevelConnection connection = new LevelConnection();

    public bool m_openLoadingScreen = true;

	protected override void Activate()
	{
        GameManager.Instance.TriggerLevel(connection, null, !m_openLoadingScreen, false);
		EndAction();
	}
}

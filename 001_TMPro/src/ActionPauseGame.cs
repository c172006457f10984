using UnityEngine;

/// <summary>
/// Pauses or unpauses with the action manager as owner.
/// </summary>
[ActionAttribute(Action="Player/Pause", Type = ActionAttribute.ActionType.Script)] 
public class ActionPauseGame : ActionBase
{
    public enum PauseType
    {
        Pause,
        UnPause
    }

    public PauseType pauseType = PauseType.Pause;

    public PauseManager.PauseLevel m_actionPauseLevel = PauseManager.PauseLevel.Solid;


	/// <summary>
	/// EndAction is called once the pause or unpause is registered, so the step ends here.
	/// </summary>
	protected override void Activate()
	{
	    switch (pauseType)
	    {
            case PauseType.Pause:
                // The action manager is passed as the pause owner so the matching unpause can
                // release it.
                GameManager.PauseManager.RegisterPause(m_actionPauseLevel, GameManager.ActionManager);
                break;

            case PauseType.UnPause:
                GameManager.PauseManager.RegisterUnPause(GameManager.ActionManager);
                break;
	    }

	    EndAction();
	}
}

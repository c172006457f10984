/*
 * Runs a scene activator by its ID and passes EndAction on, so the action completes when the
 * action manager calls back.
 */
using UnityEngine;

[ActionAttribute("Actions/Activate Scene Activator", ActionAttribute.ActionType.Normal | ActionAttribute.ActionType.Local | ActionAttribute.ActionType.Sequence)]
public class ActionActivateSceneActivator : ActionBase
{
    [SerializeField, SceneActivatorID]
    private int m_activatorID;

    protected override void Activate()
    {
        GameManager.ActionManager.ActivateActivator(m_activatorID, EndAction);
    }
}

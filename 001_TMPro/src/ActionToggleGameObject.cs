/*
 * Resolves an ActionToggleObject from m_toggleObject or objectID, applies On, Off or Toggle
 * through ActivateToggle, and ends at once. That object's GameObject is the action's inherited
 * object.
 */
using UnityEngine;

[ActionAttribute(Action="Toggle GameObject", Type = ActionAttribute.ActionType.Object)] 
public class ActionToggleGameObject : ActionBase
{
    public enum ToggleType
    {
        On,
        Off,
        Toggle
    }

    public ActionToggleObject m_toggleObject;

    public ToggleType toggleType = ToggleType.On;

    public int objectID = -1;


	protected override void Activate()
	{
        ActionToggleObject obj = GetActionObject<ActionToggleObject>(m_toggleObject, objectID);
        obj.ActivateToggle(toggleType);
        
		EndAction();
	}

    public override bool CanInherit()
    {
        return true;
    }

    public override GameObject GetInheritedObject()
    {
        // Repeats the lookup from Activate, so this returns null when neither the reference nor
        // the ID resolves.
        ActionToggleObject obj = GetActionObject<ActionToggleObject>(m_toggleObject, objectID);

        if (obj)
            return obj.gameObject;

        return null;
    }
}

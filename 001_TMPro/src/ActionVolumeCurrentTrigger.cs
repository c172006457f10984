/*
 * Player volume that also activates the ActionBaseObject on this object, or failing that on a
 * child, whichever way the dual trigger fired, before the volume's own On or Off list.
 */
using UnityEngine;

// Same as the ActionVolumeTrigger but also triggers the current action object
public class ActionVolumeCurrentTrigger : ActionVolumeTrigger
{
    protected override void TriggerActiveChildActions()
    {
        ActionBaseObject baseObject = GetCurrent();

        if (baseObject)
        {
            ActivateAction(baseObject);
        }

        base.TriggerActiveChildActions();
    }

    ActionBaseObject GetCurrent()
    {
        ActionBaseObject current = GetComponent<ActionBaseObject>();

        // A child is searched only when this object has no ActionBaseObject.
        if (!current)
        {
            current = GetComponentInChildren<ActionBaseObject>();
        }

        return current;
    }
}

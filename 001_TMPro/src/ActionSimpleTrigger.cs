/*
 * Trigger with a single outcome: when fired, it activates every id in actionsActivate and then
 * runs the base actions.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionSimpleTrigger : ActionBaseTrigger 
{
    public List<int> actionsActivate = new List<int>();

    protected override void TriggerActiveChildActions()
    {
        ActivateActivators(actionsActivate);
        base.TriggerActiveChildActions();
    }
}

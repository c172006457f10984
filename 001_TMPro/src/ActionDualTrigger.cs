/*
 * Base for triggers with two outcomes. TriggerOn and TriggerOff record which one fired and then
 * start the shared trigger flow, whose activation step activates actionsActivateOn or
 * actionsActivateOff before the base actions.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * In = forward
 * out = backwards
 * */

public abstract class ActionDualTrigger : ActionBaseTrigger
{
    public List<int> actionsActivateOn= new List<int>();//In
    public List<int> actionsActivateOff = new List<int>(); //Out

    enum Type { On, Off }
    Type triggeredType;

    public void TriggerOff()
    {
        // triggeredType must be set before Trigger, because the activation step reads it to choose
        // the list.
        triggeredType = Type.Off;
        Trigger();
    }

    public void TriggerOn()
    {
        triggeredType = Type.On;
        Trigger();
    }

    protected override void TriggerActiveChildActions()
    {
        ActivateActivators(GetObjects(triggeredType));
        base.TriggerActiveChildActions();
    }

    List<int> GetObjects(Type type)
    {
        switch (triggeredType)
        {
            case Type.On:
                return actionsActivateOn;
            case Type.Off:
                return actionsActivateOff;
        }

        return new List<int>();
    }
}

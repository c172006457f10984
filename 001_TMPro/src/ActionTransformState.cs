/*
 * Sends an ActionTransformStateObject to state stateID and waits for the duration that call
 * returns, timed in Update from the activation time. With no object found, it ends at once. The
 * object's GameObject is the inherited object.
 */
using UnityEngine;

[ActionAttribute(Action="Movement/Transform State", Type = ActionAttribute.ActionType.Object)] 
[System.Serializable]
public class ActionTransformState : ActionBase
{
    public ActionTransformStateObject m_transformObject;

    public int transformID = -1;
    public int stateID = -1;

    float time = 0.0f;
    float actionTimer = 0;


    protected override void Activate()
    {
        actionTimer = Time.time;

        ActionTransformStateObject obj = 
            GetActionObject<ActionTransformStateObject>(m_transformObject, transformID);

        if (obj)
        {
            // Example: activated at 2.0 s with a return value of 0.75, the action ends on the
            // first Update at or after 2.75 s. A return of 0 ends it on the next Update.
            time = obj.ActivateTransformState(stateID);
        }

        else
        {
            EndAction();
        }
    }

    public override void Update()
    {
        if (actionTimer + time <= Time.time)
        {
            EndAction();
        }
    }

    public override bool CanInherit()
    {
        return true;
    }

    public override GameObject GetInheritedObject()
    {
        ActionTransformStateObject obj = 
           GetActionObject<ActionTransformStateObject>(m_transformObject, transformID);

        if (obj)
            return obj.gameObject;

        return null;
    }
}

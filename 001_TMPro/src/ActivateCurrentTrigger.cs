/*
 * Interaction trigger aimed at one action object. It is interactable only when such an object is
 * found and can activate, and firing activates that object, then m_actionsActivate, then the base
 * actions.
 */
using UnityEngine;
using System.Collections.Generic;

// Same as the Activate trigger but action is only activated for the current action object
public class ActivateCurrentTrigger : ActivateBaseTrigger 
{
    public List<int> m_actionsActivate = new List<int>();

    protected override bool CanInteract()
    {
        ActionBaseObject mObj = GetCurrent();
        return mObj && mObj.CanActivate();
    }

    protected override void TriggerActiveChildActions()
    {
        ActionBaseObject mObj = GetCurrent();

        if(mObj)
        {
            ActivateAction(mObj);
        }

        ActivateActivators(m_actionsActivate);
        base.TriggerActiveChildActions();
    }

    /// <summary>
    /// Returns the first ActionBaseObject on this object that is not a SavePointLevelConnector,
    /// then the first such one in children, or null when none exists.
    /// </summary>
    ActionBaseObject GetCurrent()
    {
        ActionBaseObject[] returns = GetComponents<ActionBaseObject>();

        for (int i = 0; i < returns.Length; i++)
        {
            if (!(returns[i] is SavePointLevelConnector))
            {
                return returns[i];
            }
        }

        // GetComponentsInChildren also returns this object's own components, which were already
        // rejected above.
        returns = GetComponentsInChildren<ActionBaseObject>();

        for (int i = 0; i < returns.Length; i++)
        {
            if (!(returns[i] is SavePointLevelConnector))
            {
                return returns[i];
            }
        }

        return null;
    }
}

/*
 * Hands the listed activator IDs to the action manager with EndAction as the callback, so the
 * manager decides when this action completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Timers;

[System.Serializable]
[ActionAttribute("Actions/Activate Actions")]
public class ActionActivateActions : ActionBase
{
    public List<int> m_activators = new List<int>();
    protected override void Activate()
    {
        GameManager.ActionManager.ActivateActivators(m_activators, EndAction);
    }
}

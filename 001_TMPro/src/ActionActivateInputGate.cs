/*
 * Changes one input gate of a chosen activator by opening, closing or flipping it, and can then
 * run that activator at once. When it runs, EndAction is passed along, so this action finishes
 * with the activator; otherwise it finishes straight away.
 */
using UnityEngine;

[System.Serializable]
[ActionAttribute("Actions/Activate Gate Input")]
public class ActionActivateInputGate : ActionBase
{
    public enum ToggleActivationType
    {
        Activate,
        Deactivate,
        Toggle
    }

    public BaseAction m_activator;
    public int m_gateIndex;
    public ToggleActivationType m_toggleActivationType = ToggleActivationType.Activate;
    public bool m_tryActivateActionAfterInput = false;

    protected override void Activate()
    {
        switch (m_toggleActivationType)
        {
            case ToggleActivationType.Activate:
                {
                    m_activator.ActivateInput(m_gateIndex);
                    break;
                }
            case ToggleActivationType.Deactivate:
                {
                    m_activator.DeactivateInput(m_gateIndex);
                    break;
                }
            case ToggleActivationType.Toggle:
                {
                    m_activator.ToggleInput(m_gateIndex);
                    break;
                }
        }

        // Example: with the flag set and CanActivate true after the gate change, completion waits
        // on the activator. If CanActivate is false, or the flag is off, the action just ends.
        if (m_tryActivateActionAfterInput && m_activator.CanActivate())
        {
            GameManager.ActionManager.ActivateAction(m_activator, EndAction);
        }
        else
        {
            EndAction();
        }
    }
}

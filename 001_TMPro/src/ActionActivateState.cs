/*
 * Sets a state within a side chain through the state manager, then ends straight away. Both IDs
 * are passed as stored.
 */
using UnityEngine;

[ActionAttribute("States/Activate State", ActionAttribute.ActionType.Normal | ActionAttribute.ActionType.Local | ActionAttribute.ActionType.Sequence)]
public class ActionActivateState : ActionBase
{
    public int stateSideChainID;
    public int stateID;

    protected override void Activate()
    {
        GameManager.StateManager.SetState(stateSideChainID, stateID);

        EndAction();
    }
}

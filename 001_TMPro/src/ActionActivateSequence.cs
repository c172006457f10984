/*
 * Starts an action sequence by ID on the current level and ends at once, without waiting for that
 * sequence.
 */
using UnityEngine;

[System.Serializable]
[ActionAttribute("Actions/Activate Sequence")]
public class ActionActivateSequence : ActionBase
{
    public int sequence = -1;

    protected override void Activate()
    {
        GameManager.LevelManager.GetCurrentLevel().ActionManager.ActivateActionSequence(sequence);

        EndAction();
    }
}

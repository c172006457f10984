/*
 * Fires an event trigger by ID, but only when the current level matches the configured level.
 * Otherwise nothing fires. EndAction runs right away in every case, without waiting on the
 * trigger.
 */
using UnityEngine;

[ActionAttribute("Activate Event Trigger")]
public class ActionActivateEventTrigger : ActionBase
{
    public BaseLevel.LevelID level = new BaseLevel.LevelID(BaseLevel.LevelID.LevelType.Level);
    public int triggerID = -1;

    protected override void Activate()
    {
        GameLevel currentLevel = GameManager.LevelManager.GetCurrentLevel();

        if (currentLevel.info == level)
        {
            ActionEventTrigger trigger = AssetUtility.Managers.GetActionManager().GetEventTrigger(triggerID);

            if (trigger)
            {
                trigger.Trigger();
            }
        }

        EndAction();
    }
}

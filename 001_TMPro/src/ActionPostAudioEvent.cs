/*
 * Posts a Fabric audio event through the audio manager and ends immediately. The event is attached
 * to actionAudioParent when one is set, and is posted without a parent otherwise. TriggerEvent is
 * public, so the event can also be fired outside Activate. The parent is the action's inherited
 * object.
 */
using UnityEngine;

[ActionAttribute(Action="Audio/Post Audio Event", Type = ActionAttribute.ActionType.Script)] 
public class ActionPostAudioEvent : ActionBase
{
    public int actionAudioID = 0;
    public int actionAudioObjectID = 0;
    public GameObject actionAudioParent = null;
    public Fabric.EventAction eventAction = Fabric.EventAction.PlaySound;
    
    protected override void Activate()
    {
        TriggerEvent();
        EndAction();
    }

    public void TriggerEvent()
    {
        if (actionAudioParent)
        {
            GameManager.AudioManager.DoAudioAction(actionAudioID, eventAction, actionAudioParent);
        }

        else
        {
            GameManager.AudioManager.DoAudioAction(actionAudioID, eventAction);
        }
    }

    public override bool CanInherit()
    {
        return true;
    }

    public override GameObject GetInheritedObject()
    {
        return actionAudioParent;
    }
}

/*
 * Trigger on an NPC's own GameObject; it is interactable only while that NPC has dialogue, and
 * firing activates the NPC as an action before the base actions.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class ActionNPCTrigger : ActivateBaseTrigger 
{
    protected override void TriggerActiveChildActions()
	{
        NPCEntity npc = GetComponent<NPCEntity>();

        if (npc)
        {
            ActivateAction(npc);
        }

        base.TriggerActiveChildActions();
	}

	protected override bool CanInteract ()
	{
		NPCEntity npc =	GetComponent<NPCEntity>();
		return npc && npc.HasDialog();
	}
}

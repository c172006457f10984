/*
 * Lets the player start a conversation with an NPC. The prompt text and indicator come from the
 * NPC's current conversation data when it supplies them, and interacting activates the NPC as an
 * action before the base actions.
 */
using UnityEngine;

public class ActionNPCConversationTrigger : ActivateBaseTrigger 
{
    public NPCEntity m_npc;

	public override LocalizationInfo Text
    {
        get
        {
            DatabaseNPC.NPCDialog conv = m_npc.npcData.GetConversationData();

            // Falls back to the base text when there is no conversation or its prompt has no
            // utility type.
            if(conv != null && conv.m_promptText.m_utilityType != LocalizationManager.UtilityType.Non)
            {
                return new LocalizationInfo(conv.m_promptText);
            }
            else
            {
                return base.Text;
            }
        }
    }

	protected override void AwakeChild()
	{
        // Without an assigned NPC, looks on this object and then on its parents, before the base
        // setup runs.
        if (!m_npc)
        {
            m_npc = GetComponent<NPCEntity>();

            if (!m_npc)
            {
                m_npc = GetComponentInParent<NPCEntity>();
            }
        }

        base.AwakeChild();
    }

    protected override Transform GetIndicatorPrefab()
    {
        DatabaseNPC.NPCDialog conv = m_npc.npcData.GetConversationData();
        // The conversation's indicator replaces the default one only when it exists and its
        // requirement is currently met.
        if (conv != null  && conv.m_indicator &&  conv.m_indicatorRequirement.IsRequirementMet())
        {
            return conv.m_indicator;
        }
        else
        {
            return base.GetIndicatorPrefab();
        }
    }

    protected override bool HasIndicator()
    {
        return m_npc.npcData.HasAnyIndicators() || base.HasIndicator();
    }

    protected override bool CanInteract()
    {
        // No NPC, or an NPC without dialogue, makes the trigger non-interactable.
        return (m_npc && m_npc.HasDialog());
    }

    protected override void TriggerActiveChildActions()
    {
        ActivateAction(m_npc);
        base.TriggerActiveChildActions();
    }
}

/*
 * Marks a spot where NPCs reserve a place and play one of several weighted interactions. Nodes can
 * be linked. When an NPC starts interacting on one node, each linked node checks whether enough
 * NPCs are interacting across its own links, and if so it interrupts its reserved NPCs into
 * interacting, once. When the last NPC stops on a node, the linked nodes cancel their interacting
 * NPCs. Reserving and starting are separate steps, and Leave undoes both.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCInteractNode : MonoBehaviour
{
	[System.Serializable]
	public class NPCInteraction
	{
		public enum Type
		{
			Animation,
			Idling,
			Exit_Scene
		}

		[SerializeField] private Type m_type;
		[SerializeField] private int m_animationBehaviourType;
		[SerializeField] private int m_priority = 1;

		public Type GetType { get { return m_type; } }
		public int AnimationBehaviourType { get { return m_animationBehaviourType; } }
		public int Priority { get { return m_priority; } }
	}

	[SerializeField] private NPCInteractNode[] m_connectedNodes;
	[SerializeField] private int m_category;
	[SerializeField] public ActionRequirement m_requirement = new ActionRequirement();
	/// <summary>
	/// The minimum total of interacting NPCs on the connected nodes before this node's reserved
	/// NPCs are started.
	/// </summary>
	[SerializeField] private int m_minNeeded = 1;
    [SerializeField] private int m_priority = 1;
	[SerializeField, Range(0, 100), Tooltip("0 = unlimited")] private int m_maxUsers = 1;
    [SerializeField] private bool m_canBeReusedImmediately;
	[SerializeField] private NPCInteraction[] m_interactions;
    public bool m_UseNodeHeading = true;

	private List<NPCBehaviour> m_reservedNPCs;
	private List<NPCBehaviour> m_interactingNPCs;
	/// <summary>
	/// Guards NPCConnected so reserved NPCs are interrupted only once, until StopInteraction clears
	/// it.
	/// </summary>
	private bool m_interacting;

	public bool IsEmpty { get { return m_reservedNPCs.Count == 0; } }
	private bool IsAvailable { get { return (Unlimited || m_reservedNPCs.Count < m_maxUsers); } }
	public bool IsFull { get { return (!Unlimited && m_reservedNPCs.Count == m_maxUsers); } }
	public int NPCCount { get { return m_reservedNPCs.Count; } }
	public int InteractingNPCCount { get { return m_interactingNPCs.Count; } }
	public bool IsValid { get { return m_requirement.IsRequirementMet(); } }
    public bool NeedsConnectedNPC { get { return (m_connectedNodes.Length > 0); } }
    public bool HasConnectedNPC
    {
        get
        {
            for (int i = 0; i < m_connectedNodes.Length; i++)
                if (!m_connectedNodes[i].IsEmpty) return true;

            return false;
        }
    }
	
	public int Category { get { return m_category; } }
    public int Priority
    {
        get
        {
            // A node whose linked node already holds a reservation weighs ten times as much in the
            // manager's draw. For example, priority 2 becomes 20, so NPCs tend to fill
            // half-occupied pairs.
            if (HasConnectedNPC)
                return m_priority * 10;
            else
                return m_priority;
        }
    }

	public bool Unlimited { get { return m_maxUsers == 0; } }

	public bool ReadyForInteraction
	{
		get
		{
            if (m_connectedNodes.Length > 0)
            {
                // Check the position of all the nodes
                int totalInteracting = 0;

                for (int i = 0; i < m_connectedNodes.Length; i++)
                {
                    totalInteracting += m_connectedNodes[i].InteractingNPCCount;
                }

                // Example: with m_minNeeded 1 and two connected nodes holding 0 and 1 interacting
                // NPCs, the total of 1 makes this node ready. A node with no connections is always
                // ready.
                return totalInteracting >= m_minNeeded;
            }

            return true;
        }
	}

	private void Awake()
	{
		// The lists are created here, so the counting properties and Reserve rely on Awake having
		// run.
		m_reservedNPCs = new List<NPCBehaviour>();
		m_interactingNPCs = new List<NPCBehaviour>();
	}

	public bool Reserve(NPCBehaviour npc)
	{
		if(IsAvailableFor(npc))
		{
			// Re-reserving the same NPC is accepted without adding a duplicate.
			if(!m_reservedNPCs.Contains(npc))
				m_reservedNPCs.Add(npc);

			// Ready to signal connected NPCs
			return true;
		}
		return false;
	}

	public void StartInteraction(NPCBehaviour npc)
	{
		if (!m_interactingNPCs.Contains(npc))
			m_interactingNPCs.Add(npc);

		for (int i = 0; i < m_connectedNodes.Length; i++)
		{
			m_connectedNodes[i].NPCConnected();
		}
	}

	public void StopInteraction(NPCBehaviour npc)
	{
		m_interactingNPCs.Remove(npc);

		m_interacting =  false;

		// Once nobody is left interacting here, the linked nodes cancel whatever NPCs are
		// interacting on them.
		if (m_interactingNPCs.Count == 0)
			Done();
	}

	private void NPCConnected()
	{
		if(ReadyForInteraction && !m_interacting)
        {
			m_interacting = true;
            for (int i = 0; i < m_reservedNPCs.Count;i++)
            {
				m_reservedNPCs[i].InterruptToInteract(this);
            }

		}
	}

	public void Leave(NPCBehaviour npc)
	{
		m_reservedNPCs.Remove(npc);
		StopInteraction(npc);
	}

	private void Done()
	{
		// Tell all the nodes to stop
		for (int i = 0; i < m_connectedNodes.Length; i++)
		{
			m_connectedNodes[i].ConnectionComplete();
		}
	}

	private void ConnectionComplete()
	{
		for (int i = 0; i < m_interactingNPCs.Count; i++)
		{
			m_interactingNPCs[i].Cancel();
		}
	}

	public bool IsAvailableFor(NPCBehaviour npc)
	{
		if (IsValid)
		{
			if(IsAvailable)
			{
				// Is this a public interaction node that is empty
				if(m_canBeReusedImmediately)
					return true;

				// Otherwise an NPC may not hold this node twice, or hold both this node and a
				// linked one.
				return !Contains(npc) && !ConnectedContains(npc);
            }
			else
			{
				// This will only activate if its an empty reusable interaction node
				if (m_canBeReusedImmediately)
					return Contains(npc);
			}
		}

		// No nodes, or node don't allow it
		return false;
	}

	private bool ConnectedContains(NPCBehaviour npc)
	{
		for (int i = 0; i < m_connectedNodes.Length; i++)
        {
			if (m_connectedNodes[i].Contains(npc)) return true;
        }

		return false;
    }

	private bool Contains(NPCBehaviour npc)
	{
		return m_reservedNPCs.Contains(npc);
	}

	public NPCInteraction RequestInteraction()
	{
		if(m_interactions.Length == 1)
			return m_interactions[0];

		if (m_interactions.Length > 1)
		{
            // Accumulate priority
            int totalPriority = 0;

            for (int i = 0; i < m_interactions.Length; i++)
            {
                totalPriority += m_interactions[i].Priority;
            }

            // Get random from the total priority available
            int rPriority = Random.Range(1, totalPriority + 1);
            int cPriority = 0;

            for (int i = 0; i < m_interactions.Length; i++)
            {
                    cPriority += m_interactions[i].Priority;

                    if (rPriority <= cPriority)
                    {
                        return m_interactions[i];
                    }                
            }

            // This line is reached only when the draw exceeds every running sum, as when all
            // priorities are 0. The total is then 0, Random.Range(1, 1) gives 1, no sum reaches
            // it, and the first interaction is returned.
            return m_interactions[0];
        }

		// An empty interaction list yields null.
		return null;
	}

	public bool HasInteractionCategory(int[] categories)
	{
		// An empty category list never matches.
		for (int i = 0; i < categories.Length; i++)
		{
			if (categories[i] == Category)
				return true;
		}

		return false;
	}

	public bool HasExitInteraction()
    {
		for (int i = 0; i < m_interactions.Length; i++)
		{
			if (m_interactions[i].GetType == NPCInteraction.Type.Exit_Scene)
				return true;
		}

		return false;
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;
		Gizmos.matrix = transform.localToWorldMatrix;
		// Draws a unit cube in the node's local space, so the cube follows the node's rotation and
		// scale.
		Gizmos.DrawCube(Vector3.zero, Vector3.one);
    }
}

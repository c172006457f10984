/*
 * Keeps a scene-wide list of interaction nodes, picks a node for an NPC at random weighted by node
 * priority, then reserves it. The list is filled by LevelLoaded, so requests rely on that having
 * run first.
 */
using UnityEngine;

public class NPCIneractionNodesManager : MonoBehaviour
{
	public static NPCIneractionNodesManager m_instance;
	private NPCInteractNode[] m_nodes;

	public static NPCIneractionNodesManager Instance { get { return m_instance; } }

	private void Awake()
	{
		// The latest instance to wake becomes the shared instance.
		m_instance = this;
	}

	public void LevelLoaded()
	{
		m_nodes = FindObjectsOfType<NPCInteractNode>();
	}

	public NPCInteractNode RequestInteraction(NPCBehaviour behaviour,int[] categories)
	{
		// Accumulate priority
		int totalPriority = 0;

		for (int i = 0; i < m_nodes.Length; i++)
		{
			if (m_nodes[i].IsAvailableFor(behaviour) && m_nodes[i].HasInteractionCategory(categories))
				totalPriority += m_nodes[i].Priority;
		}

		// Get random from the total priority available
		int rPriority = Random.Range(1, totalPriority+1);
		int cPriority = 0;

		for (int i = 0; i < m_nodes.Length; i++)
		{
			if (m_nodes[i].IsAvailableFor(behaviour) && m_nodes[i].HasInteractionCategory(categories))
			{
				// A running sum picks the node whose span holds the draw. Priorities 1 and 3 give
				// a total of 4: a draw of 1 picks the first node, and 2 to 4 pick the second. With
				// no eligible nodes nothing matches and null is returned.
				cPriority += m_nodes[i].Priority;

				if (rPriority <= cPriority)
				{
					m_nodes[i].Reserve(behaviour);
					return m_nodes[i];
				}
			}
		}

		// Failed to return an interaction
		return null;
	}

	public NPCInteractNode RequestEnterSceneInteraction(NPCBehaviour behaviour)
	{
		// Accumulate priority
		int totalPriority = 0;

		for (int i = 0; i < m_nodes.Length; i++)
		{
			if (m_nodes[i].IsAvailableFor(behaviour) && m_nodes[i].HasExitInteraction())
				totalPriority += m_nodes[i].Priority;
		}

		// Get random from the total priority available
		int rPriority = Random.Range(0, totalPriority + 1);
		// Draws start at 0 here, so a draw of 0 also lands on the first eligible node.
		int cPriority = 0;

		for (int i = 0; i < m_nodes.Length; i++)
		{
			if (m_nodes[i].IsAvailableFor(behaviour) && m_nodes[i].HasExitInteraction())
			{
				cPriority += m_nodes[i].Priority;

				if (rPriority <= cPriority)
				{
					m_nodes[i].Reserve(behaviour);
					return m_nodes[i];
				}
			}
		}

		// Failed to return an interaction
		return null;
	}
}

/*
 * Adds a rescan of interaction nodes to the base level-load step.
 */
using UnityEngine;

public class NPCManager : BaseGameManager
{
	[SerializeField] private NPCIneractionNodesManager m_interactionManager;

	public override void LevelLoaded()
	{
		base.LevelLoaded();
		m_interactionManager.LevelLoaded();
	}
}

using UnityEngine;

// Level connector. A class containing pointer to the next level
public class LevelConnector : BaseLevelConnector
{
	void OnTriggerEnter(Collider c)
	{
		if (FoMUtility.IsPlayer(c.gameObject))
		{
			TriggerLevelLoad();
		}
	}

	void OnCollisionEnter(Collision c)
	{
		if (FoMUtility.IsPlayer(c.gameObject))
		{
			TriggerLevelLoad();
		}
	}

	void TriggerLevelLoad()
	{
		// During a battle the player is moved back to the spawn node and stays in this level. This
		// needs spawnNode to be set.
		if (!GameManager.BattleManager.IsBattleActive())
		{
			TriggerLoad();
		}
		else
		{
			// teleport the player to spawn location when inside a battle
			GameManager.TeleportManager.Teleport(m_cameraSelection, spawnNode.transform);
		}
	}
}

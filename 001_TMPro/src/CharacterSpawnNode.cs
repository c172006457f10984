/*
 * Spawns an NPC at this node using the visual of a chosen character. It spawns only when the
 * spawn-time requirement holds, the character is in the party, its ID isn't empty and its visual
 * isn't the player's.
 */
using UnityEngine;

public class CharacterSpawnNode : NPCSpawner
{
	[SerializeField]
	[DatabaseList("Player/Characters/", false, false)]
	private int m_characterID;

	public int CharacterID
	{
		get
		{
			return this.m_characterID;
		}
	}

	/// <summary>
	/// Visual actor of the configured character, or 0 when the database has no such character.
	/// </summary>
	public int VisualID
	{
		get
		{
			BaseCharacter asset = DatabaseLoader.PlayerCharacters.GetAsset(this.m_characterID);
			if (asset)
			{
				return asset.visualActor;
			}
			return 0;
		}
	}

	public override void Spawn(bool sceneInit = false)
	{
		if (!this.spawnTime.IsRequirementMet())
		{
			return;
		}
		if (!GameManager.PartyManager.HasCharacter(this.m_characterID))
		{
			return;
		}
		if (FoMGUID.IsEmpty(this.m_characterID))
		{
			return;
		}
		// Stops here when the visual belongs to the player, so the player's own look doesn't also
		// appear as an NPC.
		if (GameManager.PlayerManager.IsPlayer(this.VisualID))
		{
			return;
		}
		DatabaseNPC asset = DatabaseLoader.NPCs.GetAsset(this.npcID);
		if (asset)
		{
			this.spawnedNPC = CharacterSpawnSystem.SpawnActor<NPCEntity>(asset.npcPrefab.Prefab, this.VisualID, DatabaseCharacter.VisualType.NPC);
			FoMUtility.SetParent(this.spawnedNPC.transform, base.transform, false);
			this.spawnedNPC.Init(asset, this, sceneInit);
			this.ActorSpawned(this.spawnedNPC);
		}
	}

	/// <summary>
	/// Runs the same checks as Spawn, then places the NPC at target's position and rotation, and
	/// always initialises it with sceneInit false.
	/// </summary>
	public void SpawnAtLocation(Transform target)
	{
		if (!this.spawnTime.IsRequirementMet())
		{
			return;
		}
		if (!GameManager.PartyManager.HasCharacter(this.m_characterID))
		{
			return;
		}
		if (FoMGUID.IsEmpty(this.m_characterID))
		{
			return;
		}
		if (GameManager.PlayerManager.IsPlayer(this.VisualID))
		{
			return;
		}
		DatabaseNPC asset = DatabaseLoader.NPCs.GetAsset(this.npcID);
		if (asset)
		{
			this.spawnedNPC = CharacterSpawnSystem.SpawnActor<NPCEntity>(asset.npcPrefab.Prefab, this.VisualID, DatabaseCharacter.VisualType.NPC);
			FoMUtility.SetParent(this.spawnedNPC.transform, base.transform, false);
			// Position and rotation are applied only when the NPC has an agent; without one it
			// stays where it was spawned under this node.
			if (this.spawnedNPC.Agent != null)
			{
				this.spawnedNPC.Agent.Warp(target.position);
				this.spawnedNPC.transform.rotation = target.rotation;
			}
			this.spawnedNPC.Init(asset, this, false);
			this.ActorSpawned(this.spawnedNPC);
		}
	}

	/// <summary>
	/// Draws a unit cube in this node's local space, so the editor shows its position, rotation and
	/// scale.
	/// </summary>
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		Gizmos.matrix = base.transform.localToWorldMatrix;
		Gizmos.DrawCube(Vector3.zero, Vector3.one);
	}
}

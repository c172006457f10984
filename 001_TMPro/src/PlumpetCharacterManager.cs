/*
 * Switches which character the player controls between characters placed by CharacterSpawnNode
 * objects. The old character is spawned back as an NPC from its node, and the chosen character's
 * NPC is despawned. DoSwitchCharacter also glides the camera from its old pose to the pose for the
 * new character, while DoSwitchCharacterInstant skips the camera move. The cutscene hooks hide a
 * node's NPC while a cutscene actor of the same character is spawned, and show it again
 * afterwards.
 */
using UnityEngine;

public class PlumpetCharacterManager : BaseLevelManager {
    [SerializeField] private iTween.EaseType m_cameraEaseType;
	private CharacterSpawnNode[] m_nodes;

	/// <summary>
	/// Only nodes present when Awake runs are searched later; nodes created after that are never
	/// found.
	/// </summary>
	private void Awake()
	{
		//Get nodes
		m_nodes = FindObjectsOfType<CharacterSpawnNode>();
	}

	public void DoSwitchCharacter(int visualID)
	{
		//Despawn Player
		CharacterSpawnNode playerNode = GetSpawnerForCharacter(GameManager.PlayerManager.GetPlayerID());
		// The player's node is fetched just above, before this call, so it belongs to the
		// character being left. That character is then spawned at the player's target.
		GameManager.PlayerManager.SetCharacter(visualID, true);
		if(playerNode)
			playerNode.SpawnAtLocation(GameManager.PlayerManager.GetTarget());

		//Get Camera Position
		Quaternion cameraRotation = GameManager.CameraManager.CurrentCamera.cameraMover.rotation;
		// Index 0 holds the camera position captured before the switch, and index 1 the position
		// after it; MovePath travels between them.
		Vector3[] positions = new Vector3[2];
		positions[0] = GameManager.CameraManager.CurrentCamera.cameraMover.position;

		//Despawn Other Person
		CharacterSpawnNode node = GetSpawnerForCharacter(visualID);
		if (node && node.spawnedNPC)
		{
			// Moving the camera to the NPC before it is despawned lets UpdateSetPosition below
			// work out the camera pose for the new character's spot.
			GameManager.TeleportManager.Teleport(GameManager.CameraManager.CurrentCamera, node.spawnedNPC.transform);
			node.DeSpawn();
		}

		//Get Camera Position After Party Switch
		TargetCamera targetCamera = (TargetCamera)GameManager.CameraManager.CurrentCamera;
		targetCamera.UpdateSetPosition();
		positions[1] = GameManager.CameraManager.CurrentCamera.cameraMover.position;
		Quaternion finalRotation = GameManager.CameraManager.CurrentCamera.cameraMover.rotation;
		//Reset init camera data
		GameManager.CameraManager.CurrentCamera.cameraMover.position = positions[0];
		GameManager.CameraManager.CurrentCamera.cameraMover.rotation = cameraRotation;
		//Move camera to new location
		GameManager.CameraManager.MovePath(positions, finalRotation, Vector3.Distance(positions[0], positions[1]), m_cameraEaseType);
	}

	public void DoSwitchCharacterInstant(int visualID)
	{
		//Despawn Player
		CharacterSpawnNode playerNode = GetSpawnerForCharacter(GameManager.PlayerManager.GetPlayerID());
		GameManager.PlayerManager.SetCharacter(visualID, true);
		if (playerNode)
			playerNode.Spawn(false);

		//Despawn Other Person
		CharacterSpawnNode node = GetSpawnerForCharacter(visualID);
		if (node && node.spawnedNPC)
		{
			node.DeSpawn();
		}
	}

	/// <summary>
	/// Returns the first node whose VisualID matches through FoMGUID.IsID, or null. When realID is
	/// set, each node's ID is first mapped through CharacterSpawnSystem.GetRealVisualID; every
	/// caller in this class leaves it false.
	/// </summary>
	private CharacterSpawnNode GetSpawnerForCharacter(int visualID, bool realID = false)
	{
		for (int i = 0; i < m_nodes.Length; i++)
		{
			if (realID)
			{
				if(FoMGUID.IsID(CharacterSpawnSystem.GetRealVisualID(m_nodes[i].VisualID), visualID))
					return m_nodes[i];
			}
			else if (FoMGUID.IsID(m_nodes[i].VisualID, visualID))
				return m_nodes[i];
		}
		return null;
	}

	//Cutscenes
	public void CutsceneActorSpawned(CutsceneActor spawnedActor)
	{
		if (spawnedActor)
		{
			CharacterSpawnNode node = GetSpawnerForCharacter(spawnedActor.VisualCharacter.Character.ID);
			if (node)
				node.Hide();
		}
	}
	public void CutsceneActorDeSpawned(CutsceneActor spawnedActor)
	{
		if (spawnedActor)
		{
			CharacterSpawnNode node = GetSpawnerForCharacter(spawnedActor.VisualCharacter.Character.ID);
			if (node)
				node.Show();
		}
	}

}

/*
 * Spawns one NPC from the database as a child of this node and removes it again. The parameterless
 * Spawn only acts for spawners outside an NPCZone whose spawn-time requirement is met. The ID
 * overload does the actual work and refuses a second spawn while one exists, and DeSpawn destroys
 * the NPC and tells the zone.
 */
using UnityEngine;

public class NPCSpawner : ActorNode
{
    public int npcID;
	private NPCZone m_parentZone;

	public NPCEntity spawnedNPC { get; protected set; }
    public bool HasSpawned { get { return (spawnedNPC != null); } }
	public bool InZone { get { return (m_parentZone != null); } }

    public ActionRequirement spawnTime = new ActionRequirement();
	

    private void Awake()
    {
        m_parentZone = GetComponentInParent<NPCZone>();
	}

    public virtual void Spawn(bool sceneInit = false)
    {
        if(!InZone && spawnTime.IsRequirementMet())
            Spawn(npcID, sceneInit);
    }

    public NPCEntity Spawn(int npcID, bool sceneInit = false)
    {
        // Returns null when an NPC is already spawned or the ID is not in the database.
        if (HasSpawned == false)
        {
            DatabaseNPC npcInstance = DatabaseLoader.NPCs.GetAsset(npcID);

            // Verify the NPC exist in the database
            if (npcInstance != null)
            {
                // Spawn the NPC
                spawnedNPC = CharacterSpawnSystem.SpawnActor<NPCEntity>(npcInstance.npcPrefab.Prefab, npcInstance.visualActor, DatabaseCharacter.VisualType.NPC);
                FoMUtility.SetParent(spawnedNPC.transform, transform, false);
                // The entity keeps this spawner so that its own DeSpawn can route back here.
                spawnedNPC.Init(npcInstance, this, sceneInit);
                ActorSpawned(spawnedNPC);

                // Remember this NPC
                GameManager.MemoryManager.RecordObject(npcInstance);

                return spawnedNPC;
            }
        }

        return null;
    }

    public override void DeSpawn()
    {
        base.DeSpawn();

        if(spawnedNPC)
        {
            NPCEntity actor = spawnedNPC;
            // The reference is cleared before the zone callback and the destruction, so HasSpawned
            // is already false while the zone handles it.
            spawnedNPC = null;

            // Let the zone know this was deleted
            if (InZone) m_parentZone.DeSpawned(actor);

            // Remove the NPC
            Destroy(actor.gameObject);
        }
    }

	public void ActivateNPCs()
    {
		if(spawnedNPC) spawnedNPC.Activate();
	}

	public void DeactivateNPCs()
    {
		if (spawnedNPC) spawnedNPC.Deactivate();
	}

    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawSphere(transform.position, 0.5f);
    }

	public void Show()
	{
		if (spawnedNPC)
		{
            spawnedNPC.Show();
		}
	}

	public void Hide()
	{
		if (spawnedNPC)
		{
			spawnedNPC.Hide();
		}
	}
}

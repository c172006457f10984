using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Groups NPC spawners under one object: the spawners beneath a zone leave spawning to it, and the
/// zone keeps track of the NPCs it has out.
/// </summary>
public class NPCZone : MonoBehaviour
{
    private NPCSpawner[] m_spawners;
    private List<NPCEntity> m_spawnedNPCs = new List<NPCEntity>();

    private void Awake()
    {
        m_spawners = GetComponentsInChildren<NPCSpawner>();
    }

    /// <summary>
    /// Spawns each empty spawner's NPC whose spawn time is met.
    /// </summary>
    public void Spawn()
    {
        if (m_spawners == null)
        {
            m_spawners = GetComponentsInChildren<NPCSpawner>();
        }

        for (int i = 0; i < m_spawners.Length; i++)
        {
            NPCSpawner spawner = m_spawners[i];
            if (spawner != null && !spawner.HasSpawned && spawner.spawnTime.IsRequirementMet())
            {
                NPCEntity npc = spawner.Spawn(spawner.npcID);
                if (npc != null)
                {
                    m_spawnedNPCs.Add(npc);
                }
            }
        }
    }

    /// <summary>
    /// Told by a spawner of this zone that its NPC was removed.
    /// </summary>
    public void DeSpawned(NPCEntity npc)
    {
        m_spawnedNPCs.Remove(npc);
    }
}

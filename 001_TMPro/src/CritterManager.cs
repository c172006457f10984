/*
 * Level manager that gathers critter zones, spawners, NPC zones and NPC spawners from its children
 * when Init runs. Unless spawning is disabled, Init spawns everything once. Critters register
 * themselves in a list that Pause and UnPause deactivate and reactivate together with the NPC
 * spawners. Lookup methods scan the NPC spawners for a spawned NPC by character id, localization
 * id or spawner id.
 */
using UnityEngine;
using System.Collections.Generic;

public class CritterManager : BaseLevelManager
{
    private NPCSpawner[] m_npcSpawners;
    private NPCZone[] m_npcZones;
    private CritterZone[] m_critterZones;
    private BaseCritterSpawner[] m_spawners;

    public bool m_disableSpawn = false;

    public override void Init()
    {
        m_pauseLevel = PauseManager.PauseLevel.Solid;

        GameManager.NPCManager.LevelLoaded();

        // Children are collected once. Spawners or zones added later are not seen by these arrays.
        m_critterZones = GetComponentsInChildren<CritterZone>();
        m_spawners = GetComponentsInChildren<BaseCritterSpawner>();

        m_npcSpawners = GetComponentsInChildren<NPCSpawner>();
        m_npcZones = GetComponentsInChildren<NPCZone>();

        // Every critter zone is initialised before any spawning, and still is when spawning is
        // disabled.
        for( int nzIndex = 0; nzIndex < m_critterZones.Length; nzIndex++ )
        {
            m_critterZones[nzIndex].Init();
        }

        if( !m_disableSpawn )
        {

            for( int critterZoneIndex = 0; critterZoneIndex < m_critterZones.Length; critterZoneIndex++ )
            {
                m_critterZones[critterZoneIndex].Spawn();
            }

            for( int npcZoneIndex = 0; npcZoneIndex < m_npcZones.Length; npcZoneIndex++ )
            {
                m_npcZones[npcZoneIndex].Spawn();
            }

            for( int spawnerIndex = 0; spawnerIndex < m_spawners.Length; spawnerIndex++ )
            {
                // Spawners flagged ZoneControl are skipped here and only spawned in this loop when
                // the flag is off. ReSpawn does not skip them.
                if( !m_spawners[spawnerIndex].ZoneControl )
                {
                    m_spawners[spawnerIndex].Spawn();
                }
            }

            for( int npcSpawnerIndex = 0; npcSpawnerIndex < m_npcSpawners.Length; npcSpawnerIndex++ )
            {
                m_npcSpawners[npcSpawnerIndex].Spawn( true );
            }

            ResourceFlowerZone[] rfzZones = GetComponentsInChildren<ResourceFlowerZone>();

            foreach( ResourceFlowerZone rfz in rfzZones )
            {
                rfz.Spawn();
            }
        }
    }

    /// <summary>
    /// Base pause runs first, then every registered critter and every NPC spawner is deactivated.
    /// UnPause mirrors this order.
    /// </summary>
    protected override void Pause()
    {
        base.Pause();

        for( int i = 0; i < m_critters.Count; i++ )
        {
            m_critters[i].Deactivate();
        }

        for( int index = 0; index < m_npcSpawners.Length; index++ )
        {
            m_npcSpawners[index].DeactivateNPCs();
        }
    }

    protected override void UnPause()
    {
        base.UnPause();

        for( int i = 0; i < m_critters.Count; i++ )
        {
            m_critters[i].Activate();
        }

        for( int index = 0; index < m_npcSpawners.Length; index++ )
        {
            m_npcSpawners[index].ActivateNPCs();
        }
    }

    public void ResetCritter( BaseCritter critter )
    {
    }

    /// <summary>
    /// Only spawners with an Actor are checked, and the first spawned NPC whose data ID matches
    /// wins. Returns null when none match.
    /// </summary>
    public NPCEntity GetNPC( int characterID )
    {
        for( int i = 0; i < m_npcSpawners.Length; ++i )
        {
            if( m_npcSpawners[i].Actor && FoMGUID.IsID( m_npcSpawners[i].spawnedNPC.npcData.ID, characterID ) )
            {
                return m_npcSpawners[i].spawnedNPC;
            }
        }

        return null;
    }

    /// <summary>
    /// Matches against the NPC data's localization id first, then the actor's visual character's.
    /// The first spawner that matches either wins.
    /// </summary>
    public NPCEntity GetNPCWithLocalizationID( int localizationID )
    {
        for( int i = 0; i < m_npcSpawners.Length; ++i )
        {
            if( m_npcSpawners[i].Actor )
            {
                if( FoMGUID.IsID( localizationID, m_npcSpawners[i].spawnedNPC.npcData.m_localizationID ) )
                {
                    return m_npcSpawners[i].spawnedNPC;
                }
                else if( FoMGUID.IsID( localizationID, m_npcSpawners[i].Actor.VisualCharacter.Character.m_localizationID ) )
                {
                    return m_npcSpawners[i].spawnedNPC;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first NPC spawner with this ID, or null.
    /// </summary>
    public NPCSpawner GetSpawner( int id )
    {
        for( int spawnerIndex = 0; spawnerIndex < m_npcSpawners.Length; ++spawnerIndex )
        {
            if( m_npcSpawners[spawnerIndex].ID == id )
            {
                return m_npcSpawners[spawnerIndex];
            }
        }

        return null;
    }

    public void ReSpawn()
    {
        for( int i = 0; i < m_spawners.Length; ++i )
        {
            m_spawners[i].ReSpawn();
        }
    }

    /// <summary>
    /// Live critters that have registered. GetCritters returns this same list, not a copy.
    /// </summary>
    private List<BaseCritter> m_critters = new List<BaseCritter>();

    public List<BaseCritter> GetCritters()
    {
        return m_critters;
    }

    /// <summary>
    /// A critter registered while the level is paused is deactivated at once, so it matches the
    /// others. Registering the same critter twice adds it twice.
    /// </summary>
    public void Register( BaseCritter critter )
    {
        m_critters.Add( critter );
        if( m_isPaused )
        {
            critter.Deactivate();
        }
    }

    public void UnRegister( BaseCritter critter )
    {
        m_critters.Remove( critter );
    }

    [ContextMenu( "Remove Component" )]
    private void Remove()
    {
    }
}

/*
 * Groups the spawners under this object and spawns a random share of them. Init must run before
 * Spawn: unless m_spawnersControl is set, it collects every child BaseCritterSpawner and gives
 * each one this zone through SetZoneControl. RequestSpawnGroup then supplies groups from the
 * zone's own list. The getters expose the zone's proximity and respawn settings along with their
 * override flags.
 */
using System;
using System.Collections.Generic;
using System.Security;
using UnityEngine;
using Random = UnityEngine.Random;

public class CritterZone : MonoBehaviour {
    [SerializeField]
    private bool m_useProximity;
    /// <summary>
    /// When true, Init and Spawn do nothing.
    /// </summary>
    [SerializeField]
    public bool m_spawnersControl;
    [SerializeField, MinMaxRange(1, 100)]
    private MinMaxRange m_proximityRange = new MinMaxRange(20, 30);
    [SerializeField]
    private bool m_overrideProximityRange;
    [SerializeField]
    private bool m_useRespawnTime = true;
    [SerializeField]
    private bool m_overrideRespawnTime;
    [SerializeField]
    private float m_respawnTime;
    [SerializeField, MinMaxRange(1, 100)]
    private MinMaxRange m_fillAmount = new MinMaxRange(75f, 100f);
    [SerializeField]
    private CritterGroup[] m_critterGroups;
    private BaseCritterSpawner[] m_spawners;
    [SerializeField]
    private bool m_debugCritters;

    public bool UseProximity {
        get {
            return m_useProximity;
        }
    }
    public bool OverrideProximityRange {
        get {
            return m_overrideProximityRange;
        }
    }
    public MinMaxRange ProximityRange {
        get {
            return m_proximityRange;
        }
    }
    public bool UseRespawnTime {
        get {
            return m_useRespawnTime;
        }
    }
    public bool OverrideRespawnTime {
        get {
            return m_overrideRespawnTime;
        }
    }
    public float RespawnTime {
        get {
            return m_respawnTime;
        }
    }
    public void Init() {
        if (m_spawnersControl == false) {
            m_spawners = GetComponentsInChildren<BaseCritterSpawner>();

            for (int i = 0; i < m_spawners.Length; i++) {
                m_spawners[i].SetZoneControl(this);
            }
        }
    }
    /// <summary>
    /// m_spawners is only assigned in Init, so calling Spawn first throws.
    /// </summary>
    public void Spawn() {
        if (m_spawnersControl == false) {
            // how many spawners to spawn
            if (m_spawners.Length > 0) {
                // For example, 10 spawners with a fill value of 75 give 7.5, rounded up to 8 kept
                // and 2 removed.
                int amount = Mathf.CeilToInt(m_spawners.Length * (m_fillAmount.RandomValue / 100f));
                int toRemove = m_spawners.Length - amount;
                List<BaseCritterSpawner> spawnersToSpawn = new List<BaseCritterSpawner>();

                for (int i = 0; i < m_spawners.Length; i++) {
                    spawnersToSpawn.Add(m_spawners[i]);
                }

                // Random removals leave a random subset, and the kept spawners stay in their
                // original order.
                for (int i = 0; i < toRemove; i++) {
                    spawnersToSpawn.RemoveAt(Random.Range(0, spawnersToSpawn.Count));
                }

                for (int i = 0; i < spawnersToSpawn.Count; i++) {
                    spawnersToSpawn[i].Spawn();
                }
            }
        }
    }
    public CritterGroup RequestSpawnGroup() {
        return CritterGroup.GetGroup(m_critterGroups);
    }
}

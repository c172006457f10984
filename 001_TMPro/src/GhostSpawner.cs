/*
 * Spawns ghost critters for this spawner's ID as listed by GameManager.GhostManager, at most eight
 * at once, skipping ghost indices already recorded as defeated. Each ghost index is turned into a
 * battle critter ID and spawned with this spawner's level range and behaviours. Each ghost is then
 * renamed from the ghost localization table and flagged as a ghost. Defeats are stored as ghost
 * indices, saved immediately and reloaded from the base's saved hashtable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/*
 * note: This spawner spawns ghosts, which are instances of an existing CritterSpawner's critters 
 *       Ideally, the critter spawner it comes from should already be defeated,
 *       but this spawner also stores some defeated states itself.
 */

public class GhostSpawner : BaseCritterSpawner {
    [SerializeField, MinMaxRange(1, 20)]
    private MinMaxRange       m_levelRange   = new MinMaxRange(5, 10);
    [SerializeField]
    private CritterBehaviourType m_behaviourType;
    [SerializeField]
    private PatrolSettings       m_patrolSettings;
    [SerializeField]
    private CritterBehaviourType m_leaderBehaviourType;
    private List<int>            m_defeatedIndices = new List<int>();
    /// <summary>
    /// Ghost indices that were spawned, paired by position with m_spawnedGhosts.
    /// </summary>
    private List<int>            m_spawnedIndices;
    private List<BaseCritter>    m_spawnedGhosts = new List<BaseCritter>();
    private const int            m_maxGhosts = 8;

    // there is a limit of 8 that can spawn at once

    private enum GhostSpawnerHashData { DefeatedList }

    #region Save / Load
    public override void LoadState() {
        Hashtable saveHash = GetSavedHash();
        if (saveHash != null) {
            if (saveHash.ContainsKey(GhostSpawnerHashData.DefeatedList)) {
                m_defeatedIndices = new List<int>();

                int[] data = (int[])saveHash[GhostSpawnerHashData.DefeatedList];
                for (int i = 0; i < data.Length; i++) {
                    m_defeatedIndices.Add(data[i]);
                }
            }
        }
    }
    protected override Hashtable GetHash() {
        Hashtable hash = base.GetHash();
        hash.Add(GhostSpawnerHashData.DefeatedList, m_defeatedIndices.ToArray());
        return hash;
    }
    #endregion
    /// <summary>
    /// Clears any previous ghosts before asking GhostManager for this ID's list. It returns false
    /// when there is no list or every considered index is defeated.
    /// </summary>
    public override bool Spawn() {
        DeSpawnAll();
        int[] ghosts = GameManager.GhostManager.GetGhosts(ID);

        if (ghosts != null) {
            m_spawnedIndices = new List<int>();
            // Only the first eight entries are checked, so defeated ones among them are not
            // replaced by later entries. For example, ghosts [4,7,9] with defeated [7] give [4,9].
            for (int i = 0; i < Mathf.Min(ghosts.Length, m_maxGhosts); i++) {
                if (!m_defeatedIndices.Contains(ghosts[i])) {
                    m_spawnedIndices.Add(ghosts[i]);
                }
            }
            if (m_spawnedIndices.Count > 0) {
                List<int> ids = GetGhostIDs(m_spawnedIndices);
                m_spawnedGhosts = SpawnCritters(ids, m_levelRange, m_behaviourType, m_patrolSettings, m_leaderBehaviourType, false);
                // need to apply ghost name
                for (int i = 0; i < m_spawnedIndices.Count; i++) {
                    m_spawnedGhosts[i].gameCharacter.SetCustomName(
                        new LocalizationInfo(LocalizationManager.UtilityType.Ghosts, m_spawnedIndices[i] + 1, UtilityLocalizationData.BaseLocalization.Info.Name));
                    m_spawnedGhosts[i].gameCharacter.SetIsGhost(true);
                }
                return true;
            }
        }
        return false;
    }
    private List<int> GetGhostIDs(List<int> ghostIndices) {
        List<int> ids = new List<int>();
        for (int i = 0; i < ghostIndices.Count; i++) {
            ids.Add(GameManager.GhostManager.GetBattleGhost(ghostIndices[i]));
        }
        return ids;
    }
    private bool CanSpawnGhosts() {
        return GameManager.GhostManager.ShouldSpawnGhosts;
    }
    #region Proximity
    /// <summary>
    /// Proximity activation waits for ghost spawning to be allowed and for a player marked nearby
    /// to leave.
    /// </summary>
    protected override bool CanProximityActivate() {
        return CanSpawnGhosts() && !m_playerInActivatedProximity;
    }
    // another PCM has enabled ghost spawning
    // this is a separated callback as it is external.
    // but should be shared by the above function
    public void GhostSpawningEnabled() {
        // A player already inside the proximity when ghosts are enabled is flagged, so ghosts do
        // not appear around them. Update clears the flag once they step out.
        if (UseProximity) {
            if (PlayerInProximity()) {
                m_playerInActivatedProximity = true;
            }
        } else {
            ProximityEnableAll();
        }
    }
    bool m_playerInActivatedProximity;
    protected override void Update() {
        if (m_playerInActivatedProximity && !PlayerInProximity()) {
            m_playerInActivatedProximity = false;
        }
        base.Update();
    }
    #endregion
    public override bool ReSpawn() {
        // Evaluated left to right, so Spawn only runs when the player is away and no critters
        // remain.
        return !PlayerInProximity() && m_spawnedCritters.Count == 0 && Spawn();
    }
    protected override void CritterDefeated(BaseCritter critter) {
        base.CritterDefeated(critter);
        // The critter's slot in m_spawnedGhosts gives its ghost index. For example, with spawned
        // [4,9], defeating the second ghost records 9.
        m_defeatedIndices.Add(m_spawnedIndices[m_spawnedGhosts.IndexOf(critter)]);
        SaveState();
    }
    #region Gizmos
    protected override void OnDrawGizmos() {
        // Draws a magenta sphere of radius 0.5 at the spawner.
        Gizmos.color = new Color(1f, 0f, 1f);
        Gizmos.DrawSphere(transform.position, 0.5f);
    }
    #endregion
}

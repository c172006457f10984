/*
 * Spawns one group of critters at a time. The group comes from this spawner's own list or, under
 * zone control, from the zone. Spawn passes a picked group to the private Spawn, which goes
 * through DoSpawn to the base class's SpawnCritters. A list of defeated positions within the group
 * decides which critters DoSpawn leaves out and whether anything can spawn before the respawn
 * timer runs out. LoadState reads back what GetHash writes, keyed by SaveHashData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CritterSpawner : BaseCritterSpawner {
    [SerializeField]
    private CritterGroup[] m_critterGroups;
    private List<BaseCritter> m_crittersSpawned;
    /// <summary>
    /// Positions in the current group's CritterSettings array, not critter IDs. The list is saved
    /// as an int array and emptied by ResetSpawning.
    /// </summary>
    private List<int>        m_defeatedIndices = new List<int>();
    private CritterGroup     m_currentGroup;
    private enum SaveHashData {
        SpawnSaves,
        DefeatedList
    }

    #region External Properties
    public CritterGroup[] CritterGroups {
        get { return m_critterGroups; }
    }
    #endregion
    #region Save / Load
    /// <summary>
    /// The saved flags are applied only when their count equals the current number of groups;
    /// otherwise they are ignored. Each group whose saved flag is false gets SetSpawned. A saved
    /// defeated list replaces the whole in-memory list.
    /// </summary>
    public override void LoadState() {
        Hashtable saveHash = GetSavedHash();
        if (saveHash != null) {
            if (saveHash.ContainsKey(SaveHashData.SpawnSaves)) {
                bool[] data = (bool[])saveHash[SaveHashData.SpawnSaves];

                if (data.Length == m_critterGroups.Length) {
                    for (int i = 0; i < data.Length; i++) {
                        if (data[i] == false) {
                            m_critterGroups[i].SetSpawned();
                        }
                    }
                }
            }
            if (saveHash.ContainsKey(SaveHashData.DefeatedList)) {
                m_defeatedIndices = new List<int>();

                int[] data = (int[])saveHash[SaveHashData.DefeatedList];
                for (int i = 0; i < data.Length; i++) {
                    m_defeatedIndices.Add(data[i]);
                }
            }
        }
    }
    /// <summary>
    /// Adds each group's Active flag, in array order, and a copy of the defeated positions to the
    /// base hash. Hashtable.Add throws if the base hash already holds either key.
    /// </summary>
    protected override Hashtable GetHash() {
        Hashtable hash = base.GetHash();

        bool[] states = new bool[m_critterGroups.Length];
        for (int i = 0; i < m_critterGroups.Length; i++) {
            states[i] = m_critterGroups[i].Active;
        }
        hash.Add(SaveHashData.SpawnSaves, states);
        hash.Add(SaveHashData.DefeatedList, m_defeatedIndices.ToArray());

        return hash;

    }
    #endregion
    #region Spawning
    public void ForceSpawn() {

    }
    /// <summary>
    /// Returns false when no group is found or the group cannot spawn yet.
    /// </summary>
    public override bool Spawn() {
        CritterGroup group = GetNewCritterGroup();
        return Spawn(group);
    }
    private bool Spawn(CritterGroup group) {
        if (group != null) {
            // Spawns while at least one position is undefeated and the base reports not defeated.
            // For example, a group of three with defeated [0,1,2] falls through and only respawns
            // in full once the respawn time has expired.
            if (HasAvailableIndices(group.CritterSettings.Length) && IsDefeated() == false) {
                // there are some indices that can be spawned
                DoSpawn(group);

                return true;
            } else {
                if (UseRespawnTime) {
                    // if time expired, spawn new group
                    if (HasTimeExpired()) {
                        ResetSpawning();      // this clears deafeated indices
                        DoSpawn(group);
                        return true;
                    }
                }
            }
        }
        return false;
    }
    protected override void ResetSpawning() {
        base.ResetSpawning();
        m_defeatedIndices.Clear();
    }
    /// <summary>
    /// Returns true if any position from 0 to length - 1 is missing from the defeated list. A
    /// length of 0 gives false.
    /// </summary>
    private bool HasAvailableIndices(int length) {
        for (int i = 0; i < length; i++) {
            if (m_defeatedIndices.Contains(i) == false) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Records the group as current even when it is null. A null group despawns everything instead
    /// of spawning.
    /// </summary>
    private void DoSpawn(CritterGroup group) {
        m_currentGroup = group;

        if (m_currentGroup != null) {
            List<int> availableIndices = new List<int>();
            for (int i = 0; i < group.CritterSettings.Length; i++) {
                // Filters by position, the same way HasAvailableIndices does.
                if (m_defeatedIndices.Contains(i) == false) {
                    // For example, settings IDs [12, 5, 12] with defeated [1] give [12, 12].
                    availableIndices.Add(group.CritterSettings[i].CritterID);
                }
            }
            SpawnCritters(availableIndices, group.LevelRange, group.m_behaviourType, group.m_patrolSettings, group.m_leaderBehaviourType, group.OrientToSpawner);
        } else {
            DeSpawnAll();
        }
    }
    /// <summary>
    /// When the base allows a respawn, clears the defeated positions first. An empty spawner gets a
    /// freshly picked group, and otherwise the current group is spawned again. Both paths report
    /// true.
    /// </summary>
    public override bool ReSpawn() {
        if (CanReSpawn()) {
            ResetSpawning();
            if (IsEmpty()) {
                CritterGroup group = GetNewCritterGroup();
                DoSpawn(group);
                return true;
            } else {
                DoSpawn(m_currentGroup);
                return true;
            }
        }
        return false;
    }
    private void ReSpawnGroup(CritterGroup group) {
        DoSpawn(group);
    }
    #endregion
    #region Critter Group
    /// <summary>
    /// ZoneControl is turned on when a CritterZone's Init calls SetZoneControl. The group then
    /// comes from the zone's list rather than this spawner's.
    /// </summary>
    private CritterGroup GetNewCritterGroup() {
        if (ZoneControl) {
            return m_zone.RequestSpawnGroup();
        } else {
            return CritterGroup.GetGroup(m_critterGroups);
        }
    }
    #endregion
    protected override void CritterDefeated(BaseCritter critter) {
        base.CritterDefeated(critter);
    }
}

/*
 * Spawns one critter group for a tournament arena and keeps the critters hidden until a timed
 * reveal. Spawn() creates the group inactive. Spawn(delay, …) reuses critters that are already
 * spawned, or creates them, then schedules a scale-up and an effect for each one, 0.5 s apart, and
 * returns the next free delay so that callers can chain several spawners. When the base class
 * reports the last critter defeated, the registered handler is called. Respawning is refused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TournamentCritterSpawner : BaseCritterSpawner
{
    [SerializeField]
    private CritterGroup m_group;

    public int NumberOfCritters { get; set; }

    /// <summary>
    /// Example: with delay 0 and three critters, the reveals start at 0, 0.5 and 1.0 s and 1.5 is
    /// returned. Spawning only happens when the spawner is empty, so critters from an earlier
    /// pre-spawn are revealed instead of duplicated.
    /// </summary>
    public float Spawn(float delay, int effectID, AllCrittersDefeated allCrittersDefeatedHandler)
    {
        m_onAllCrittersDefeated += allCrittersDefeatedHandler;
        if (IsEmpty())
        {
            Spawn();
        }

        for(int i = 0; i < m_spawnedCritters.Count; i++)
        {
            StartCoroutine(DoSpawnEffect(m_spawnedCritters[i], delay, effectID));
            delay += 0.5f;
        }
        return delay;
    }

    /// <summary>
    /// Scale is set to zero before activation so the critter appears at nothing and grows to full
    /// size over 0.5 s while the effect plays.
    /// </summary>
    private IEnumerator DoSpawnEffect(BaseCritter critter, float delay, int effectID)
    {
        critter.gameObject.transform.localScale = Vector3.zero;
        yield return new WaitForSeconds(delay);
        critter.gameObject.SetActive(true);
        iTween.ScaleTo(critter.gameObject, Vector3.one, 0.5f);

        VisualEffect.PlayActionEffect(effectID, critter.transform, null, null);
    }

    /// <summary>
    /// Takes the critter IDs in CritterSettings order and hands over the group's level range and
    /// behaviour settings. Every spawned critter is deactivated right away so it stays hidden until
    /// DoSpawnEffect activates it.
    /// </summary>
    public override bool Spawn()
    {
        List<int> critterIDs = new List<int>();
        for(int i = 0; i < m_group.CritterSettings.Length; i++)
        {
            critterIDs.Add(m_group.CritterSettings[i].CritterID);
        }

        var spawnedCritters = SpawnCritters(critterIDs, m_group.LevelRange, m_group.m_behaviourType, m_group.m_patrolSettings, m_group.m_leaderBehaviourType, false);
        NumberOfCritters = spawnedCritters.Count;
        for (int i = 0; i < spawnedCritters.Count; i++)
        {
            spawnedCritters[i].gameObject.SetActive(false);
        }

        return true;
    }

    public override bool ReSpawn()
    {
        return false;
    }

    private event AllCrittersDefeated m_onAllCrittersDefeated;

    public delegate void AllCrittersDefeated();

    /// <summary>
    /// The base call runs first so that IsDefeated sees this critter as defeated. The null check
    /// covers the case where no handler was ever registered.
    /// </summary>
    protected override void CritterDefeated(BaseCritter critter)
    {
        base.CritterDefeated(critter);
        if (IsDefeated() && m_onAllCrittersDefeated != null)
        {
            m_onAllCrittersDefeated();
        }
    }

    protected override void OnDrawGizmos()
    {
        Gizmos.color = new Color(1f, 0.5f, 0f);
        Gizmos.DrawSphere(transform.position, 0.5f);
    }
}

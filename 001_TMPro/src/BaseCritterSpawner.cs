/*
 * Spawns groups of critters from database IDs, places them on the navmesh around the spawner and
 * tracks them until they are defeated. Subclasses call the protected SpawnCritters with IDs and
 * behaviour settings. It remembers that request, destroys any previous group, and wires each new
 * critter to CritterDefeated, registers it with the level's critter manager and adds it to the
 * spawned and enabled lists. In proximity mode, Update moves critters between the enabled and
 * disabled lists as the player's distance changes. Defeats start a respawn timer measured in total
 * game time, and the defeat, spawn and timer flags are saved through the SaveStateObject hash,
 * with settings read from an assigned CritterZone when one is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class BaseCritterSpawner : SaveStateObject
{
	/// <summary>
	/// Holds the arguments of one spawn request so ReSpawn can repeat it; every field is set once
	/// in the constructor.
	/// </summary>
	private class SpawnInformation
	{
		private List<int> m_critterIDs;
		private MinMaxRange m_levelRange;
		private CritterBehaviourType m_behaviourType;
		private CritterBehaviourType m_leaderBehaviourType;
		private PatrolSettings m_patrolSettings;
		private bool m_orientToSpawner;

		public SpawnInformation(List<int> critterIDs, MinMaxRange levelRange, CritterBehaviourType behaviourType, PatrolSettings patrolSettings, CritterBehaviourType leaderBehaviour, bool orientToSpawner)
		{
			m_critterIDs = critterIDs;
			m_levelRange = levelRange;
			m_behaviourType = behaviourType;
			m_patrolSettings = patrolSettings;
			m_leaderBehaviourType = leaderBehaviour;
			m_orientToSpawner = orientToSpawner;
		}

		public List<int> CritterIDs
		{
			get { return m_critterIDs; }
		}

		public MinMaxRange LevelRange
		{
			get { return m_levelRange; }
		}

		public CritterBehaviourType BehaviourType
		{
			get { return m_behaviourType; }
		}

		public CritterBehaviourType LeaderBehaviourType
		{
			get { return m_leaderBehaviourType; }
		}

		public PatrolSettings PatrolSettings
		{
			get { return m_patrolSettings; }
		}

		public bool OrientToSpawner
		{
			get { return m_orientToSpawner; }
		}
	}

	/// <summary>
	/// Keys of the saved hashtable; LoadState reads the same keys that GetHash writes.
	/// </summary>
	private enum BaseCritterHashData
	{
		Defeated,
		HasSpawned,
		DefeatTime,
		DefeatedList,
		TimerStarted
	}

	[SerializeField]
	private bool m_useProximity = false;
	[SerializeField]
	private bool m_overrideProximityRange = false;
	/// <summary>
	/// Min and Max are distances to the player, used by UpdateProximity only when the proximity
	/// override is on.
	/// </summary>
	[SerializeField]
	[MinMaxRange(1f, 100f)]
	private MinMaxRange m_proximityRange = new MinMaxRange(20f, 30f);
	[SerializeField]
	private bool m_useRespawnTime = true;
	[SerializeField]
	private bool m_overrideRespawnTime = false;
	/// <summary>
	/// Used only when the override flag is set; otherwise the global battle respawn time applies.
	/// </summary>
	[SerializeField]
	private float m_respawnTime = 0f;
	[SerializeField]
	[Range(1f, 20f)]
    private bool m_requiresStealth = false;
    
	/// <summary>
	/// Activator IDs run after the next battle victory once the whole group is defeated and gone.
	/// </summary>
	public List<int> actionsActivateOnDefeat = new List<int>();
	/// <summary>
	/// Activator IDs run by ActivateOnPartyDefeat.
	/// </summary>
	public List<int> m_actionsActivateOnPartyDefeat = new List<int>();

	[SerializeField]
	[Range(1f, 40f)]
	private float m_wanderArea = 2f;
	[SerializeField]
	private float m_spawnArea = 2f;
	[SerializeField]
	[DatabaseList("Abilities/Effects/AbilityEffects/")]
	private int m_spawnEffectID = 0;

	private BaseCritter m_leader;

	protected bool m_hasSpawned = false;
	protected bool m_defeated = false;
	/// <summary>
	/// Stays at float.MinValue until a defeat stamps the current total game time.
	/// </summary>
	private float m_defeatTime = float.MinValue;
	private SpawnInformation m_currentSpawnInformation;

	/// <summary>
	/// Every living critter of the current group; in proximity mode the enabled and disabled lists
	/// split it between them.
	/// </summary>
	protected List<BaseCritter> m_spawnedCritters;
	private List<BaseCritter> m_enabledCritters;
	private List<BaseCritter> m_disabledCritters;
	protected bool m_timerStarted = false;
	private int m_defeatedCount = 0;
	/// <summary>
	/// When set, the proximity and respawn properties below read from this zone instead of the
	/// serialized fields.
	/// </summary>
	protected CritterZone m_zone;

    #region Stats

	/// <summary>
	/// Each of these settings returns the zone's value under zone control, otherwise the serialized
	/// field.
	/// </summary>
	protected bool UseProximity
	{
		get{ return (ZoneControl) ? m_zone.UseProximity : m_useProximity; }
	}

	protected bool OverrideProximityRange
	{
		get{ return (ZoneControl) ? m_zone.OverrideProximityRange : m_overrideProximityRange; }
	}

	protected MinMaxRange ProximityRange
	{
		get{ return (ZoneControl) ? m_zone.ProximityRange : m_proximityRange; }
	}
	
	protected bool UseRespawnTime
	{
		get{ return (ZoneControl) ? m_zone.UseRespawnTime : m_useRespawnTime; }
	}

	protected bool OverrideRespawnTime
	{
		get{ return (ZoneControl) ? m_zone.OverrideRespawnTime : m_overrideRespawnTime; }
	}

	protected float RespawnTime
	{
		get{ return (ZoneControl) ? m_zone.RespawnTime : m_respawnTime; }
    }
    
	public float WanderArea
	{
		get { return m_wanderArea; }
    }
    
    public bool RequiresStealth
    {
        get { return m_requiresStealth; }
    }

	public float SpawnArea 
	{
		get { return m_spawnArea; }
	}

    #endregion

	#region Managers

	/// <summary>
	/// The three lists are created here and must exist before any spawn, defeat or proximity call
	/// uses them.
	/// </summary>
	protected override void AwakeChild()
	{
		m_spawnedCritters = new List<BaseCritter>();
		m_disabledCritters = new List<BaseCritter>();
		m_enabledCritters = new List<BaseCritter>();
	}

	public bool ZoneControl
	{
		get{ return m_zone != null; }
	}

	public void SetZoneControl(CritterZone zone)
	{
		m_zone = zone;
	}
    #endregion

    #region Save
    /// <summary>
    /// A null hash loads nothing, and a key missing from the saved hash leaves its field unchanged.
    /// </summary>
    public override void LoadState()
	{
		Hashtable ht = GetSavedHash();
		if(ht != null)
		{
			if(ht.ContainsKey(BaseCritterHashData.Defeated))
				m_defeated = (bool)ht[BaseCritterHashData.Defeated];
		    
		    if(ht.ContainsKey(BaseCritterHashData.DefeatTime))
				m_defeatTime = (float)ht[BaseCritterHashData.DefeatTime];

		    if(ht.ContainsKey(BaseCritterHashData.HasSpawned))
				m_hasSpawned = (bool)ht[BaseCritterHashData.HasSpawned];

			if(ht.ContainsKey(BaseCritterHashData.TimerStarted))
				m_timerStarted = (bool)ht[BaseCritterHashData.TimerStarted];
		}
	}

	/// <summary>
	/// Builds the hash that LoadState reads back.
	/// </summary>
	protected override Hashtable GetHash()
	{
		Hashtable ht = new Hashtable();

		ht.Add(BaseCritterHashData.DefeatTime, m_defeatTime);
		ht.Add(BaseCritterHashData.HasSpawned, m_hasSpawned);
		ht.Add(BaseCritterHashData.Defeated, m_defeated);
		ht.Add(BaseCritterHashData.TimerStarted, m_timerStarted);

		return ht;
    }
#endregion

	#region Spawning Methods

	/// <summary>
	/// The base version spawns nothing and reports false; subclasses decide what to spawn and when.
	/// </summary>
	public virtual bool Spawn()
	{
		return false;
	}

	/// <summary>
	/// Repeats the last spawn request only when the respawn rules allow it; levels are drawn again
	/// from the saved range, so they can differ from the first spawn.
	/// </summary>
	public virtual bool ReSpawn()
	{
		if(CanReSpawn() && m_currentSpawnInformation != null)
		{
			SpawnCritters(m_currentSpawnInformation);
			return true;
		}
		return false;
	}

	protected List<BaseCritter> SpawnCritters(List<int> critterIDs, MinMaxRange levelRange, CritterBehaviourType behaviourType, PatrolSettings patrolSettings, CritterBehaviourType leaderBehaviour, bool orientToSpawner = false)
	{
		SpawnInformation spawnInformation = new SpawnInformation(critterIDs, levelRange, behaviourType, patrolSettings, leaderBehaviour, orientToSpawner);
		
		return SpawnCritters(spawnInformation);
	}

	/// <summary>
	/// Records the request, destroys the current group, then builds the new group and saves state.
	/// Under FollowTheLeader the first ID becomes the leader with LeaderBehaviourType, and each
	/// other critter gets SetLeader with its index 1, 2 and so on, so this branch needs at least
	/// one ID. For example, IDs {5, 7, 7} give a leader from 5 and two followers from 7 with
	/// indices 1 and 2.
	/// </summary>
	private List<BaseCritter> SpawnCritters(SpawnInformation spawnInformation)
	{
		List<BaseCritter> critterList = new List<BaseCritter>();
		
		m_currentSpawnInformation = spawnInformation;
		DeSpawnAll();
		
		if(spawnInformation.BehaviourType == CritterBehaviourType.FollowTheLeader)
		{
			m_leader = SpawnCritter(spawnInformation.CritterIDs[0], spawnInformation.LevelRange.RandomIntValue, spawnInformation.LeaderBehaviourType, spawnInformation.PatrolSettings, spawnInformation.OrientToSpawner);
			critterList.Add(m_leader);
			for(int i = 1; i < spawnInformation.CritterIDs.Count; i++)
			{
				BaseCritter critter = SpawnCritter(spawnInformation.CritterIDs[i], spawnInformation.LevelRange.RandomIntValue, spawnInformation.BehaviourType, spawnInformation.PatrolSettings, spawnInformation.OrientToSpawner);
				critter.SetLeader(m_leader, i);
				critterList.Add(critter);
			}
		}
		else
		{
			for (int i = 0; i < spawnInformation.CritterIDs.Count; i++)
			{
				BaseCritter critter = SpawnCritter(spawnInformation.CritterIDs[i], spawnInformation.LevelRange.RandomIntValue, spawnInformation.BehaviourType, spawnInformation.PatrolSettings, spawnInformation.OrientToSpawner);
				critterList.Add(critter);
			}
		}

		SaveState();

		return critterList;
	}

	/// <summary>
	/// Looks up the database entry and returns null if it is unknown. Otherwise it builds the game
	/// character at the given level on the enemy side, spawns the visual actor at the spawner and,
	/// when that succeeds, wires the actor to this spawner.
	/// </summary>
	protected BaseCritter SpawnCritter(int critterID, int level, CritterBehaviourType behaviourType, PatrolSettings patrolSettings, bool orientToSpawner)
	{
		DatabaseCritter critter = DatabaseLoader.Critters.GetAsset(critterID);
		if (critter == null)
			return null;

		GameCharacter gameCharacter = SpawnGameCharacter(critter.characterID, level);
		int visualActorID = GetVisualActorID(gameCharacter, critter);
		BaseCritter spawnedCritter = SpawnActor(critter, visualActorID);

		if (spawnedCritter)
		{
			spawnedCritter.gameCharacter = gameCharacter;
			spawnedCritter.m_databaseSettings = critter;
			spawnedCritter.SetAIBehaviour(behaviourType, patrolSettings);
			m_spawnedCritters.Add(spawnedCritter);
			m_enabledCritters.Add(spawnedCritter);

			spawnedCritter.m_spawner = this;
			// The defeat callback runs CritterDefeated, which removes the critter from the lists
			// and starts the respawn timer.
			spawnedCritter.m_onCritterDefeated += CritterDefeated;

			spawnedCritter.Init(transform);
			spawnedCritter.SetWanderArea(WanderArea);
			PositionSpawnedCritter(spawnedCritter, orientToSpawner);

			// In proximity mode the critter starts hidden, scaled to zero and inactive in the
			// disabled list, until UpdateProximity finds the player within range.
			if(UseProximity)
			{
				spawnedCritter.transform.localScale = Vector3.zero;
				DisableCritter(spawnedCritter);

				spawnedCritter.DeSpawn();
			}
			else
				spawnedCritter.Spawn();

			SpawnEffect(spawnedCritter);
			GameManager.LevelManager.currentLevel.CritterManager.Register(spawnedCritter);

			GameManager.MemoryManager.RecordObject(critter);
		}
		return spawnedCritter;
	}

	private void SpawnEffect(BaseCritter spawnedCritter)
	{
		VisualEffect.PlayActionEffect(m_spawnEffectID, spawnedCritter.transform);
	}

	private GameCharacter SpawnGameCharacter(int characterID, int level)
	{
		return GameManager.BattleManager.characterManager.SpawnGameCharacter(characterID, level, BattleSide.Enemy, SlotManager.Slots.Non, -1);
	}

	/// <summary>
	/// Falls back to the character's own visual actor when a character exists and the critter's
	/// visualActor ID is not in the visual character database.
	/// </summary>
	private int GetVisualActorID(GameCharacter gameCharacter, DatabaseCritter critter)
	{
		if (gameCharacter != null && !DatabaseLoader.VisualCharacters.ContainsID(critter.visualActor))
		{
			return gameCharacter.character.visualActor;
		}
		return critter.visualActor;
	}

	private BaseCritter SpawnActor(DatabaseCritter critter, int visualActorID)
	{
		return CharacterSpawnSystem.SpawnActor<BaseCritter>(critter.resourcePrefab.Prefab, visualActorID, transform.position, transform.rotation, DatabaseCharacter.VisualType.Critter);
	}

	/// <summary>
	/// Returns whether a navmesh position was found; on failure the critter is placed at the
	/// spawner's own position.
	/// </summary>
	private bool PositionSpawnedCritter(BaseCritter critter, bool orientToSpawner)
	{
		Vector3 position;
		if (TryGetValidSpawnPosition(out position))
		{
			PositionCritter(critter, position, orientToSpawner);
			return true;
		}
		PositionCritter(critter, transform.position, orientToSpawner);
		return false;
	}

	private void PositionCritter(BaseCritter critter, Vector3 position, bool orientToSpawner)
	{
		critter.agent.Warp(position);
		if (orientToSpawner)
		{
			critter.transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
		}
		else
		{
			// Integer Random.Range excludes its maximum, so the yaw is a whole number from 0 to
			// 359 degrees.
			critter.transform.rotation = Quaternion.Euler(0f, Random.Range(0, 360), 0f);
		}
	}

	/// <summary>
	/// Picks random points in a circle of radius SpawnArea around the spawner and snaps each one to
	/// the navmesh within 2 units. The loop stops at the first hit or after ten failed samples, and
	/// the result is the hit flag of the last sample. With SpawnArea 2, candidates lie at most 2
	/// units from the spawner and snapped points at most 4.
	/// </summary>
	private bool TryGetValidSpawnPosition(out Vector3 position)
	{
        UnityEngine.AI.NavMeshHit hit = new UnityEngine.AI.NavMeshHit();

		Vector3 randPos;
        int counter = 0;

		do
		{
			Vector2 v = UnityEngine.Random.insideUnitCircle * SpawnArea;
			randPos = transform.position + new Vector3(v.x, 0, v.y);
            counter++;
            if(counter > 10)
                break;
		}while (!UnityEngine.AI.NavMesh.SamplePosition(randPos, out hit, 2f, UnityEngine.AI.NavMesh.AllAreas));

        if(hit.hit)
        {
		    position = hit.position;
            return true;
        }
        position = Vector3.zero;
        return false;
	}

    #endregion

    #region ReSpawn

    /// <summary>
    /// Respawning needs respawn enabled, an expired timer and the player outside WanderArea,
    /// checked in that order.
    /// </summary>
    protected bool CanReSpawn()
	{
		if(!UseRespawnTime)
			return false;

		if(!HasTimeExpired())
			return false;

		if(PlayerInProximity())
			return false;

		return true;
    }

    protected bool PlayerInProximity()
    {
        if(GameManager.PlayerManager.DistanceTo(transform.position) <= WanderArea)
            return true;
        return false;
    }

	protected virtual void ResetSpawning()
	{
		m_defeated = false;
		m_timerStarted = false;

		SaveState();
	}

    #endregion

    #region Defeat

    /// <summary>
    /// A critter not in the spawned list skips the cleanup but still runs the timer, defeat flag
    /// and end-action steps. While m_defeatedCount is zero, each defeat restamps m_defeatTime, so
    /// the delay counts from the latest defeat. The spawner counts as defeated once the last
    /// spawned critter is removed.
    /// </summary>
    protected virtual void CritterDefeated(BaseCritter critter)
	{
        if(m_spawnedCritters.Remove(critter))
		{
			m_enabledCritters.Remove(critter);
			m_disabledCritters.Remove(critter);

			SpawnDefeatObject(critter);
			DeSpawn(critter);
		}

		if(m_defeatedCount == 0)
		{
			m_timerStarted = true;
			m_defeatTime = GameManager.StatisticsManager.GlobalStats.TotalGameTime;
		}
		
		if(m_spawnedCritters.Count == 0)
		{
            m_defeated = true;
        }
		DoEndActions();
		SaveState();
	}

	private void SpawnDefeatObject(BaseCritter critter)
	{
		// Optional prefab placed on the ground under the critter, using the critter's rotation.
		GameObject prefab = critter.m_databaseSettings.m_spawnOnDefeat.Prefab;

		if(prefab)
		{
			GameObject defeatObject = Instantiate(prefab);
			defeatObject.transform.position = Ground.GetGroundPosition(critter.transform.position, .1f);
			defeatObject.transform.rotation = critter.transform.rotation;
		}
	}

	/// <summary>
	/// Destroys every critter and empties all three lists without calling the defeat handler, so no
	/// timer or end actions start.
	/// </summary>
	public virtual void DeSpawnAll()
	{
		for(int i = 0; i < m_spawnedCritters.Count; i++)
		{
			DeSpawn(m_spawnedCritters[i]);
		}
		m_spawnedCritters.Clear();
		m_enabledCritters.Clear();
		m_disabledCritters.Clear();
		m_leader = null;
	}

	private void DeSpawn(BaseCritter baseCritter)
	{
		GameManager.LevelManager.currentLevel.CritterManager.UnRegister(baseCritter);
		Destroy(baseCritter.gameObject);
	}

	private void DoEndActions()
	{
		// Victory actions are hooked to the next battle victory rather than run now, and only when
		// the whole group is gone. At most one subscription is kept at a time.
		if (IsDefeated() && IsEmpty() && actionsActivateOnDefeat.Count > 0)
		{
			GameManager.BattleManager.m_onBattleVictory -= ActivateEndActions;
			GameManager.BattleManager.m_onBattleVictory += ActivateEndActions;
		}
	}

    #endregion

    #region Defeat Actions

	public void ActivateOnPartyDefeat()
	{
		GameManager.ActionManager.ActivateActivators(m_actionsActivateOnPartyDefeat);
	}

	/// <summary>
	/// Removes its own subscription first, so the actions run only on the first victory after the
	/// group is defeated.
	/// </summary>
	private void ActivateEndActions()
	{
		GameManager.BattleManager.m_onBattleVictory -= ActivateEndActions;
		GameManager.ActionManager.ActivateActivators(actionsActivateOnDefeat);
	}

    #endregion

    #region Get State

    public bool HasSpawned()
    {
		return m_hasSpawned;
    }
        
	public bool IsDefeated()
	{
		return m_defeated;
	}

	public bool IsEmpty()
	{
        return m_spawnedCritters.Count == 0;
    }

    #endregion

	#region ReSpawn Timer

	/// <summary>
	/// Elapsed time is total game time minus the defeat time. For example, a group defeated at 100
	/// with a respawn time of 30 gives 25 at 125 (false) and 30 at 130 (true), provided the timer
	/// has started.
	/// </summary>
	protected bool HasTimeExpired()
	{
		float currentJourneyTime = GameManager.StatisticsManager.GlobalStats.TotalGameTime - m_defeatTime;
		return (currentJourneyTime >= GetRespawnTime() && m_timerStarted);
	}

	private float GetRespawnTime()
	{
		if(OverrideRespawnTime)
			return RespawnTime;
		return DatabaseLoader.GlobalSettings.battle.m_respawnTime;
	}

	#endregion

	#region Proximity

	/// <summary>
	/// Runs only when proximity mode is on and the subclass allows activation.
	/// </summary>
	protected virtual void Update()
	{
		if(UseProximity && CanProximityActivate())
			UpdateProximity(GetProximityRange());
	}

	protected virtual bool CanProximityActivate()
	{
		return true;
	}

	/// <summary>
	/// Enabled critters farther than Max are hidden, and disabled critters nearer than Min are
	/// shown; a critter between the two keeps its state, so with a range of 20–30 one at 25 stays
	/// as it is. The i-- offsets the removal of the current entry, which CritterOutOfRange makes
	/// before its first yield and EnableCritter makes from the disabled list.
	/// </summary>
	private void UpdateProximity(MinMaxRange proximityRange)
	{
		for(int i = 0; i < m_enabledCritters.Count; i++)
		{
			float dist = GameManager.PlayerManager.DistanceTo(m_enabledCritters[i].transform.position);
			if(dist > proximityRange.Max)
			{
				StartCoroutine(CritterOutOfRange(m_enabledCritters[i]));
				i--;
			}
		}
		for(int i = 0; i < m_disabledCritters.Count; i++)
		{
			float dist = GameManager.PlayerManager.DistanceTo(m_disabledCritters[i].transform.position);
			if(dist < proximityRange.Min)
			{
				BaseCritter critter = m_disabledCritters[i];
				EnableCritter(critter);
				critter.Spawn();
				iTween.ScaleTo(critter.gameObject, Vector3.one, .5f);
				i--;
			}
		}
	}

	public void ProximityEnableAll()
	{
		// The update i--, i++ keeps i at 0, so each pass takes the first disabled critter;
		// EnableCritter removes it, and the loop ends when the list is empty.
		for(int i = 0; i < m_disabledCritters.Count; i--, i++)
		{
			BaseCritter critter = m_disabledCritters[i];
			EnableCritter(critter);
			critter.Spawn();
			iTween.ScaleTo(critter.gameObject, Vector3.one, .5f);
		}
	}

	public void ProximityDisableAll()
	{
		// Same pattern: the coroutine removes the first enabled critter before it yields, so the
		// loop drains the list.
		for(int i = 0; i < m_enabledCritters.Count; i--, i++)
		{
			StartCoroutine(CritterOutOfRange(m_enabledCritters[i]));
		}
	}

	private MinMaxRange GetProximityRange()
	{
		if(OverrideProximityRange)
			return ProximityRange;
		return DatabaseLoader.GlobalSettings.battle.m_critterSpawnerProximity;
	}

	/// <summary>
	/// Deactivates and despawns the critter and drops it from the enabled list at once. It then
	/// shrinks the critter over half a second before moving it to the disabled list and
	/// deactivating its object.
	/// </summary>
	private IEnumerator CritterOutOfRange(BaseCritter critter)
	{
		critter.Deactivate();
		critter.DeSpawn();
		m_enabledCritters.Remove(critter);
		iTween.ScaleTo(critter.gameObject, Vector3.zero, .5f);
		yield return new WaitForSeconds(.5f);
		DisableCritter(critter);
	}

	private void DisableCritter(BaseCritter critter)
	{
		m_enabledCritters.Remove(critter);
		m_disabledCritters.Add(critter);
		critter.gameObject.SetActive(false);
	}

	private void EnableCritter(BaseCritter critter)
	{
		m_enabledCritters.Add(critter);
		m_disabledCritters.Remove(critter);
		critter.gameObject.SetActive(true);
	}

	#endregion

	/// <summary>
	/// Returns the live list rather than a copy, so callers see later changes.
	/// </summary>
	public List<BaseCritter> GetCritters()
	{
		return m_spawnedCritters;
	}

	/// <summary>
	/// Red wire spheres show the wander and spawn radii in the editor.
	/// </summary>
	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, WanderArea);
		Gizmos.DrawWireSphere(transform.position, SpawnArea);
	}

	protected virtual void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(transform.position, .5f);
	}
}

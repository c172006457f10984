/*
 * Assigns ghost IDs to ghost spawners across all levels and decides whether ghosts may spawn. At
 * StartManager it walks every level's spawner array in DatabaseLoader.Levels and splits the 403
 * ghost IDs into consecutive runs, one run per spawner, keyed by level ID and then spawner ID.
 * GetGhosts reads those runs back for the current level. Spawning is allowed only while the player
 * character has the battle settings' required rune equipped. UpdateGhostSpawning flips the flag
 * when that changes and, when runtime is true, notifies every GhostSpawner in the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostManager : BaseGameManager {

	[System.Serializable]
	public class GhostsList : EnumDictionary<DatabaseZone.ZoneTrait, GhostSettings>
	{
		/// <summary>
		/// ZoneTrait.None is treated as Temperate, and an empty list for any other trait falls back
		/// to the Temperate list. The result can still be empty if Temperate has no ghosts.
		/// </summary>
		public List<int> GetGhosts(DatabaseZone.ZoneTrait trait)
		{
			if (trait == DatabaseZone.ZoneTrait.None) trait = DatabaseZone.ZoneTrait.Temperate;

			List<int> ghostsList = this[trait].m_ghosts;
			if (ghostsList.Count == 0 && trait != DatabaseZone.ZoneTrait.Temperate) {
				// use temp if not set for trait
				ghostsList = this[DatabaseZone.ZoneTrait.Temperate].m_ghosts;
			}

			return ghostsList;
		}
	}

	[System.Serializable]
	public class GhostSettings
	{
		public List<int> m_ghosts = new List<int>();
	}

	Dictionary<int, Dictionary<int, int[]>> m_ghostIDs; // LevelID, SpawnerID, GhostID[]
	private const int m_totalGhosts = 403;
	/// <summary>
	/// Stays false until UpdateGhostSpawning finds the required rune equipped.
	/// </summary>
	private bool m_canSpawnGhosts = false;

	public int TotalGhosts
	{
		get { return m_totalGhosts; }
	}
	
	public bool ShouldSpawnGhosts
	{
		get
		{
			// A current level is also required, so this is false while no level is loaded.
			return m_canSpawnGhosts && GameManager.LevelManager.currentLevel != null;
		}
	}

	public override void StartManager()
	{
		base.StartManager();

		// This must run before GetGhosts is called, or m_ghostIDs is still null there.
		m_ghostIDs = CollectGhostInfo();
	}

	public override void LateInit ()
	{
		base.LateInit ();

		UpdateGhostSpawning();
	}

	public static Dictionary<int, Dictionary<int, int[]>> CollectGhostInfo()
	{
		Dictionary<int, Dictionary<int, int[]>> ghostIDs = new Dictionary<int, Dictionary<int, int[]>>();

		// Get total count
		int totalSpawners = 0;
		GenericIDList<LevelInfo> levels = DatabaseLoader.Levels;
		for (int i = 0; i < levels.Count; i++)
		{
			totalSpawners += levels[i].m_ghostSpawners.Length;
		}

		int currentSpawner = 0;
		int currentID = 0;
		for (int i = 0; i < levels.Count; i++)
		{
			int[] spawners = levels[i].m_ghostSpawners;
			// Levels without spawners get no entry, so GetGhosts returns null for them.
			if (spawners.Length > 0)
			{
				Dictionary<int, int[]> levelList = new Dictionary<int, int[]>();
				ghostIDs.Add(levels[i].ID, levelList);

				for (int j = 0; j < spawners.Length; j++)
				{
					// currentSpawner is a global index across all levels, and currentID advances
					// by each run's length. This keeps the ID runs consecutive and
					// non-overlapping.
					int[] ghosts = CollectGhosts(currentSpawner, totalSpawners, currentID);
					currentID += ghosts.Length;
					levelList.Add(spawners[j], ghosts);

					currentSpawner++;
				}
			}
		}

		return ghostIDs;
	}

	static int[] CollectGhosts (int currentSpawnerIndex, int totalCount, int currentCount)
	{
		// This is an integer split with the leftover going to the first spawners. For example,
		// with 10 spawners the base is 40 and extra is 3, so spawners 0 to 2 get 41 IDs and the
		// others 40, which adds up to 403. totalCount is never zero here, because the method is
		// only called for existing spawners.
		int remainder = (int)((float)m_totalGhosts / totalCount); 
		int extra = m_totalGhosts - remainder * totalCount;
		int ghostsToSpawn = remainder;

		if (currentSpawnerIndex < extra)
		{
			ghostsToSpawn++;
		}

		int[] ghosts = new int[ghostsToSpawn];
		for (int i = 0; i < ghostsToSpawn; i++)
		{
			ghosts[i] = currentCount + i;
		}

		return ghosts;
	}

	/// <summary>
	/// Returns null when the current level or the spawner ID has no entry.
	/// </summary>
	public int[] GetGhosts(int spawnerID)
	{
		int currentLevel = GameManager.LevelManager.CurrentLevelID;

		Dictionary<int, int[]> currentSpawners;
		int[] value;
		if (m_ghostIDs.TryGetValue(currentLevel, out currentSpawners))
		{
			if (currentSpawners.TryGetValue(spawnerID, out value))
			{
				return value;
			}
		}

		return null;
	}

	public int GetBattleGhost(int index)
	{
		DatabaseZone.ZoneTrait zoneTrait = GameManager.LevelManager.currentLevel.info.DatabaseLevel.Zone.m_traits;
		List<int> ghostsList = DatabaseLoader.GlobalSettings.battle.m_ghostsList.GetGhosts(zoneTrait);
		
		// When the zone's list and the Temperate fallback are both empty, the first critter's ID
		// is used.
		if (ghostsList.Count > 0)
		{
			return ghostsList[Random.Range(0, ghostsList.Count)];
		}

		return DatabaseLoader.Critters[0].ID;
	}

	bool CanSpawnGhosts()
	{
		GameCharacter ghostCharacter = GameManager.PlayerManager.GetPlayerGameCharacter();
		if (ghostCharacter != null && ghostCharacter.HasEquippedRune(DatabaseLoader.GlobalSettings.battle.m_requiredGhostRuneID))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Acts only when the rune check disagrees with the flag, so repeated calls without a change do
	/// nothing. With runtime false, only the flag changes.
	/// </summary>
	public void UpdateGhostSpawning(bool runtime = false)
	{
		if (CanSpawnGhosts() && !m_canSpawnGhosts)
		{
			EnableGhosts(runtime);
		}
		else if (!CanSpawnGhosts() && m_canSpawnGhosts)
		{
			DisableGhosts(runtime);
		}
	}

	void EnableGhosts(bool runtime)
	{
		m_canSpawnGhosts = true;

		if (runtime)
		{
			// Scene spawners are told directly, because they are already placed when the state
			// changes at runtime.
			GhostSpawner[] ghostSpawners = FindObjectsOfType<GhostSpawner>();
			for (int i = 0; i < ghostSpawners.Length; i++)
			{
				ghostSpawners[i].GhostSpawningEnabled();
			}
		}
	}

	void DisableGhosts(bool runtime)
	{
		m_canSpawnGhosts = false;

		if (runtime)
		{
			GhostSpawner[] ghostSpawners = FindObjectsOfType<GhostSpawner>();
			for (int i = 0; i < ghostSpawners.Length; i++)
			{
				ghostSpawners[i].ProximityDisableAll();
			}
		}
	}
}

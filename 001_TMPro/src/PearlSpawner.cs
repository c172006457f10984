/*
 * Adds configured items over time into randomly chosen child treasure spots and saves both the
 * spawn timers and what each spot holds. AwakeChild takes control of every child
 * Resource_Treasure. LoadState restores the treasure contents, then the timers, and makes up
 * spawns missed while unsaved time passed. After that, Update spawns whenever an entry's interval
 * has elapsed on GlobalStats.TotalGameTime. A child treasure hands its shared PearlTreasureData
 * back through TreasureGathered once collected, and each change is followed by SaveState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PearlSpawner : SaveStateObject
{
	/// <summary>
	/// One entry per item to spawn. Saved timers are matched to these entries by position, so
	/// changing the list size in the inspector discards all saved timers.
	/// </summary>
	[SerializeField] public List<PearlSpawnData> m_spawnData = new List<PearlSpawnData>();
	/// <summary>
	/// One record per treasure ID that has received items. Each record is shared by reference with
	/// the matching Resource_Treasure through UpdateTreasure.
	/// </summary>
	private List<PearlTreasureData> m_treasureData = new List<PearlTreasureData>();

	private Resource_Treasure[] m_treasures;
	/// <summary>
	/// Upper bound for each item type and id within a single treasure record, enforced in
	/// AddTreasure.
	/// </summary>
	public const int m_pearlMaxQuantity = 10;

	public PearlSpawner()
	{
	}

	protected override void AwakeChild()
	{
		base.AwakeChild();

		// Disable marks each child as pearl-driven and scavenged, so its own LoadState ignores its
		// saved state and it cannot be dug until UpdateTreasure gives it data.
		m_treasures = GetComponentsInChildren<Resource_Treasure>();
		for (int index = 0; index < m_treasures.Length; index++)
		{
			m_treasures[index].Disable();
		}
	}

	public override void LoadState()
	{
		base.LoadState();

		Hashtable hash = GetSavedHash();
		// Both keys must be present; a save missing either one is treated as no save and starts
		// fresh timers.
		if (hash != null && hash.ContainsKey(SaveHashData.SpawnData) && hash.ContainsKey(SaveHashData.TreasureData))
		{
			PearlTreasuresSaveData[] pearlTreasuresData = (PearlTreasuresSaveData[])hash[SaveHashData.TreasureData];
			// Treasure records must be loaded before the spawn data. The catch-up spawns inside
			// InitSpawnData call Spawn, which looks records up by ID; in the other order, a
			// catch-up spawn would create a record that the saved one then duplicates.
			InitTreasureData(pearlTreasuresData);

			PearlSpawnerSaveData[] spawnData = (PearlSpawnerSaveData[])hash[SaveHashData.SpawnData];
			InitSpawnData(spawnData);

			// Pushes each record to every child with the same ID. A record whose ID matches no
			// child stays in the list and is still saved.
			for (int treasureIndex = 0; treasureIndex < m_treasureData.Count; treasureIndex++)
			{
				for (int index = 0; index < m_treasures.Length; index++)
				{
					if (m_treasures[index].ID == m_treasureData[treasureIndex].TreasureID)
					{
						m_treasures[index].UpdateTreasure(m_treasureData[treasureIndex], this);
					}
				}
			}
			// Persists the contents added by catch-up spawns and the advanced timers.
			SaveState();
		}
		else
		{
			InitSpawnData();
		}
	}

	private void InitTreasureData(PearlTreasuresSaveData[] treasureData)
	{
		for (int index = 0; index < treasureData.Length; index++)
		{
			m_treasureData.Add(new PearlTreasureData(treasureData[index]));
		}
	}

	private void InitSpawnData(PearlSpawnerSaveData[] spawnData)
	{
		// A count mismatch means the inspector list changed since saving, so the saved timers
		// cannot be paired and are replaced with fresh ones.
		if (spawnData.Length == m_spawnData.Count)
		{
			for (int index = 0; index < m_spawnData.Count; index++)
			{
				m_spawnData[index].Init(spawnData[index]);
				
				// Counts how many intervals fully elapsed since the saved timer and spawns that
				// many items in one go; the traced example is on CountRemainingSpawns.
				int remainingSpawns = m_spawnData[index].CountRemainingSpawns();
				for (int spawnIndex = 0; spawnIndex < remainingSpawns; spawnIndex++)
				{
					Spawn(m_spawnData[index].Item);
				}
			}
		}
		else
		{
			InitSpawnData();
		}
	}

	private void InitSpawnData()
	{
		// Entries whose requirement is not met stay inactive for this session.
		for (int index = 0; index < m_spawnData.Count; index++)
		{
			m_spawnData[index].Init();
		}
		SaveState();
	}

	private void Update()
	{
		// At most one spawn per entry per frame. SetSpawnTime restarts the timer from the current
		// time, so time past the due point is dropped here, unlike the catch-up path.
		for (int index = 0; index < m_spawnData.Count; index++)
		{
			if (m_spawnData[index].ShouldSpawn())
			{
				Spawn(m_spawnData[index].Item);
				m_spawnData[index].SetSpawnTime();
				SaveState();
			}
		}
	}

	private void Spawn(GameItem item)
	{
		// A spawner with no child treasures does nothing. Otherwise the spot is chosen uniformly,
		// whether or not it is already at the cap.
		if (m_treasures.Length > 0)
		{
			int treasureIndex = Random.Range(0, m_treasures.Length);

			// Reuses the record with the chosen spot's ID if one exists; otherwise a new record is
			// appended and handed to that spot.
			for (int index = 0; index < m_treasureData.Count; index++)
			{
				if (m_treasureData[index].TreasureID == m_treasures[treasureIndex].ID)
				{
					m_treasureData[index].AddTreasure(item);
					m_treasures[treasureIndex].UpdateTreasure(m_treasureData[index], this);
					return;
				}
			}
			m_treasureData.Add(new PearlTreasureData(m_treasures[treasureIndex].ID, item));
			m_treasures[treasureIndex].UpdateTreasure(m_treasureData[m_treasureData.Count - 1], this);
		}
	}

	protected override Hashtable GetHash()
	{
		// Keys here must match the two keys LoadState requires.
		Hashtable hash = new Hashtable();
		hash.Add(SaveHashData.TreasureData, GetTreasureData());
		hash.Add(SaveHashData.SpawnData, GetSpawnData());

		return hash;
	}

	private PearlTreasuresSaveData[] GetTreasureData()
	{
		PearlTreasuresSaveData[] treasureSaveData = new PearlTreasuresSaveData[m_treasureData.Count];
		for (int index = 0; index < m_treasureData.Count; index++)
		{
			treasureSaveData[index] = new PearlTreasuresSaveData(m_treasureData[index]);
		}

		return treasureSaveData;
	}

	private PearlSpawnerSaveData[] GetSpawnData()
	{
		PearlSpawnerSaveData[] saveData = new PearlSpawnerSaveData[m_spawnData.Count];
		for (int index = 0; index < m_spawnData.Count; index++)
		{
			saveData[index] = new PearlSpawnerSaveData(m_spawnData[index]);
		}

		return saveData;
	}

	public void TreasureGathered(PearlTreasureData treasureData)
	{
		// Only empties the record's inventory. The record keeps its ID in m_treasureData, so later
		// spawns into that spot reuse it.
		treasureData.TreasureGathered();
		SaveState();
	}

	[System.Serializable]
	public class PearlTreasureData
	{
		private int m_treasureID;
		[SerializeField] private InventoryManager.ItemInventory m_items;

		/// <summary>
		/// Goes through AddTreasure, so the per-item cap applies to the first item too.
		/// </summary>
		public PearlTreasureData(int treasureID, GameItem item)
		{
			m_treasureID = treasureID;
			m_items = new InventoryManager.ItemInventory();

			AddTreasure(item);
		}

		public PearlTreasureData(PearlTreasuresSaveData saveData)
		{
			// The inventory is created before the saved items are rebuilt into it, one GameItem
			// per saved item.
			m_items = new InventoryManager.ItemInventory();
			m_treasureID = saveData.TreasureID;

			for (int index = 0; index < saveData.Items.Length; index++)
			{
				m_items.Add(new GameItem(saveData.Items[index]));
			}
		}

		public int TreasureID { get { return m_treasureID; } }

		public void AddTreasure(GameItem item)
		{
			int currentQuantity = m_items.GetQuantity(item.type, item.id);
			// This caps the quantity per item type and id at m_pearlMaxQuantity. With 7 already
			// stored and 5 added, only 3 are kept, and once the cap is reached 0 is added. The
			// item passed in (a spawn entry's item) is left as it is.
			m_items.Add(item.type, item.id, Mathf.Clamp(item.Quantity, 0, m_pearlMaxQuantity - currentQuantity));
		}

		public List<GameItem> GetTreasure()
		{
			return m_items.GetAllItems();
		}

		public void TreasureGathered()
		{
			m_items = new InventoryManager.ItemInventory();
		}

		public bool ContainsTreasure()
		{
			return m_items.ContainsItems();
		}
	}

	[System.Serializable]
	public class PearlSpawnData
	{
		[SerializeField] public ActionRequirement m_requirement = new ActionRequirement();
		[SerializeField, MinMaxRange(1, 60 * 60)] public MinMaxRange m_spawnTime = new MinMaxRange(60, 60 * 10);
		[SerializeField] public GameItem m_item = new GameItem();

		private float m_spawnTimer;
		private float m_currentSpawnTime;
		private bool m_active;

		public PearlSpawnData()
		{
		}

		public GameItem Item { get { return m_item; } }
		public float SpawnTimer { get { return m_spawnTimer; } }
		public float CurrentSpawnTime { get { return m_currentSpawnTime; } }

		/// <summary>
		/// The timer starts only when the requirement is met; otherwise ShouldSpawn returns false
		/// until Init runs again.
		/// </summary>
		public void Init()
		{
			if (m_requirement.IsRequirementMet())
			{
				SetSpawnTime();
				m_active = true;
			}
			else
			{
				m_active = false;
			}
		}
		public void Init(PearlSpawnerSaveData saveData)
		{
			m_spawnTimer = saveData.SpawnTimer;
			m_currentSpawnTime = saveData.CurrentSpawnTime;
			
			// The requirement is re-checked on load instead of being saved, so an entry can become
			// active or inactive between sessions.
			m_active = m_requirement.IsRequirementMet();

			// A zero timer or interval means SetSpawnTime never ran for this entry, as when its
			// requirement was unmet at save time, so a fresh interval starts now.
			if (m_spawnTimer == 0 || m_currentSpawnTime == 0)
			{
				SetSpawnTime();
			}
		}

		public void SetSpawnTime()
		{
			// Draws a new interval from the inspector range (default 60 to 600, bounded 1 to 3600)
			// in the units of TotalGameTime, measured from the current total game time.
			m_currentSpawnTime = m_spawnTime.RandomValue;
			m_spawnTimer = GameManager.StatisticsManager.GlobalStats.TotalGameTime;
		}

		public bool ShouldSpawn()
		{
			// Without GlobalStats there is no clock to compare against, so nothing spawns.
			if (m_active && GameManager.StatisticsManager.GlobalStats != null)
			{
				float timeSinceSpawnStarted = (GameManager.StatisticsManager.GlobalStats.TotalGameTime - m_spawnTimer);
				return (timeSinceSpawnStarted >= m_currentSpawnTime);
			}
			return false;
		}

		/// <summary>
		/// The timer advances by each interval instead of jumping to now, so leftover time carries
		/// over. Timer 100, interval 50, now 260: 160 &gt;= 50 gives count 1 and timer 150. A new
		/// interval 80: 110 &gt;= 80 gives count 2 and timer 230. A new interval 40: 30 &lt; 40
		/// stops, returning 2.
		/// </summary>
		public int CountRemainingSpawns()
		{
			int spawnCount = 0;
			while (ShouldSpawn())
			{
				spawnCount++;
				m_spawnTimer += m_currentSpawnTime;
				m_currentSpawnTime = m_spawnTime.RandomValue;
			}
			return spawnCount;
		}
	}

	[System.Serializable]
	public class PearlSpawnSaveData : BaseSaveObject
	{
		[SerializeField] private float m_spawnTimer;
		[SerializeField] private float m_currentSpawnTime;
	}

	[System.Serializable]
	public class PearlTreasureSaveData : BaseSaveObject
	{
		[SerializeField] private int m_treasureID;
		[SerializeField] private ItemSave[] m_items;
	}


	/// <summary>
	/// Keys of the saved hash, read back by LoadState and written by GetHash.
	/// </summary>
	private enum SaveHashData
	{
		TreasureData,
		SpawnData,
	}
}

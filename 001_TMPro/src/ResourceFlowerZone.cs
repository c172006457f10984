/*
 * Fills a zone's child flower spots and saves which flower groups are still active. Spawn collects
 * the child Resource_Flower spots that are ready and works out how many to fill so that the filled
 * share reaches a random fill percentage. It then fills random ready spots with a group chosen
 * through ResourceFlowerGroup.GetGroup, marking each used group as spawned. The saved data holds
 * one bool per group.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceFlowerZone : SaveStateObject
{
	[SerializeField] bool m_overrideRespawnTime;
	[SerializeField] float m_respawnTime;

	[SerializeField] private ResourceFlowerGroup[] m_flowerGroups;
	[SerializeField, MinMaxRange(1, 100)] private MinMaxRange m_fillAmount = new MinMaxRange(75, 100);
	
	public bool OverrideRespawnTime { get { return m_overrideRespawnTime; } }
	/// <summary>
	/// Uses the zone's own respawn time when the override is set, otherwise the global flower
	/// respawn time.
	/// </summary>
	private float RespawnTime
	{
		get
		{
			if (m_overrideRespawnTime)
			{
				return m_respawnTime;
			}
			return DatabaseLoader.GlobalSettings.battle.m_flowerRespawnTime;
		}
	}

	public override void LoadState()
	{
		Hashtable hash = GetSavedHash();
		if (hash != null && hash.ContainsKey(SaveHashData.SpawnSaves))
		{
			bool[] saveData = (bool[])hash[SaveHashData.SpawnSaves];
			// Saved flags are matched to groups by position, so a changed group count ignores the
			// save. A false flag calls SetSpawned, which deactivates the group only if it is
			// one-shot.
			if (saveData.Length == m_flowerGroups.Length)
			{
				for (int index = 0; index < m_flowerGroups.Length; index++)
				{
					if (!saveData[index])
					{
						m_flowerGroups[index].SetSpawned();
					}
				}
			}
		}
	}

	protected override Hashtable GetHash()
	{
		Hashtable hash = new Hashtable();

		bool[] saveData = new bool[m_flowerGroups.Length];
		for (int index = 0; index < m_flowerGroups.Length; index++)
		{
			saveData[index] = m_flowerGroups[index].Active;
		}
		hash.Add(SaveHashData.SpawnSaves, saveData);

		return hash;
	}

	public void Spawn()
	{
		Resource_Flower[] flowers = GetComponentsInChildren<Resource_Flower>();
		if (flowers.Length > 0)
		{
			List<Resource_Flower> emptyFlowers = new List<Resource_Flower>();
			for (int index = 0; index < flowers.Length; index++)
			{
				if (flowers[index].IsReadyToSpawn(RespawnTime))
				{
					emptyFlowers.Add(flowers[index]);
				}
			}

			if (emptyFlowers.Count > 0)
			{
				// Spots not ready are counted as filled, including empty ones still waiting out
				// their respawn time. Example with 10 spots, 4 ready and a fill roll of 80: the
				// wanted count is ceil(10 * 0.8) = 8, minus 6 already filled, so 2 spots are
				// filled. A roll of 50 wants 5, which is raised to 6, so none are filled.
				int alreadySpawnedCount = flowers.Length - emptyFlowers.Count;
				int wantedSpawnCount = Mathf.CeilToInt(flowers.Length * (m_fillAmount.RandomValue / 100f));
				wantedSpawnCount = Mathf.Max(wantedSpawnCount, alreadySpawnedCount);
				int spawnCount = wantedSpawnCount - alreadySpawnedCount;
				spawnCount = Mathf.Min(spawnCount, emptyFlowers.Count);

				for (int index = 0; index < spawnCount; index++)
				{
					// Each chosen spot is removed from the list, so no spot is filled twice in one
					// call.
					int spawnIndex = Random.Range(0, emptyFlowers.Count);
					Resource_Flower flower = emptyFlowers[spawnIndex];
					emptyFlowers.RemoveAt(spawnIndex);

					ResourceFlowerGroup group = RequestSpawnGroup();
					// When no group is valid or a lone group's roll fails, the spot stays empty
					// and can be tried on the next call.
					if (group != null)
					{
						flower.Spawn(group);
						group.SetSpawned();
					}
				}
			}
		}
	}

	public ResourceFlowerGroup RequestSpawnGroup()
	{
		ResourceFlowerGroup group = ResourceFlowerGroup.GetGroup(m_flowerGroups);

		return group;
	}

	private enum SaveHashData
	{
		SpawnSaves,
	}
}

/*
 * Runs one flower spot that is either Empty or Spawned and saves that state. SpawnFlower
 * instantiates the flower prefab from the database, parents it to the spot and registers PickedUp
 * on its completed event. PickedUp records the total game time, which IsReadyToSpawn compares
 * against a respawn time. What gets saved depends on the state: the pick-up time when Empty, and
 * the flower ID and orientation flag when Spawned.
 */
using System.Collections;
using UnityEngine;

public class Resource_Flower : ResourceNode
{
	private State m_state;
	private ActionFlowerObject m_spawnedFlower;
	private int m_spawnedFlowerID;
	/// <summary>
	/// float.MinValue makes TimeSinceEmpty huge, so a spot with no save is ready to spawn at once.
	/// </summary>
	private float m_pickedTime = float.MinValue;
	private bool m_orientedToSpawner;

	public override void LoadState()
	{
		int state = GetSavedState();
		// -1 means nothing was saved, and the spot keeps its defaults: Empty and ready.
		if (state != -1)
		{
			m_state = (State)state;

			Hashtable hash = GetSavedHash();
			switch (m_state)
			{
				case State.Empty:
					InitEmpty((float)hash[SaveHashData.PickedUpTime]);
					break;
				case State.Spawned:
					// Restoring a spawned flower rebuilds the prefab from its saved ID, which also
					// saves again.
					SpawnFlower((int)hash[SaveHashData.SpawnedFlowerID], (bool)hash[SaveHashData.OrientedToSpawner]);
					break;
			}
		}
	}

	private void InitEmpty(float pickedUpTime)
	{
		m_pickedTime = pickedUpTime;
	}

	protected override int GetState() { return (int)m_state; }

	protected override Hashtable GetHash()
	{
		Hashtable hash = new Hashtable();

		switch (m_state)
		{
			case State.Empty:
				hash.Add(SaveHashData.PickedUpTime, m_pickedTime);
				break;
			case State.Spawned:
				hash.Add(SaveHashData.SpawnedFlowerID, m_spawnedFlowerID);
				hash.Add(SaveHashData.OrientedToSpawner, m_orientedToSpawner);
				break;
		}

		return hash;
	}

	public void Spawn(ResourceFlowerGroup group)
	{
		SpawnFlower(group.FlowerID, group.OrientToSpawner);
	}

	public void SpawnFlower(int flowerID, bool orientToSpawner = false)
	{
		m_state = State.Spawned;
		m_orientedToSpawner = orientToSpawner;

		DatabaseFlower flower = DatabaseLoader.Flowers.GetAsset(flowerID);

		// The spot's state, ID and orientation are recorded on the same call, so a save made after
		// pick-up or reload reproduces the flower.
		m_spawnedFlower = SpawnFlower(flower);
		m_spawnedFlower.SetData(flower, this);
		m_spawnedFlowerID = flowerID;

		if (m_spawnedFlower)
		{
			PositionSpawnedFlower(m_spawnedFlower, orientToSpawner);
		}

		m_spawnedFlower.RegisterToCompletedEvent(PickedUp);
		SaveState();
	}

	private void PickedUp()
	{
		m_state = State.Empty;
		m_pickedTime = GameManager.StatisticsManager.GlobalStats.TotalGameTime;
		SaveState();
	}

	private ActionFlowerObject SpawnFlower(DatabaseFlower flower)
	{
		GameManager.MemoryManager.RecordObject(flower);

		return GameObject.Instantiate(flower.m_flowerPrefab.Prefab);
	}

	private void PositionSpawnedFlower(ActionFlowerObject flower, bool orientToSpawner)
	{
		flower.transform.parent = this.transform;
		flower.transform.localPosition = Vector3.zero;

		if (orientToSpawner)
		{
			// Oriented flowers take only the spot's yaw. The others get a random yaw from 0 to 359
			// whole degrees.
			flower.transform.rotation = Quaternion.Euler(0, this.transform.eulerAngles.y, 0);
		}
		else
		{
			flower.transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
		}
	}

	public bool HasSpawned()
	{
		return m_state == State.Spawned;
	}

	public float TimeSinceEmpty()
	{
		return (GameManager.StatisticsManager.GlobalStats.TotalGameTime - m_pickedTime);
	}

	/// <summary>
	/// Both conditions are needed: the spot is empty, and strictly more than respawnTime has passed
	/// since the pick-up.
	/// </summary>
	public bool IsReadyToSpawn(float respawnTime)
	{
		return (!HasSpawned() && TimeSinceEmpty() > respawnTime);
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawCube(this.transform.position, Vector3.one);
	}

	private enum State
	{
		Empty,
		Spawned,
	}

	private enum SaveHashData
	{
		SpawnedFlowerID,
		PickedUpTime,
		OrientedToSpawner,
	}
}

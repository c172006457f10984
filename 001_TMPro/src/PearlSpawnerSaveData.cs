/*
 * Serializable snapshot of a pearl spawner's two timers. The values are copied from PearlSpawnData
 * so that both Unity and the VoxelBusters runtime serializer can store them. They are read back
 * through read-only properties.
 */
using UnityEngine;
using RuntimeSerialization = VoxelBusters.RuntimeSerialization;

[System.Serializable, RuntimeSerialization::RuntimeSerializable]
public class PearlSpawnerSaveData : BaseSaveObject
{
	[SerializeField]
	[RuntimeSerialization::RuntimeSerializeField]
	private float m_spawnTimer = 0;
	[SerializeField]
	[RuntimeSerialization::RuntimeSerializeField]
	private float m_currentSpawnTime = 0;
	
	public float SpawnTimer{ get{ return m_spawnTimer; } }
	public float CurrentSpawnTime{ get{ return m_currentSpawnTime; } }
	
	public PearlSpawnerSaveData()
	{
		//required for serialization
	}
	
	public PearlSpawnerSaveData( PearlSpawner.PearlSpawnData pearlSpawnData ) : base( true )
	{
		m_spawnTimer = pearlSpawnData.SpawnTimer;
		m_currentSpawnTime = pearlSpawnData.CurrentSpawnTime;
	}
}

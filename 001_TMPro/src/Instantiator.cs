/*
 * Spawns a Transform prefab either through PoolBoss or through Object.Instantiate, depending on
 * GlobalSettings.m_usePooling, and returns its component of type T. When the spawned object lacks
 * that component, it is despawned and null is returned, so no stray object remains.
 */
using UnityEngine;
using DarkTonic.PoolBoss;

public class Instantiator {

	public static T Instantiate<T>(Transform target, Vector3 position, Quaternion rotation, bool intoScene = false) where T : Object
	{
		Transform spawned = null;
		if (DatabaseLoader.GlobalSettings.m_usePooling)
		{
			spawned = PoolBoss.SpawnOutsidePool(target, position, rotation);
		}
		else
		{
			spawned = Object.Instantiate(target, position, rotation) as Transform;
		}

		if (spawned)
		{
			T component = spawned.GetComponent<T>();
			if (component)
			{
				if (intoScene)
				{
					LevelPoolItems.SpawnIntoLevel(spawned);
				}

				return component;
			}
			else
			{
				Despawn(spawned);
			}
		}

		return null;
	}

	public static T Instantiate<T>(Transform target) where T : Object
	{
		return Instantiate<T>(target, Vector3.zero, Quaternion.identity, false);
	}

	/// <summary>
	/// Uses the same pooling setting as spawning, so pooled objects go back to the pool and leave
	/// LevelPoolItems' level tracking.
	/// </summary>
	public static void Despawn(Transform target)
	{
		if (DatabaseLoader.GlobalSettings.m_usePooling)
		{
			PoolBoss.Despawn(target);
			LevelPoolItems.DeSpawnFromLevel(target);
		}
		else
		{
			Object.Destroy(target.gameObject);
		}
	}
}

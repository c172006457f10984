/*
 * Records transforms spawned into the current level and parents them under this object. All of
 * them are despawned through Instantiator when the level unloads or the manager resets. The static
 * instance is set in Awake, so the static helpers need an instance to have awoken, and the last
 * one to wake wins.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelPoolItems : BaseGameManager
{
    private static LevelPoolItems m_instance;

    private List<Transform> m_poolItems = new List<Transform>();

    public static LevelPoolItems Instance
    {
        get { return m_instance; }
    }

	private void Awake ()
    {
        m_instance = this;	
	}

    public void Spawn(Transform target)
    {
        target.parent = this.transform;
        m_poolItems.Add(target);
    }

    public static void SpawnIntoLevel(Transform transform)
    {
        Instance.Spawn(transform);
    }

    public static void DeSpawnFromLevel(Transform transform)
    {
        Instance.DeSpawn(transform);
    }

    /// <summary>
    /// Only forgets the transform; it stays parented here and is not despawned.
    /// </summary>
    public void DeSpawn(Transform transform)
    {
        m_poolItems.Remove(transform);
    }

    public override void LevelUnloading()
    {
        base.LevelUnloading();
        Clear();
    }

    public override void Reset()
    {
        base.Reset();
        Clear();
    }

    private void Clear()
    {
        for (int i = 0; i < m_poolItems.Count; i++)
        {
            Instantiator.Despawn(m_poolItems[i]);
        }
        m_poolItems.Clear();
    }
}

/*
 * Resource reference that also registers the loaded prefab as a PoolBoss pool item, once per load,
 * and removes it on unload before the base drops the prefab reference.
 */
using UnityEngine;
using DarkTonic.PoolBoss;

[System.Serializable]
public class PoolResourcePrefab<T> : ResourcePrefab<T> where T : Component
{
	[System.NonSerialized]
	bool m_pooled = false;

	/// <summary>
	/// The default load uses the "Battle Effects" category with 5 initial items and a limit of 14.
	/// </summary>
	public override void Load()
	{
		PoolLoad("Battle Effects",5,14);
	}

    public virtual void PoolLoad(string category, int initial, int limit)
    {
        base.Load();

        if(m_pooled == false && loadedPrefab)
        {
            PoolBoss.CreateNewPoolItem(loadedPrefab.transform, initial, true, limit, false, category, false);
            m_pooled = true;
        }
    }

    public override void UnLoad()
    {
        if (m_pooled && loadedPrefab)
        {
            m_pooled = false;
            PoolBoss.RemovePoolItem(loadedPrefab.transform);
        }

        base.UnLoad();
    }
	
}

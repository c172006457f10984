/*
 * Fruit asset data: the item it yields, its prefab, a grow-time range of 120 to 240 by default,
 * and whether it stays hidden until ripe.
 */
using UnityEngine;

public class SpudFruit : BaseAsset
{
    public GameItem item;

    [ResourcePrefab]
    public SpudFruitPrefab resourcePrefab = new SpudFruitPrefab();

    [SerializeField]
    [MinMaxRange( 0f, 10000f )]
    public MinMaxRange m_growTime = new MinMaxRange( 120f, 240f );

    [SerializeField]
    public bool m_hideUntilRipe = false;
    public bool HideUntilRipe { get { return m_hideUntilRipe; } }

    public MinMaxRange GrowTime { get { return m_growTime; } }
}

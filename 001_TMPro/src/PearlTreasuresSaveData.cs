/*
 * Serializable snapshot of one pearl treasure: its ID, plus its treasure items turned into
 * ItemSave entries. The data is taken from PearlTreasureData and exposed only through read-only
 * properties.
 */
using UnityEngine;
using RuntimeSerialization = VoxelBusters.RuntimeSerialization;

[System.Serializable, RuntimeSerialization::RuntimeSerializable]
public class PearlTreasuresSaveData : BaseSaveObject
{
	[SerializeField]
	[RuntimeSerialization::RuntimeSerializeField]
	private int m_treasureID = 0;
	[SerializeField]
	[RuntimeSerialization::RuntimeSerializeField]
	private ItemSave[] m_items = null;
	
	public int TreasureID{ get{ return m_treasureID; } }
	public ItemSave[] Items{ get{ return m_items; } }
	
	public PearlTreasuresSaveData()
	{
		//required for serialization
	}
	
	public PearlTreasuresSaveData( PearlSpawner.PearlTreasureData pearlTreasureData ) : base( true )
	{
		m_treasureID = pearlTreasureData.TreasureID;
		var items = pearlTreasureData.GetTreasure();
		// There is one ItemSave per item, in the same order. An empty treasure gives an empty
		// array, while the parameterless constructor leaves Items null.
		m_items = new ItemSave[ items.Count ];
		for( int i = 0; i < items.Count; ++i )
		{
			m_items[i] = new ItemSave( items[i] );
		}
	}
}

/*
 * Holds a list of level-gated items. A drop is every entry whose level range includes the given
 * level, and Load and UnLoad reach each entry's database asset.
 */
using System.Collections.Generic;
using System;

#region Class LootDropItems

[Serializable]
public class LootDropItems
{
    [NonSerialized]
    public bool open;

    public List< LevelItem > items = new List< LevelItem >( );

    #region Methods
    #region Public Methods

    public List< GameItem > GetDrops( int level )
    {
        List< GameItem > itemList = new List< GameItem >( );

        for( int i = 0; i < items.Count; i++ )
        {
            // Unlike the tiered roll in LootDropData, every in-range entry is added, so one call
            // can return several items or none.
            if( items[ i ].InRange( level ) )
                itemList.Add( items[ i ].GetItem() );
        }

        return itemList;
    }

    public bool HasItems( int level )
    {
        for( int i = 0; i < items.Count; i++ )
        {
            if( items[ i ].InRange( level ) )
                return true;
        }

        return false;
    }

    public bool Contains( GameItem item )
    {
        for( int i = 0; i < items.Count; ++i )
        {
            // Matches by GameItem equality on m_item, the same test
            // CharacterInventoryData.Contains applies.
            if( items[ i ].m_item == item )
                return true;
        }

        return false;
    }

    public void Load()
    {
        for( int i = 0; i < items.Count; ++i )
            items[ i ].m_item.DatabaseItem.Load();
    }

    public void UnLoad()
    {
        for( int i = 0; i < items.Count; ++i )
            items[ i ].m_item.DatabaseItem.UnLoad();
    }

    #endregion
    #endregion
}

#endregion

/*
 * Rolls at most one tiered drop for a given level, checking rare before uncommon before common,
 * and then appends every guaranteed item in range. Load and UnLoad forward to all four tier lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

#region Class LootDropData

[Serializable]
public class LootDropData
{
    [NonSerialized]
    public bool open;

    public LootDropItems    commonDrop;         // List of common items
    public LootDropItems    unCommonDrop;       // List of un common items
    public LootDropItems    rareDrop;           // List of rare items
    public LootDropItems    guaranteedDrop;     // List of guaranteed items

    #region Methods
    #region Public Methods

    public List< GameItem > GenerateDrops( int level )
    {
        List< GameItem > drops = new List< GameItem >( );

        // The roll is 0-99: rare needs 91-99, uncommon 71-99 and common 41-99. A tier with no
        // in-range items is skipped, so a roll of 95 with no rare items falls through to uncommon.
        int chance = UnityEngine.Random.Range( 0, 100 );
        if( rareDrop.HasItems( level ) && chance > 90 )
            drops.AddRange( rareDrop.GetDrops( level ) );
        else if( unCommonDrop.HasItems( level ) && chance > 70 )
            drops.AddRange( unCommonDrop.GetDrops( level ) );
        else if( commonDrop.HasItems( level ) && chance > 40 )
            drops.AddRange( commonDrop.GetDrops( level ) );

        drops.AddRange( guaranteedDrop.GetDrops( level ) );

        return drops;
    }

    public bool Contains( GameItem item )
    {
        return commonDrop.Contains( item ) || unCommonDrop.Contains( item ) || rareDrop.Contains( item ) || guaranteedDrop.Contains( item );
    }

    public void Load()
    {
        commonDrop.Load();
        unCommonDrop.Load();
        rareDrop.Load();
        guaranteedDrop.Load();
    }

    public void UnLoad()
    {
        commonDrop.UnLoad();
        unCommonDrop.UnLoad();
        rareDrop.UnLoad();
        guaranteedDrop.UnLoad();
    }

    #endregion
    #endregion
}

#endregion

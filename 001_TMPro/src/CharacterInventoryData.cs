/*
 * Describes what a character carries: a list of stealable items, each with a steal chance, and
 * currency bands keyed by level range. GenerateCurrency adds one random roll from every band whose
 * level range contains the given level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class CharacterInventoryData
{
    [Serializable]
    public class CurrencyData
    {
        [MinMaxRange(1, 20)]
        public MinMaxRange m_levelRange = new MinMaxRange(1, 20);
        [MinMaxRange(1, 100000)]
        public MinMaxRange m_currencyRange = new MinMaxRange(100, 100);
    }

    [Serializable]
    public class StealData
    {
        public bool overrideStealChance = false;
        public LevelItem levelItem = new LevelItem();
        public int stealChance = 100;

        /// <summary>
        /// When overridden, returns the stored chance. Otherwise it returns the item's stealFactor,
        /// and it returns -1000 when the DatabaseItem lookup gives null.
        /// </summary>
        public int GetStealChance( )
        {
            if( overrideStealChance )
                return stealChance;

            BaseItem item = levelItem.m_item.DatabaseItem;
            if( item != null )
                return item.stealFactor;

            return -1000;
        }
    }

    [NonSerialized]
    public bool open;
    [NonSerialized]
    public bool m_currencyOpen;

    public int currency;
    public List< StealData > inventoryList      = new List< StealData >( );
    public List<CurrencyData> m_currencyList    = new List<CurrencyData>();

    public int GenerateCurrency( int level )
    {
        int currency = 0;
        // Bands may overlap. With bands for levels 1-10 and 5-20, level 7 adds a roll from both,
        // and a level that falls in no band yields 0.
        for( int i = 0; i < m_currencyList.Count; ++i )
        {
            if( m_currencyList[ i ].m_levelRange.InRange( level ) )
                currency +=  m_currencyList[ i ].m_currencyRange.RandomIntValue;
        }

        return currency;
    }

    public bool Contains( GameItem gameItem )
    {
        for( int i = 0; i < inventoryList.Count; ++i )
        {
            if( inventoryList[ i ].levelItem.m_item == gameItem )
                return true;
        }

        return false;
    }
}

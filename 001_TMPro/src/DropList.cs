/*
 * Picks one drop group by a weighted roll. DropList sums m_dropChance over the groups whose
 * requirements are met and returns the items of the group the roll lands in. Each DropItems group
 * collects a drop from every entry it holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DropItems
{
    [NonSerialized]
    public bool m_isExpanded;

    public ActionRequirement m_requirements = new ActionRequirement();
    public List< DropItem > m_dropItems = new List< DropItem >();

    [Range(1,100)]
    public int m_dropChance = 100;

    public List< GameItem > GetDrop()
    {
        GameItemList list = new GameItemList();

        for( int i = 0; i < m_dropItems.Count; ++i )
            list.AddItem( m_dropItems[ i ].GetDrop() );

        return list.m_items;
    }

    public bool IsValid()
    {
        return m_requirements.IsRequirementMet();
    }
}

[Serializable]
public class DropList
{
    [NonSerialized]
    public bool m_isExpanded;

    public List< DropItems > m_dropList = new List< DropItems>();

    public List< GameItem > GetDrop()
    {
        int totalChance = 0;
        for( int i = 0; i < m_dropList.Count; ++i )
        {
            if( m_dropList[ i ].IsValid() )
                totalChance += m_dropList[ i ].m_dropChance;
        }

        // The integer Random.Range excludes its maximum. With valid weights 30 and 70, a roll of
        // 0-29 picks the first group and 30-99 the second. With no valid group, totalChance is 0
        // and the empty list is returned.
        int roll = UnityEngine.Random.Range( 0, totalChance );
        int list = 0;

        for( int i = 0; i < m_dropList.Count; ++i )
        {
            if( m_dropList[ i ].IsValid() )
            {
                list += m_dropList[ i ].m_dropChance;
                if( roll < list )
                    return m_dropList[ i ].GetDrop();
            }
        }

        return new List< GameItem >();
    }
}

/*
 * Uses up the first treasure map in the quest inventory. It sets the map's point to the Quest
 * state and removes one copy of the item. When the map is visible, it opens the party menu's map
 * at that point's warp entry and waits for a menu-closed event before ending. Otherwise, or when
 * no map is held, the action ends at once.
 */
using UnityEngine;
using System.Collections.Generic;

[ActionAttribute(Action="Party/Convert TreasureMap", Type = ActionAttribute.ActionType.Object)] 
public class ActionTreasureMap : ActionBase
{
	protected override void Activate()
	{
        TreasureMapItem map = GetFirstTreasureMap();

        if (map != null)
        {
			GameManager.MapManager.SetMapPointState(map.MapPointID, MapManager.UnlockedMapPoint.MapPointState.Quest, false );
            GameManager.InventoryManager.RemoveItem(InventoryManager.ItemType.Quest, map.ID, 1);

            // The index searched below is a position in this list, and OpenMapAtIndex receives it
            // directly.
            List<WarpManager.MapWarpEntry> points = GameManager.WarpManager.GetMapWarpList(false);
            // Stays -1 when no Map-type entry points at this map's point, which leads to
            // OpenMapAtCurrent instead.
            int index = -1;
            
            for (int i = 0; i < points.Count; i++)
            {
                if (points[i].m_type == WarpManager.MapWarpEntry.Type.Map &&
                    points[i].MapPoint.MapPoint.ID == map.MapPointID)
                {
                    index = i;
                    break;
                }
            }
            
            if(GameManager.MapManager.MapVisible())
            {
                GameManager.GUIManager.OpenPartyMenu( false );
    
                if (index >= 0)
                {
                    GameManager.GUIManager.GetPartyMenu().OpenMapAtIndex(index);
                }
    
                else
                {
                    GameManager.GUIManager.GetPartyMenu().OpenMapAtCurrent();
                }
    
                GameManager.GUIManager.RegisterForMenuClosedEvent(EndAction);
            }
            else
            {
                EndAction();
            }
        }

        else
        {
            EndAction();
        }
	}

    /// <summary>
    /// Returns the first quest item, in list order, whose database entry is a TreasureMapItem, or
    /// null when none is held.
    /// </summary>
    TreasureMapItem GetFirstTreasureMap()
    {
        InventoryManager.ItemList questList = 
            GameManager.InventoryManager.GetItemList(InventoryManager.ItemType.Quest);

        for (int i = 0; i < questList.items.Count; i++)
        {
            if(questList.items[i].DatabaseItem is TreasureMapItem)
            {
                return (TreasureMapItem)questList.items[i].DatabaseItem;
            }
        }

        return null;
    }
}

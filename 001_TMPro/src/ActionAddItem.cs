/*
 * Adds items to the inventory or removes them, optionally showing a text window about it. When a
 * window is shown, EndAction is its callback and the method returns early; in every other path
 * EndAction runs at the end.
 */
using System.Collections.Generic;
using UnityEngine;

[ActionAttribute("Party/Modify Inventory", ActionAttribute.ActionType.Normal | ActionAttribute.ActionType.Local | ActionAttribute.ActionType.Sequence)]
public class ActionAddItem : ActionBase
{
    public enum Type
    {
        Add,
        Remove,
    }

    public Type type = Type.Add;
    public bool includeNotification = false;
    public GameItem itemInfo = new GameItem();
    public List<GameItem> m_items = new List<GameItem>();

    protected override void Activate()
    {
        if (type == Type.Add)
        {
            // A type of Non on the single item selects the list m_items instead. Otherwise only
            // itemInfo is added and the list is ignored.
            if (itemInfo.type != InventoryManager.ItemType.Non)
            {
                GameManager.InventoryManager.AddItem(itemInfo.type, itemInfo.id, itemInfo.Quantity, true);

                if (includeNotification)
                {
                    GameManager.TextWindowManager.ShowItemReceivedText(itemInfo, EndAction);
                    return;
                }
            }
            else
            {
                GameManager.InventoryManager.AddItems(m_items);

                if (includeNotification)
                {
                    GameManager.TextWindowManager.ShowItemsReceivedText(m_items, 0, EndAction);
                    return;
                }
            }
        }
        else if (type == Type.Remove)
        {
            // Removal uses itemInfo alone and never the list. If RemoveItem returns false, no
            // window shows and the action ends at once.
            bool itemRemoved = GameManager.InventoryManager.RemoveItem(itemInfo.type, itemInfo.id, itemInfo.Quantity);

            if (itemRemoved && includeNotification)
            {
                GameManager.TextWindowManager.ShowItemRemovedText(itemInfo, EndAction);
                return;
            }
        }

        EndAction();
    }
}

/// <summary>
/// Swaps the first tablet found among quest items for the item it converts to, optionally showing a
/// received-item notice before ending.
/// </summary>
[Action("Party/Convert Tablet", ActionAttribute.ActionType.Other)]
public class ActionConvertTablet : ActionBase
{
  public bool m_includeNotification;

  protected override void Activate()
  {
    // With no tablet in the quest list nothing changes and the action ends.
    TabletItem firstTablet = this.GetFirstTablet();
    if (firstTablet != (TabletItem) null)
    {
      GameManager.InventoryManager.AddItem(firstTablet.m_convertsToItem);
      GameManager.InventoryManager.RemoveItem(InventoryManager.ItemType.Quest, firstTablet.ID, 1);
      if (this.m_includeNotification)
      {
        GameManager.TextWindowManager.ShowItemReceivedText(firstTablet.m_convertsToItem, new TextWindow.TextFinished(this.EndAction));
        return;
      }
    }
    this.EndAction();
  }

  /// <summary>
  /// Scans quest items in list order and returns the first whose database item is a TabletItem, or
  /// null.
  /// </summary>
  private TabletItem GetFirstTablet()
  {
    InventoryManager.ItemList itemList = GameManager.InventoryManager.GetItemList(InventoryManager.ItemType.Quest);
    for (int index = 0; index < itemList.items.Count; ++index)
    {
      if (itemList.items[index].DatabaseItem is TabletItem)
        return itemList.items[index].DatabaseItem as TabletItem;
    }
    return (TabletItem) null;
  }
}

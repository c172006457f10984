using UnityEngine;

/// <summary>
/// Wisdom tablet, replaces self with item
/// </summary>
public class TabletItem : QuestItem
{
    /// <summary>
    /// The item this tablet is swapped for when it is converted.
    /// </summary>
    public GameItem m_convertsToItem;
}

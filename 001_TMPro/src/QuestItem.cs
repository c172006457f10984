/*
 * Item subclass adding nothing beyond calling the base constructor.
 */
using UnityEngine;

public class QuestItem : BaseItem
{
    public QuestItem()
        : base()
    {
    }
}

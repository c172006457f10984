/*
 * Item type for equipment, which adds a stat modification set to BaseItem.
 */
using UnityEngine;

public class BaseEquipment : BaseItem
{
    public StatModSystem.StatModification statModification = new StatModSystem.StatModification();

}

/*
 * Pickup carried by a critter: on pickup, the BaseCritter on the same object, if there is one, is
 * destroyed.
 */
using UnityEngine;

public class ActionPickupObjectFromCritter : ActionPickupObject
{
    protected BaseCritter critter;

    protected override void AwakeChild()
    {
        critter = GetComponent<BaseCritter>();
        base.AwakeChild();
    }

    protected override void Clear()
    {
        if (critter != null)
        {
            critter.Destroy();
        }
    }
}

/*
 * Gear item type derived from BaseEquipment that adds no members of its own.
 */
using UnityEngine;

public class BaseGear : BaseEquipment
{

}

/*
 * Item holding a material kind and an XP value.
 */
using UnityEngine;

public class MaterialItem : BaseItem
{
    public Type type;
    public int xpValue;

    public enum Type
    {
        Metal,
        Wood,
        Other,
    }
}

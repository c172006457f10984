/*
 * Carries no data; its presence alone marks a field, as a Unity PropertyAttribute.
 */
using UnityEngine;

public class BoxedAttribute : PropertyAttribute
{
    public BoxedAttribute()
    { }
}

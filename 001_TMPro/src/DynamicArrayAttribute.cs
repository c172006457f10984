/*
 * Property attribute with no data, restricted by AttributeUsage to fields only.
 */
using System;
using UnityEngine;

[AttributeUsageAttribute(AttributeTargets.Field)]
public class DynamicArrayAttribute : PropertyAttribute
{
    public DynamicArrayAttribute()
    {
    }
}

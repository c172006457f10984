/*
 * Data-free field attribute; AttributeUsage allows one per field and is inherited.
 */
using UnityEngine;
using System;

[AttributeUsageAttribute(
    AttributeTargets.Field,
    Inherited = true,
    AllowMultiple = false
)]
public class TagAttribute : PropertyAttribute
{
    public TagAttribute()
    {

    }
}

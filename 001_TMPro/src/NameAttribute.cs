/*
 * Marker property attribute with no data; only its presence matters.
 */
using UnityEngine;

public class NameAttribute : PropertyAttribute
{
    public NameAttribute()
    { }
}

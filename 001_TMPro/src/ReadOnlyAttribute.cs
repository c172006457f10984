/*
 * Marker property attribute with no data; only its presence matters.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
    public ReadOnlyAttribute()
    { }
}

/*
 * Marker property attribute with no data; only its presence matters.
 */
using UnityEngine;

public class PathAttribute : PropertyAttribute
{
    public PathAttribute()
    { }
}

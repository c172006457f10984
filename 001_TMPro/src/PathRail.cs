/*
 * Base for rails that turn a world target into a value that readers sample.
 */
using UnityEngine;

public abstract class PathRail : MonoBehaviour 
{
    public abstract float GetRailValue (Vector3 target);
}

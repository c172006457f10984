/*
 * Reads one rail's value for the target, eases it, and samples that value on the path's positions
 * and Euler rotations; Init must run first.
 */
using UnityEngine;

public class SingleRailReader : RailPathReader 
{
    public PathRail rail;
    public FoMPath path;

    public override void InitChild()
    {
        path.Init();
    }

    public override void GetPosition(out Vector3 position, out Vector3 rotation, Vector3 target)
    {
        float value = rail.GetRailValue(target);
        value = easeFunction(0.0f, 1.0f, value);

        position = FoMPath.PointOnPath(path.Positions, value);
        rotation = FoMPath.PointOnPath(path.Rotations, value); 
    }
}

/*
 * Builds a camera pose from two rails read together. The x rail's eased value picks the horizontal
 * position, yaw and roll from its path, while the y rail's value picks height and pitch from the
 * other path. Both paths are initialised through the base Init, which must run before GetPosition
 * so that easeFunction is set.
 */
using UnityEngine;

public class CrossRailReader : RailPathReader 
{
    public FoMPath xPath;
    public PathRail xRail;

    public FoMPath yPath;
    public PathRail yRail;

    public override void InitChild()
    {
        xPath.Init();
        yPath.Init();
    }

    public override void GetPosition(out Vector3 position, out Vector3 rotation, Vector3 target)
    {
        float xValue = xRail.GetRailValue(target);
        float yValue = yRail.GetRailValue(target);

        xValue = easeFunction(0.0f, 1.0f, xValue);
        yValue = easeFunction(0.0f, 1.0f, yValue);

        Vector3 positionXAlong = FoMPath.PointOnPath(xPath.Positions, xValue);
        Vector3 positionYAlong = FoMPath.PointOnPath(yPath.Positions, yValue);

        position = Vector3.zero;

        position.x = positionXAlong.x;
        position.z = positionXAlong.z;

        position.y = positionYAlong.y;

        Vector3 xRotation = FoMPath.PointOnPath(xPath.Rotations, xValue);
        Vector3 yRotation = FoMPath.PointOnPath(yPath.Rotations, yValue);

        rotation = Vector3.zero;
        rotation.x = yRotation.x;
        rotation.y = xRotation.y;
        rotation.z = xRotation.z;
    }
}

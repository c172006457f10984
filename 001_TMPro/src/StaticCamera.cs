/*
 * On activation, snaps the camera mover to this object's position and rotation.
 */
using UnityEngine;

public class StaticCamera : BaseCamera
{
    protected override void ActivateChild()
    {
        base.ActivateChild();

        cameraMover.position = transform.position;
        cameraMover.rotation = transform.rotation;
    }
}

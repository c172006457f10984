/*
 * On activation, snaps the camera mover to its parent's origin with no local rotation.
 */
using UnityEngine;

public class AnimationCamera : BaseCamera 
{
    protected override void ActivateChild()
    {
        base.ActivateChild();

        cameraMover.localPosition = Vector3.zero;
        cameraMover.localRotation = Quaternion.identity;
    }
}

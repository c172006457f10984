/*
 * Snaps the mover to this object's pose on activation, then turns it each frame to face a target
 * until StopTrack clears it.
 */
using UnityEngine;

public class CutsceneTargetCamera : BaseCamera
{
    private Transform m_target;

    protected override void ActivateChild()
    {
        base.ActivateChild();

        cameraMover.position = transform.position;
        cameraMover.rotation = transform.rotation;
    }

    public void SetTarget(Transform target)
    {
        m_target = target;
    }

    private void Update()
    {
        if(m_target)
        {
            cameraMover.LookAt(m_target);
        }
    }

    public void StopTrack()
    {
        m_target = null;
    }

}

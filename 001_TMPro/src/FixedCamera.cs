/*
 * Keeps the camera in place and rotates the mover to aim at LookPosition. Yaw and pitch can each
 * be switched on or off, offset and clamped, and the turn can be damped. Yaw is measured on the
 * target's horizontal projection in this object's space, and pitch is measured against the yawed
 * frame. Both are applied on top of this object's rotation.
 */
using UnityEngine;

public class FixedCamera : TargetCamera
{
    public float xOffset;

    public float yOffset;

    public bool smooth = true;

    public float damping = 6.0f;

    [MinMaxRange(-89, 89)]
    public MinMaxRange m_xRotationClamp = new MinMaxRange(-89f, 89f);

    public bool xRotatationOn = true;

    [MinMaxRange(-180, 180)]
    public MinMaxRange m_yRotationClamp = new MinMaxRange(-180f, 180f);

    public bool yRotatationOn = true;

    protected override void UpdateChild()
    {
        if (Active && target)
        {
            Target(LookPosition, smooth);
        }
    }


    public void Target(Vector3 position, bool smooth)
    {
        ValidateTargetMover();

        float y = transform.localEulerAngles.y;
        float x = transform.localEulerAngles.x;

        Vector3 localTargetPosition = transform.InverseTransformPoint(position);

        //Y ROTATION

        var slope = localTargetPosition; slope.y = 0f;

        var itself = transform.rotation;
        // yRotation keeps the raw yaw, without offset or clamp, and supplies the frame in which
        // pitch is measured.
        var yRotation = itself;

        y = FoMUtility.AngleBetween(Vector3.forward, slope, Vector3.up);
        yRotation = Quaternion.AngleAxis(y, Vector3.up) * itself;

        if(yRotatationOn)
        {
            y += yOffset;
            y = Mathf.Clamp(y, m_yRotationClamp.Min, m_yRotationClamp.Max);
            itself = Quaternion.AngleAxis(y, Vector3.up) * itself;
        }

        //X ROTATION

        if (xRotatationOn)
        {
            var right = yRotation * Vector3.right;
            var forward = yRotation * Vector3.forward;

            Debug.DrawRay(transform.position, right * 10f, Color.yellow);
            Debug.DrawRay(transform.position, forward * 10f, Color.green);

            x = FoMUtility.AngleBetween(forward, transform.TransformDirection(localTargetPosition), right);

            x += xOffset;

            x = Mathf.Clamp(x, m_xRotationClamp.Min, m_xRotationClamp.Max);

            // Pitch turns about the right axis of the already yawed rotation, so the clamped yaw
            // and pitch stack in that order.
            itself = Quaternion.AngleAxis(x, itself * Vector3.right) * itself;
        }

        Debug.DrawRay(transform.position, transform.TransformPoint(localTargetPosition * 10f), Color.red);

        // With damping 6 and a 0.016 s frame, the mover covers roughly 10% of the remaining angle
        // per frame.
        if (smooth)
        {
            // Smoothed rotation uses the clamped composite; the unsmoothed branch applies the
            // same composite directly.
            cameraMover.rotation = Quaternion.Lerp(cameraMover.rotation, itself, Time.deltaTime * damping);
        }
        else
        {
            cameraMover.rotation = itself;
        }
    }

    public void TestAngle(float xAngle, float yAngle)
    {

    }

    protected override void ActivateChild()
    {
        base.ActivateChild();

        // Starts from this object's pose so the first damped frames ease from here.
        cameraMover.position = transform.position;
        cameraMover.rotation = transform.rotation;
    }

    void OnDrawGizmosSelected()
    {
    }

    [ContextMenu("Remove Component")]
    void Remove()
    {
      
    }

    [ContextMenu("Reset")]
    void Reset()
    {
    }
}

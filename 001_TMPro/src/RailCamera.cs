/*
 * Moves the camera mover to the pose a RailPathReader gives for the base look position. It either
 * uses the path's Euler rotation or aims at the target.
 */
using UnityEngine;

public class RailCamera : TargetCamera
{
    public enum Type 
    {
        LookAt,
        Rotate
    }

    public RailPathReader railReader;
    public bool           lerp;
    public float          speed;

    public Type type     = Type.Rotate;

    protected override void UpdateChild()
    {
        if (Active)
        {
            UpdatePosition(LookPosition, lerp);
        }
    }

    protected override void ActivateChild()
    {
        base.ActivateChild();
        // Init sets the reader's easing function, so it must run before the first GetPosition
        // call; this first placement snaps without lerp.
        railReader.Init();
        
        UpdatePosition(LookPosition, false);
    }

    public void UpdatePosition(Vector3 target, bool lerp)
    {
        Vector3 position;
        Vector3 rotation;
        railReader.GetPosition(out position, out rotation, target); 

        Quaternion finalRotation;

        if (type == Type.Rotate)
        {
            finalRotation = Quaternion.Euler(rotation); 
        }
        else
        {
            // Aims from the new camera position on the rail.
            finalRotation = Quaternion.LookRotation(target - position);
        }

        SetPosition(position, finalRotation, lerp);
    }
    
    void SetPosition(Vector3 position, Quaternion rotation, bool lerp)
    {
        ValidateTargetMover();

        if (lerp)
        {
            // The factor is deltaTime times speed and Lerp clamps it, so speed 0 never moves the
            // camera and a factor of 1 or more snaps it.
            cameraMover.position = Vector3.Lerp(cameraMover.position, position, Time.deltaTime * speed);
            cameraMover.rotation = Quaternion.Lerp(cameraMover.rotation, rotation, Time.deltaTime * speed);
        }
        else
        {
            cameraMover.position = position;
            cameraMover.rotation = rotation;
        }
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

/*
 * Straight segment of length `length`, centred on this object along its forward axis, carrying an
 * iTween path that RailCameraTest samples.
 */
using UnityEngine;

public class CameraRail : MonoBehaviour
{
    public CameraRail nextRail;
    public iTweenPath path;

    public float length = 1.0f;

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position + transform.forward * (length * 0.5f), transform.position + -transform.forward * (length*0.5f));
    }
    
    public Vector3 GetStartPoint()
    {
        // Start is the back end and end is the forward end.
        return transform.position - transform.forward * length * 0.5f;
    }

    public Vector3 GetEndPoint()
    {
        return transform.position + transform.forward * length * 0.5f;
    }
}

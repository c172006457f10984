using UnityEngine;

public class LinearRail : PathRail 
{
    public float length = 1;

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        Vector3 right = transform.right * 0.25f;

        Gizmos.DrawLine(transform.position + transform.forward * (length * 0.5f) + right, transform.position + -transform.forward * (length*0.5f) + right);
        Gizmos.DrawLine(transform.position + transform.forward * (length * 0.5f) - right, transform.position + -transform.forward * (length*0.5f) - right);
    }

    public Vector3 GetStartPoint()
    {
        return transform.position - transform.forward * length * 0.5f;
    }

    public Vector3 GetEndPoint()
    {
        return transform.position + transform.forward * length * 0.5f;
    }

    public override float GetRailValue (Vector3 target)
    {
        Vector3 local        = transform.InverseTransformPoint(target);
        // Local z runs from -length/2 at the start to +length/2 at the end. With length 4 and
        // local z 1 the value is (1+2)/4 = 0.75, and points past either end clamp to 0 or 1.
        float   localPostion = (local.z + length * 0.5f);

        return Mathf.Clamp01(localPostion / length); 
    }
}

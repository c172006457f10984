/*
 * Maps a target's horizontal bearing from this object to a 0..1 rail value. Straight ahead along
 * forward gives 0.5, bearings to the right approach 1, and bearings to the left approach 0 across
 * the arc.
 */
using UnityEngine;

public class ArcRail : PathRail 
{
    public bool      invertDirection;
    public float     arc = 90;
    public float     radius = 2f;

    public override float GetRailValue(Vector3 target)
    {
        Vector3 heading = target - transform.position;

        float angle = AngleBetween(transform.forward, heading, Vector3.up);

        float arcHalf = arc * 0.5f;
        // With arc 90, a target 22.5 degrees to the left gives 22.5/45 = 0.5, then Lerp(0.5, 0,
        // 0.5) = 0.25. Mathf.Lerp clamps t, so bearings past half the arc stay at 0 or 1.
        float value   = Mathf.Abs(angle) / arcHalf;

        if (angle >= 0)
        {
            value = Mathf.Lerp(0.5f, 1f, value);
        }
        else
        {
            value = Mathf.Lerp(0.5f, 0f, value);
        }

        if (invertDirection)
        {
            value = 1f - value;
        }

        return value;
    }

    // signed angle between
    public static float AngleBetween(Vector3 one, Vector3 two, Vector3 axis)
    {
        // Zeroes the part along an axis-aligned axis so both vectors lie in its plane. The sign
        // then depends on which side of Cross(axis, one) the second vector falls.
        Vector3 constrainRotation = new Vector3(1f - axis.x, 1f - axis.y, 1f - axis.z); //1 - magnitude

        one = new Vector3(one.x * constrainRotation.x, one.y * constrainRotation.y, one.z * constrainRotation.z);
        two = new Vector3(two.x * constrainRotation.x, two.y * constrainRotation.y, two.z * constrainRotation.z);

        Vector3 cross    = Vector3.Cross(axis, one);

        float   angle    = Vector3.Angle(two, one);
        float   angleSgn = (Vector3.Dot(two, cross) > 0) ? 1.0f : -1.0f;

        return angleSgn * angle;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, 0.35f);

    }
}

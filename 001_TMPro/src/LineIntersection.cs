/*
 * Editor gizmo demo: draws a red line segment, a yellow sphere of radius distance around this
 * object, and green cubes where the line meets the sphere.
 */
using UnityEngine;

public class LineIntersection : MonoBehaviour {

    public Vector3 lineFrom = new Vector3(0, 0, 0);
    public Vector3 lineTo = new Vector3(10, 10, 0);
    public float distance = 6;


    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(lineFrom, lineTo);
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, distance);
        Vector3[] result = LineCircleIntersection(transform.position, distance, lineFrom, lineTo);
        if (result != null)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawCube(result[0], Vector3.one);
            if (result.Length == 2)
            {
                Gizmos.DrawCube(result[1], Vector3.one);
            }
        }
    }

    /// <summary>
    /// Solves |rayStart + t·direction − center|² = radius² as a quadratic in t, where t is 0 at
    /// rayStart and 1 at rayEnd. Only t ≥ 0 counts, so hits beyond rayEnd are kept. Example with
    /// the default line and center at the origin: a is 200, b is 0 and c is −36, so t ≈ ±0.424 and
    /// one point lands near (4.24, 4.24, 0).
    /// </summary>
    public Vector3[] LineCircleIntersection(
        Vector3 center,
        float radius,
        Vector3 rayStart,
        Vector3 rayEnd)
    {
        Vector3 direction = rayEnd - rayStart;
        Vector3 offsetFromCenter = rayStart - center;

        float a = Vector3.Dot(direction, direction);
        float b = 2 * Vector3.Dot(offsetFromCenter, direction);
        float c = Vector3.Dot(offsetFromCenter, offsetFromCenter) - (radius * radius);

        float discriminant = b * b - 4 * a * c;

        if (discriminant >= 0)
        {
            discriminant = Mathf.Sqrt(discriminant);
            float t1 = (-b - discriminant) / (2 * a);
            float t2 = (-b + discriminant) / (2 * a);

            // Both hits lie ahead when the start is outside the sphere; a tangent line gives two
            // equal points.
            if (t1 >= 0 && t2 >= 0)
            {
                Vector3[] results = new Vector3[2];
                results[0] = rayStart + direction * t1;
                results[1] = rayStart + direction * t2;

                return results;
            }
            else
            {
                Vector3[] results = new Vector3[1];
                if (t1 >= 0)
                {
                    results[0] = rayStart + direction * t1;
                }
                else if (t2 >= 0)
                {
                    results[0] = rayStart + direction * t2;
                }
                else
                {
                    return null;
                }
                return results;
            }
        }
        return null;
    }
}

using UnityEngine;

/// <summary>
/// A path through its child nodes, in order: Init reads each node's position and rotation (euler
/// angles), and PointOnPath gives the point a fraction of the way along a smooth (Catmull-Rom)
/// curve through such a list.
/// </summary>
public class FoMPath : MonoBehaviour
{
    private Vector3[] m_positions = new Vector3[0];
    private Vector3[] m_rotations = new Vector3[0];

    public Vector3[] Positions { get { return m_positions; } }
    public Vector3[] Rotations { get { return m_rotations; } }

    public void Init()
    {
        int count = transform.childCount;
        m_positions = new Vector3[count];
        m_rotations = new Vector3[count];

        for (int i = 0; i < count; i++)
        {
            Transform node = transform.GetChild(i);
            m_positions[i] = node.position;
            m_rotations[i] = node.eulerAngles;
        }
    }

    /// <summary>
    /// t runs from 0 (first node) to 1 (last node), each segment taking an equal share; it is
    /// clamped to that range. An empty path gives zero, a single node that node.
    /// </summary>
    public static Vector3 PointOnPath(Vector3[] path, float t)
    {
        if (path == null || path.Length == 0)
        {
            return Vector3.zero;
        }
        if (path.Length == 1)
        {
            return path[0];
        }

        t = Mathf.Clamp01(t);

        int segments = path.Length - 1;
        int segment = Mathf.Min(Mathf.FloorToInt(t * segments), segments - 1);
        float u = t * segments - segment;

        // The end points are mirrored so the curve starts and ends on the first and last node.
        Vector3 p1 = path[segment];
        Vector3 p2 = path[segment + 1];
        Vector3 p0 = segment > 0 ? path[segment - 1] : p1 + (p1 - p2);
        Vector3 p3 = segment + 2 < path.Length ? path[segment + 2] : p2 + (p2 - p1);

        return 0.5f * ((2f * p1)
            + (-p0 + p2) * u
            + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u * u
            + (-p0 + 3f * p1 - 3f * p2 + p3) * u * u * u);
    }
}

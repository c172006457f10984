// Stand-in for the IxvoZo bezier spline: BezierSplineComponent holds a BezierSpline through
// points given in the component's local space. Build joins each pair of neighbouring points
// with a cubic bezier segment whose handles make the curve smooth through every point (each
// point's tangent is parallel to the line between its neighbours).
using System;
using UnityEngine;

namespace IxvoZo
{
    public class BezierSplineComponent : MonoBehaviour
    {
        [SerializeField]
        BezierSpline m_spline = new BezierSpline();

        public BezierSpline Spline { get { return m_spline; } }
    }

    [Serializable]
    public class BezierSpline
    {
        [Serializable]
        public struct BezierPoint
        {
            public Vector3 m_point;
        }

        public BezierPoint[] m_points = new BezierPoint[0];

        // Four control points per segment: start, start handle, end handle, end.
        Vector3[] m_segments = new Vector3[0];

        public void Build()
        {
            int count = m_points.Length;
            m_segments = new Vector3[Math.Max(count - 1, 0) * 4];
            for (int i = 0; i + 1 < count; i++)
            {
                Vector3 start = m_points[i].m_point, end = m_points[i + 1].m_point;
                m_segments[i * 4] = start;
                m_segments[i * 4 + 1] = start + Tangent(i) / 3f;
                m_segments[i * 4 + 2] = end - Tangent(i + 1) / 3f;
                m_segments[i * 4 + 3] = end;
            }
        }

        Vector3 Tangent(int i)
        {
            int last = m_points.Length - 1;
            if (i == 0) return m_points[1].m_point - m_points[0].m_point;
            if (i == last) return m_points[last].m_point - m_points[last - 1].m_point;
            return (m_points[i + 1].m_point - m_points[i - 1].m_point) * 0.5f;
        }
    }
}

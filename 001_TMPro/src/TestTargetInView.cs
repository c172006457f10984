/*
 * Each frame, in edit mode too, tests whether m_target lies within horizontal and vertical viewing
 * angles around this transform's forward axis. It stores the results in two public flags and draws
 * the four limit lines, 10 units long, as gizmos. m_target must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class TestTargetInView : MonoBehaviour
{
    public float m_horizontalView;
    public float m_verticalView;

    public bool m_inVerticalView;
    public bool m_inHorizontalView;
    public Transform m_target;

    void Update()
    {
        // Working in local space makes both angles relative to this transform's facing rather than
        // the world axes.
        var localPosition = transform.InverseTransformPoint(m_target.position);

        var localHorizontalPosition = localPosition;
        localHorizontalPosition.y = 0;
        // The horizontal angle is the turn from forward to the target flattened onto the local XZ
        // plane.
        float horizontalAngle = Vector3.Angle(Vector3.forward, localHorizontalPosition);

        var localVerticalPosition = localPosition;
        localVerticalPosition.y = 0;
        // The vertical angle is the elevation between the target direction and its flat
        // projection. Example: with m_verticalView 60, the target counts as in view while that
        // angle is under 30 degrees; exactly 30 is outside.
        float verticalAngle = Vector3.Angle(localPosition, localVerticalPosition);

        m_inVerticalView = (verticalAngle < (m_verticalView * 0.5f));
        m_inHorizontalView = (horizontalAngle < (m_horizontalView * 0.5f));
    }

    void OnDrawGizmos()
    {
        Vector3 leftLimitVertial = Quaternion.AngleAxis(-m_verticalView * 0.5f, transform.right) * transform.forward;
        Gizmos.DrawLine(transform.position, transform.position + leftLimitVertial * 10f);

        Vector3 rightLimitVertial = Quaternion.AngleAxis(m_verticalView * 0.5f, transform.right) * transform.forward;
        Gizmos.DrawLine(transform.position, transform.position + rightLimitVertial * 10f);

        Vector3 leftLimitHorizontal = Quaternion.AngleAxis(-m_horizontalView * 0.5f, transform.up) * transform.forward;
        Gizmos.DrawLine(transform.position, transform.position + leftLimitHorizontal * 10f);

        Vector3 rightLimitHorizontal = Quaternion.AngleAxis(m_horizontalView * 0.5f, transform.up) * transform.forward;
        Gizmos.DrawLine(transform.position, transform.position + rightLimitHorizontal * 10f);
    }
}

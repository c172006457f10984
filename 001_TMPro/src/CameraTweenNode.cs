/*
 * Describes a framing for NodeCamera at this object's position: an orbit rotation, distance and
 * offset, an influence radius and maxDistance, and optional static-shot settings. NodeCamera
 * writes weight and calcDistance on each node every frame. Rotation, Distance and Offset return
 * the stored values already scaled by that weight, so the camera can simply add them up.
 */
using UnityEngine;

public class CameraTweenNode : MonoBehaviour
{
    public enum StaticType
    {
        Clip,
        Fade,
        Tween
    }

    /// <summary>
    /// Exponent applied to this node's relative weight when NodeCamera blends all nodes; higher
    /// values favour the nearer node more sharply.
    /// </summary>
    [SerializeField]
    [Range(1f, 10f)]
    private float power = 1f;

    [SerializeField]
    private Vector2 rotation = new Vector2(25f, 0f);

    [SerializeField]
    private float distance = 18f;

    [SerializeField]
    private Vector3 offset;

    [SerializeField]
    private float radius;

    [SerializeField]
    private float maxDistance = 15f;

    [SerializeField]
    private bool m_static;

    /// <summary>
    /// Passed to the screen fade for Fade nodes, and multiplies the tween speed for Tween nodes.
    /// </summary>
    [SerializeField]
    [Range(0f, 5f)]
    private float m_staticValue = 1f;

    [SerializeField]
    private StaticType m_staticType = StaticType.Clip;

    /// <summary>
    /// Hides Component.transform; it is filled lazily by the Transform property.
    /// </summary>
    [System.NonSerialized]
    private Transform transform;

    [System.NonSerialized]
    [HideInInspector]
    public float weight;

    [System.NonSerialized]
    [HideInInspector]
    public float calcDistance;

    public float Power
    {
        get { return power; }
    }

    public Vector2 EulerRotation
    {
        get { return rotation; }
    }

    public Vector3 Rotation
    {
        get { return rotation * weight; }
    }

    public float Distance
    {
        get { return distance * weight; }
    }

    public Vector3 Offset
    {
        get { return offset * weight; }
    }

    public float Radius
    {
        get { return radius; }
    }

    public float MaxDistance
    {
        get { return maxDistance; }
    }

    public bool Static
    {
        get { return m_static; }
    }

    public StaticType ClipType
    {
        get { return m_staticType; }
    }

    public float StaticValue
    {
        get { return m_staticValue; }
    }

    public Transform Transform
    {
        get 
        {
            if (!transform)
            {
                transform = base.transform;
            }
            return transform;
        }
    }

    public Vector3 Position
    {
        get { return Transform.position; }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;

        Gizmos.DrawSphere(Transform.position, 0.25f);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(Transform.position, radius);

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(Transform.position, maxDistance);
    }
}

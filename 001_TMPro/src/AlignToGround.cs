/*
 * Keeps an object sitting on, and tilted to, colliders on one physics layer, every frame in the
 * editor and optionally in play. There are two modes. One ray below the parent gives a hit point
 * and normal, or four rays under the corners of a rectangle, sized by m_size and the object's
 * world scale, give an averaged point and a normal built from the four hits. The heading follows
 * the parent's right axis while the up axis follows the ground. The object is moved only when it
 * has a separate parent; otherwise it is only rotated.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AlignToGround : MonoBehaviour
{
    [SerializeField]
    private bool m_cornerAlignment;
    [SerializeField]
    private Vector2 m_rectangleSize;


    [SerializeField]
    private bool m_debug;
    /// <summary>
    /// Frame of reference for the probe rays. When left empty, the parent property fills it with
    /// the transform's parent, or with the object itself at the root.
    /// </summary>
    [SerializeField] private Transform m_parent;

    private Transform parent
    {
        get
        {
            if (!m_parent)
            {
                m_parent = transform.parent;
                if (!m_parent)
                {
                    // At the root the object measures from itself, and the align methods then
                    // rotate it but never move it.
                    m_parent = transform;
                }
            }

            return m_parent;
        }
    }

    /// <summary>
    /// Multiplies the corner offsets. With m_size 1 and a world scale of (2,1,4), the corners sit 1
    /// unit left and right and 2 units front and back of the parent.
    /// </summary>
    [SerializeField] private float m_size = 1;
    /// <summary>
    /// When true, Update does nothing in a built player; in the editor the alignment runs either
    /// way.
    /// </summary>
    [SerializeField] private bool m_onlyInEditor = true;

    private Transform m_transform;

    /// <summary>
    /// Caches base.transform and hides the inherited property, so every transform use in this class
    /// goes through the cache.
    /// </summary>
    private Transform transform
    {
        get
        {
            if (!m_transform)
            {
                m_transform = base.transform;
            }

            return m_transform;
        }
    }

    private void Update()
    {
        if (Application.isEditor || !m_onlyInEditor)
        {
            if(m_cornerAlignment)
            {
                AlignCorners();
            }
            else
            {
                AlignCenter();
            }
        }
    }


    void AlignCorners()
    {
        Vector3 basePos = parent.position;
        Vector3 frontDirection = parent.forward * m_size;
        Vector3 backDirection = -parent.forward * m_size;
        Vector3 rightDirection = parent.right * m_size;
        Vector3 leftDirection = -parent.right * m_size;


        // All four read the same world scale: x sets the width and z the depth of the probe
        // rectangle.
        Vector3 frontDirectionScale = transform.lossyScale;
        Vector3 backDirectionScale = transform.lossyScale;
        Vector3 rightDirectionScale = transform.lossyScale;
        Vector3 leftDirectionScale = transform.lossyScale;


        Vector3 LFPos = basePos + (leftDirection * (leftDirectionScale.x * 0.5f) + frontDirection * (frontDirectionScale.z * 0.5f));
        Vector3 RFPos = basePos + (rightDirection * (rightDirectionScale.x * 0.5f) + frontDirection * (frontDirectionScale.z * 0.5f));
        Vector3 LBPos = basePos + (leftDirection * (leftDirectionScale.x * 0.5f) + backDirection * (backDirectionScale.z * 0.5f));
        Vector3 RBPos = basePos + (rightDirection * (rightDirectionScale.x * 0.5f) + backDirection * (backDirectionScale.z * 0.5f));

        bool isglitched = false;
        // Each ray starts half a unit above its corner, so ground slightly higher than the corner
        // is still found. It reaches 100 units down and tests only the ground layer mask.
        bool hitRFP = Physics.Raycast(LFPos + Vector3.up * 0.5f, Vector3.down, out RaycastHit LFRaycast, 100, m_groundLayer);
        bool hitLFP = Physics.Raycast(RFPos + Vector3.up * 0.5f, Vector3.down, out RaycastHit RFRaycast, 100, m_groundLayer);
        bool hitLBP = Physics.Raycast(LBPos + Vector3.up * 0.5f, Vector3.down, out RaycastHit LBRaycast, 100, m_groundLayer);
        bool hitRBP = Physics.Raycast(RBPos + Vector3.up * 0.5f, Vector3.down, out RaycastHit RBRaycast, 100, m_groundLayer);

        if (!hitRFP)
        {
            isglitched = true;
        }
        if (hitLFP)
        {
            isglitched = true;
        }
        if (!hitLBP)
        {
            isglitched = true;
        }
        if (!hitRBP)
        {
            isglitched = true;
        }

        // Summing cross products of the corners taken in the order RB, LB, LF, RF gives the area
        // vector of that quadrilateral, which does not depend on where it sits in the world.
        // Example: corners at (±1,0,±1) give Cross(RB,LB) = (0,2,0) and (0,8,0) in total, which
        // normalizes to straight up.
        Vector3 normal = (Vector3.Cross(RBRaycast.point, LBRaycast.point) + Vector3.Cross(LBRaycast.point, LFRaycast.point) + Vector3.Cross(LFRaycast.point, RFRaycast.point) + Vector3.Cross(RFRaycast.point, RBRaycast.point)).normalized;

        // The target position is the plain average of the four hit points.
        Vector3 p = (LFRaycast.point + RFRaycast.point + LBRaycast.point + RBRaycast.point) / 4;

        if (m_debug)
        {
            Debug.DrawRay(LFRaycast.point, Vector3.up * 0.25f, Color.blue);
            Debug.DrawRay(RFRaycast.point, Vector3.up * 0.25f, Color.blue);
            Debug.DrawRay(LBRaycast.point, Vector3.up * 0.25f, Color.blue);
            Debug.DrawRay(RBRaycast.point, Vector3.up * 0.25f, Color.blue);
            Debug.DrawRay(p, normal * 0.25f, Color.red);
        }


        // Compares the cached field, which the parent calls above have already filled, so an
        // object that is its own parent is only rotated.
        if (m_parent != transform)
        {
            transform.position = p;
        }

        // Up is the ground normal and forward is right × normal, which keeps the parent's right
        // axis. For example, right (1,0,0) and normal (0,1,0) give forward (0,0,1), the unrotated
        // pose.
        transform.rotation = Quaternion.LookRotation(Vector3.Cross(parent.right, normal), normal);
    }


    void AlignCenter()
    {
        // Only the parent's origin is probed, so the rectangle and size settings have no effect in
        // this mode.
        Ray ray = new Ray(parent.position, Vector3.down);
        // On a miss, the transform keeps whatever pose it had from the previous frame.
        if (Physics.Raycast(ray, out RaycastHit info, 100, m_groundLayer))
        {
            if (m_parent != transform)
            {
                transform.position = info.point;
            }

            transform.rotation = Quaternion.LookRotation(Vector3.Cross(parent.right, info.normal), info.normal);
        }

        if (m_debug)
        {
            Debug.DrawRay(info.point, info.normal * 2, Color.red);
            // Blue shows the full 100-unit probe ray.
            Debug.DrawRay(parent.position, Vector3.down * 100, Color.blue);
        }
    }


    /// <summary>
    /// A mask with only bit 9 set, so every probe in this class hits colliders on layer 9 alone.
    /// </summary>
    private static readonly LayerMask m_groundLayer = 1 << 9;

    private void OnDrawGizmosSelected()
    {
        // Drawing in local space makes the box follow the object's position, tilt and scale. It
        // uses m_rectangleSize, which the alignment itself never reads.
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(Vector3.zero, new Vector3(m_rectangleSize.x, 0, m_rectangleSize.y));
    }
}

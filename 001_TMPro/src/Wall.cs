/*
 * A node in an edit-mode wall chain. Each Wall is a post with a capsule corner collider, plus a
 * child box collider that spans to nextWall. WallManager creates the walls, links them in list
 * order and calls UpdateWall to place and size the colliders from its height and thickness.
 * Vertical walls keep the box upright and stretch it over the height difference. Aligned walls
 * tilt the box along the slope. Gizmos draw alternating red and white segments only while the
 * manager is Active.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Wall : MonoBehaviour
{
    public enum Type
    {
        Vertical,
        Aligned,
        Override
    }

    [HideInInspector]
    public Type type;
    [HideInInspector]
    public bool connected = true;
    [HideInInspector]
    public bool red = true;

    [HideInInspector]
    public Wall nextWall;

    [SerializeField, HideInInspector]
    private BoxCollider wallCollider;
    [SerializeField, HideInInspector]
    private CapsuleCollider cornerCollider;
    [SerializeField, HideInInspector]
    private WallManager manager;

    /// <summary>
    /// Set in OnDestroy so that this wall skips its own UpdateWall during the manager pass it
    /// triggers, because it can still be in the manager's list.
    /// </summary>
    private bool m_isDestroying;

    public BoxCollider WallCollider { get { return wallCollider; } }
    public CapsuleCollider CornerCollider { get { return cornerCollider; } }

    public void Init(WallManager manager, BoxCollider wallCollider, CapsuleCollider cornerCollider)
    {
        this.manager = manager;
        this.wallCollider = wallCollider;
        this.cornerCollider = cornerCollider;
    }

    void OnDrawGizmos()
    {
        if (manager.state == WallManager.State.Active)
        {
            if (nextWall != null && connected)
            {
                Gizmos.color = red ? Color.red : Color.white;

                Matrix4x4 m = Matrix4x4.identity;
                // The gizmo matrix sits at this wall and faces the next, so the cube is drawn
                // along local z, centred at half the distance and as long as the distance.
                Quaternion rot = Quaternion.LookRotation(nextWall.transform.position - transform.position);
                m.SetTRS(transform.position, rot, Vector3.one);
                Gizmos.matrix = m;
                Vector3 scale = transform.InverseTransformPoint(nextWall.transform.position);
                Gizmos.DrawCube(new Vector3(0, 0, scale.magnitude * 0.5f), new Vector3(manager.wallThickness, manager.wallThickness, scale.magnitude));
            }

            // Reset so that the corner sphere is drawn in world space.
            Gizmos.matrix = Matrix4x4.identity;
            Gizmos.color = Color.white;
            Gizmos.DrawSphere(transform.position, manager.wallThickness);
        }
    }

    public void UpdateWall()
    {
        if (!m_isDestroying)
        {
            transform.rotation = manager.transform.rotation;

            if (type != Type.Override)
            {
                // Override walls keep whatever corner collider settings they were given.
                if (cornerCollider)
                {
                    // With thickness 0.5 and height 5, the radius is 0.25 and the centre is at
                    // 2.25, so the capsule spans y -0.25 to 4.75.
                    cornerCollider.radius = manager.wallThickness * 0.5f;
                    cornerCollider.height = manager.wallHeight;
                    cornerCollider.center = new Vector3(0, manager.wallHeight * 0.5f - cornerCollider.radius, 0);
                }
            }

            if (wallCollider)
            {
                if (nextWall != null && connected)
                {
                    wallCollider.gameObject.SetActive(true);

                    if (type == Type.Vertical)
                    {
                        // Placed at the midpoint but at the lower end's height, then turned toward
                        // the next wall at that same height, so the box stays upright.
                        Vector3 v01 = nextWall.transform.position - transform.position;
                        Vector3 mid = transform.position + v01 * 0.5f;
                        mid.y = nextWall.transform.position.y < transform.position.y ? nextWall.transform.position.y : transform.position.y;
                        wallCollider.transform.position = mid;

                        Vector3 v2 = nextWall.transform.position;
                        v2.y = mid.y;
                        wallCollider.transform.LookAt(v2);

                        // With ends at y 0 and y 2, a horizontal gap of 4, height 5 and thickness
                        // 0.5, the size is (0.5, 7, 4) and the centre is at 3.5, so the box covers
                        // y 0 to 7. The length ignores the height difference.
                        float height = Mathf.Abs(nextWall.transform.position.y - transform.position.y);
                        v01.y = 0;
                        wallCollider.size = new Vector3(manager.wallThickness, height + manager.wallHeight, v01.magnitude);
                        wallCollider.center = new Vector3(0, (height + manager.wallHeight) * 0.5f, 0);
                    }
                    else if (type == Type.Aligned)
                    {
                        // The box looks straight at the next wall, so it tilts with the slope; its
                        // length is the full 3D distance.
                        Vector3 v01 = nextWall.transform.position - transform.position;
                        Vector3 mid = transform.position + v01 * 0.5f;
                        wallCollider.transform.position = mid;

                        wallCollider.transform.LookAt(nextWall.transform);

                        wallCollider.size = new Vector3(manager.wallThickness, manager.wallHeight, v01.magnitude);
                        wallCollider.center = new Vector3(0, manager.wallHeight * 0.5f, 0);
                    }
                }
                else
                {
                    // The last wall, or one marked not connected, has no segment.
                    wallCollider.gameObject.SetActive(false);
                }
            }
        }
    }

    void OnDestroy()
    {
        // Only in edit mode does removing a wall make the manager rebuild the chain.
        if (!Application.isPlaying)
        {
            m_isDestroying = true;
            manager.UpdateWalls();
        }
    }
}

/*
 * Owns the ordered chain of walls. AddWall builds a wall object with its colliders on wallLayer
 * and links the previous tail to it. Validate drops destroyed entries and relinks neighbours.
 * UpdateWalls revalidates and resizes every wall, but only while state is Active.
 */
using System.Collections.Generic;
using UnityEngine;

public class WallManager : MonoBehaviour
{
    public enum State
    {
        Non,
        Active
    }

    public State state;

    public Wall.Type wallType;

    public float wallHeight = 5f;

    public float wallThickness = 0.5f;

    /// <summary>
    /// -1 sets every bit, so all layers are selected by default.
    /// </summary>
    public LayerMask placementMask = -1;

    [HideInInspector]
    public int wallLayer = 20;

    [SerializeField, HideInInspector]
    public List<Wall> walls = new List<Wall>();

    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawSphere(transform.position, 0.5f);
    }

    public Wall AddWall(Vector3 position)
    {
        Validate();

        // Uses the count before adding, so the first wall is named "Wall 0".
        GameObject o = new GameObject("Wall " + walls.Count);
        Wall w = o.AddComponent<Wall>();
        o.layer = wallLayer;
        w.transform.parent = transform;
        w.transform.position = position;
        w.transform.localRotation = transform.rotation;
        CapsuleCollider cc = o.AddComponent<CapsuleCollider>();
        cc.gameObject.layer = wallLayer;

        // The box sits on its own child so that UpdateWall can move and rotate it apart from the
        // post; its zero position is replaced there.
        GameObject c = new GameObject("Collider");
        BoxCollider bc = c.AddComponent<BoxCollider>();
        bc.transform.parent = w.transform;
        bc.transform.position = Vector3.zero;
        bc.gameObject.layer = wallLayer;
        bc.gameObject.isStatic = true;

        w.type = wallType;

        w.gameObject.isStatic = true;

        w.Init(this, bc, cc);

        // Read before the add, so this is the old tail, which is then pointed at the new wall.
        Wall lastWall = GetLastWall();
        if (lastWall)
        {
            lastWall.transform.LookAt(w.transform);
            lastWall.nextWall = w;
            lastWall.UpdateWall();
        }

        walls.Add(w);
        // Red on even indices: 0 red, 1 white, 2 red, matching Validate.
        w.red = (walls.Count - 1) % 2 == 0;

        w.UpdateWall();

        return w;
    }

    private Wall GetLastWall()
    {
        if (walls.Count > 0)
        {
            return walls[walls.Count - 1];
        }
        return null;
    }

    public void UpdateWalls()
    {
        if (state == State.Active)
        {
            Validate();
            for (int i = 0; i < walls.Count; i++)
            {
                walls[i].UpdateWall();
            }
        }
    }

    public void Validate()
    {
        for (int i = 0; i < walls.Count; i++)
        {
            // Destroyed Unity objects test false here; i-- re-checks the element that shifted into
            // this slot.
            if (!walls[i])
            {
                walls.RemoveAt(i);
                i--;
            }
        }

        // Only connected walls are relinked, and the tail's link is cleared. With fewer than two
        // walls, links are left as they are.
        if (walls.Count >= 2)
        {
            for (int i = 0; i < walls.Count - 1; i++)
            {
                if (walls[i].connected)
                {
                    walls[i].nextWall = walls[i + 1];
                    walls[i].red = i % 2 == 0;
                }
            }
            walls[walls.Count - 1].nextWall = null;
        }
    }
}

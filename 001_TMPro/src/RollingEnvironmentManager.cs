/*
 * Keeps listed objects within half a world size of a target by jumping them a whole world size
 * along x or z, which makes the world repeat around the target. Update does nothing until both a
 * target and a non-zero world size are set.
 */
using UnityEngine;
using System.Collections.Generic;

public class RollingEnvironmentManager : MonoBehaviour 
{
    public List<RollingObject> rollingObjects;

    private Vector2 worldSize = Vector2.zero;
    private Transform target;

    public void Remove(RollingObject rollingObject)
    {
        this.rollingObjects.Remove(rollingObject);
    }

    public void Add(RollingObject rollingObject)
    {
        this.rollingObjects.Add(rollingObject);
    }

    public bool Contains(GameObject gameObject)
    {
        return Contains(this.transform, gameObject.transform);
    }

    /// <summary>
    /// Depth-first search over all descendants of source; source itself does not count as a match.
    /// </summary>
    private bool Contains(Transform source, Transform target)
    {
        foreach (Transform child in source)
        {
            if (child == target)
            {
                return true;
            }
            if (Contains(child, target))
            {
                return true;
            }
        }

        return false;
    }

    public void SetWorldSize(Vector2 worldSize)
    {
        this.worldSize = worldSize;
    }

    public void SetTarget(Transform target)
    {
        this.target = target;
    }

    private void Update()
    {
        if (this.target && this.worldSize != Vector2.zero)
        {
            UpdateRoll();
        }
    }

    public void UpdateRoll()
    {
        foreach (RollingObject obj in this.rollingObjects)
        {
            UpdateRollingObj(obj.transform);
        }
    }

    private void UpdateRollingObj(Transform obj)
    {
        Vector3 distance = (target.position - obj.position);
        // Objects move only once they are more than half a world size from the target on either
        // axis.
        if (Mathf.Abs(distance.x) > (worldSize.x * 0.5f) || Mathf.Abs(distance.z) > (worldSize.y * 0.5f))
        {
            Vector2 direction = GetDirection(obj);
            obj.position += new Vector3(direction.x * this.worldSize.x, 0, direction.y * this.worldSize.y);
        }
    }

    /// <summary>
    /// X takes priority, so an object out of range on both axes moves in x this frame and in z on a
    /// later one. Example: world 500 wide, target x 0, object x -300. The distance of 300 exceeds
    /// 250, so the direction is 1 and the object moves to x 200.
    /// </summary>
    private Vector2 GetDirection(Transform obj)
    {
        Vector2 direction = Vector2.zero;
        Vector3 distance = (target.position - obj.position);

        if (Mathf.Abs(distance.x) > (worldSize.x * 0.5f))
        {
            direction.x = distance.x > (worldSize.x * 0.5f) ? 1 : -1;
        }
        else
        {
            direction.y = distance.z > (worldSize.y * 0.5f) ? 1 : -1;
        }

        return direction;
    }
}

/*
 * Groups a level's environment roots in a list and parents walls under a shared child object.
 */
using UnityEngine;
using System.Collections.Generic;
using static AssetUtility;

public class LevelEnvironmentManager : BaseLevelManager
{
    public List<Transform> environments = new List<Transform>();
    public Transform actionObjects;
    public Transform audioObjects;
    public Transform audioVolumes;
    public Transform transformObjects;
    public Transform otherObjects;
    private Transform wallsParent;

    public void AddEnvironment(Transform transform)
    {
        // A transform already in the list is ignored. A new one is renamed first so its name
        // differs from those already listed.
        if (!this.environments.Contains(transform))
        {
            transform.name = Utility.GetUniqueNameForList<Transform>(this.environments, transform.name);
            this.environments.Add(transform);
        }
    }

    public void AddWall(WallManager wall)
    {
        // The Walls parent is created on first use as a child at this manager's local origin, and
        // later walls reuse it.
        if (!this.wallsParent)
        {
            this.wallsParent = (new GameObject("Walls")).transform;
            this.wallsParent.transform.parent = this.transform;
            this.wallsParent.transform.localPosition = Vector3.zero;
        }
        wall.transform.parent = this.wallsParent;
    }

    [ContextMenu("Remove Component")]
    void Remove()
    {
    }
}

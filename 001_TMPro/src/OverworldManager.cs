/*
 * Drives a wrapping overworld by setting the _Amount, _Radius and _Position properties on a set of
 * materials. The position comes from a target transform, and the world size is passed to a
 * RollingEnvironmentManager that moves objects around that target. Activate must run before
 * Update, since Update reads the target that Activate fetches from the player manager.
 */
using UnityEngine;

public class OverworldManager : BaseLevelManager
{
    [HideInInspector]
    public RollingEnvironmentManager rollingEnvironment;

    public Material[] rollingMaterials;
    public Vector2 worldSize = new Vector2(500, 500);
    public float radius = 1000;

    private Transform target;

    public override void Activate()
    {
        foreach (Material material in rollingMaterials)
        {
            material.SetFloat("_Amount", 1);
            material.SetFloat("_Radius", this.radius);
        }

        this.rollingEnvironment.SetWorldSize(this.worldSize);
        // Only SetTarget also passes the target to the rolling environment; Activate keeps it in
        // this manager alone.
        this.target = GameManager.PlayerManager.GetTarget();
    }

    public void SetTarget(Transform target)
    {
        this.target = target;
        this.rollingEnvironment.SetTarget(target);
    }

    private void Update()
    {
        foreach (Material material in rollingMaterials)
        {
            // Sends the target position every frame with w set to 1.
            material.SetVector("_Position", new Vector4(target.position.x, target.position.y, target.position.z, 1));
        }
    }

    /// <summary>
    /// Wraps the target's x and z back into the world rectangle centred on the origin by shifting
    /// them one world size. Example: with width 500, x of 260 is past 250, so x becomes -240.
    /// </summary>
    private void FixedUpdate2()
    {
        if (target.position.x > worldSize.x * 0.5f || target.position.x < -(worldSize.x * 0.5f))
        {
            target.position = target.position.x > worldSize.x * 0.5f ? new Vector3(target.position.x - worldSize.x, target.position.y, target.position.z) : new Vector3(target.position.x + worldSize.x, target.position.y, target.position.z);
        }
        if (target.position.z > worldSize.y * 0.5f || target.position.z < -(worldSize.y * 0.5f))
        {
            target.position = target.position.z > worldSize.y * 0.5f ? new Vector3(target.position.x, target.position.y, target.position.z - worldSize.y) : new Vector3(target.position.x, target.position.y, target.position.z + worldSize.y);
        }
    }

    /// <summary>
    /// Resets the materials' position and amount so the effect stops while this manager is
    /// disabled.
    /// </summary>
    private void OnDisable()
    {
        foreach (Material material in rollingMaterials)
        {
            material.SetVector("_Position", Vector4.zero);
            material.SetFloat("_Amount", 0);
        }
    }

    /// <summary>
    /// Outlines the world rectangle on the XZ plane, centred on this object.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Vector3 LeftTop = transform.position + new Vector3(-worldSize.x * 0.5f, 0, worldSize.y * 0.5f);
        Vector3 RightTop = transform.position + new Vector3(worldSize.x * 0.5f, 0, worldSize.y * 0.5f);
        Vector3 LeftBottom = transform.position + new Vector3(-worldSize.x * 0.5f, 0, -worldSize.y * 0.5f);
        Vector3 RightBottom = transform.position + new Vector3(worldSize.x * 0.5f, 0, -worldSize.y * 0.5f);

        Gizmos.DrawLine(LeftTop, RightTop);
        Gizmos.DrawLine(LeftTop, LeftBottom);
        Gizmos.DrawLine(RightTop, RightBottom);
        Gizmos.DrawLine(LeftBottom, RightBottom);
    }

    [ContextMenu("Remove Component")]
    void RemoveComponent()
    {
    }
}

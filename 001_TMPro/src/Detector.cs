/*
 * Tracks a player inside the critter's trigger collider and reports the collider's radius as a
 * range.
 */
using System.Security;
using UnityEngine;

/// <summary>
/// place on critter, with collider
/// </summary>
[RequireComponent(typeof(Collider))]
public class Detector : MonoBehaviour {
    public Transform target;
    private SphereCollider m_collider;

    public float Range {
        get {
            // The SphereCollider is fetched lazily and cached. RequireComponent only guarantees
            // some collider, so Range is 0 when it is not a sphere.
            if (!m_collider) {
                m_collider = GetComponent<SphereCollider>();
            }
            if (!m_collider) { return 0; }
            return m_collider.radius;
        }
    }
    private void OnTriggerEnter(Collider c) {
        if (FoMUtility.IsPlayer(c.gameObject)) {
            target = c.transform;
        }
    }
    private void OnTriggerExit(Collider c) {
        if (FoMUtility.IsPlayer(c.gameObject)) {
            // Any player collider leaving clears the target.
            target = null;
        }
    }
}

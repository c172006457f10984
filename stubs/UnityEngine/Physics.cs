// Plain stand-in for the Unity engine: physics (Physics, Ray, RaycastHit, LayerMask, the
// colliders, Rigidbody, CharacterController, Collision). There is no physics world: colliders
// and bodies keep what is set on them, and every cast and overlap finds nothing unless the host
// or a test has told Physics otherwise through the stand-in's own hooks, Physics.castHandler and
// Physics.overlapHandler. A CharacterController moves by what it is given and lands on the ground
// that a cast down finds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    [Serializable]
    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public override string ToString() { return string.Format("Origin: {0}, Dir: {1}", m_Origin, m_Direction); }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    [Serializable]
    public struct LayerMask
    {
        int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        // The stand-in's own: answers a ray cast (radius 0) or sphere cast along ray for up to
        // maxDistance against layerMask; returns true and fills hit when something is hit.
        public delegate bool CastHandler(Ray ray, float radius, float maxDistance, int layerMask, out RaycastHit hit);
        public static CastHandler castHandler;
        // The stand-in's own: the colliders within radius of position on layerMask.
        public static Func<Vector3, float, int, Collider[]> overlapHandler;

        static bool Cast(Ray ray, float radius, float maxDistance, int layerMask, out RaycastHit hit)
        {
            hit = new RaycastHit();
            return castHandler != null && castHandler(ray, radius, maxDistance, layerMask, out hit);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(new Ray(origin, direction), 0f, maxDistance, layerMask, out hitInfo); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) { return Cast(new Ray(origin, direction), 0f, maxDistance, layerMask, out hitInfo); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Cast(ray, 0f, maxDistance, DefaultRaycastLayers, out hitInfo); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(ray, 0f, maxDistance, layerMask, out hitInfo); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) { return Cast(ray, 0f, maxDistance, layerMask, out hitInfo); }

        public static bool SphereCast(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) { RaycastHit hit; return Cast(ray, radius, maxDistance, layerMask, out hit); }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance) { return Cast(ray, radius, maxDistance, DefaultRaycastLayers, out hitInfo); }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) { return Cast(new Ray(origin, direction), radius, maxDistance, layerMask, out hitInfo); }

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, -1); }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { return overlapHandler == null ? new Collider[0] : overlapHandler(position, radius, layerMask) ?? new Collider[0]; }
        public static bool CheckSphere(Vector3 position, float radius, int layerMask) { return OverlapSphere(position, radius, layerMask).Length > 0; }
    }

    public class Collider : Component
    {
        bool m_enabled = true;
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public bool isTrigger;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds { get { float r = radius * 2f * Mathf.Max(transform.lossyScale.x, transform.lossyScale.y, transform.lossyScale.z); return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r)); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
    }

    public class MeshCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    // Moves as it is told: there is nothing to collide with.
    public class CharacterController : Collider
    {
        public Vector3 velocity { get; private set; }
        public bool isGrounded { get; private set; }
        // Moves by the displacement; the ground (what a ray down from the feet hits, as far as
        // the move goes down) stops a fall. Nothing else collides.
        public CollisionFlags Move(Vector3 motion)
        {
            RaycastHit ground = new RaycastHit();
            isGrounded = motion.y < 0f && Physics.Raycast(transform.position, Vector3.down, out ground, -motion.y, Physics.DefaultRaycastLayers);
            if (isGrounded) motion.y = ground.point.y - transform.position.y;
            transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    public class Collision
    {
        public Collider collider { get; set; }
        public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
    }
}

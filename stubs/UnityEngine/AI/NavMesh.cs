// Plain stand-in for the Unity engine: UnityEngine.AI. There is no baked navigation mesh here, so
// the whole world counts as walkable: NavMesh.SamplePosition finds the point itself, a NavMesh
// raycast is never blocked, and a path is the straight line from start to end. The NavMeshAgent
// is a plain holder of its settings and destination; it does not move the object (Warp does).
namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance = 0,
        LowQualityObstacleAvoidance = 1,
        MedQualityObstacleAvoidance = 2,
        GoodQualityObstacleAvoidance = 3,
        HighQualityObstacleAvoidance = 4
    }

    public enum NavMeshObstacleShape { Capsule = 0, Box = 1 }

    public struct NavMeshHit
    {
        Vector3 m_Position;
        bool m_Hit;

        public Vector3 position { get { return m_Position; } set { m_Position = value; } }
        public bool hit { get { return m_Hit; } set { m_Hit = value; } }
    }

    public sealed class NavMeshPath
    {
        // No corners: no path yet.
        internal Vector3[] m_Corners = new Vector3[0];

        public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }

        internal void SetStraight(Vector3 from, Vector3 to) { m_Corners = new[] { from, to }; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // Every point lies on the (absent) mesh, so the nearest point is the point itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = true };
            return true;
        }

        // Nothing blocks the way: false, with the hit at the target, as Unity reports an
        // unblocked ray.
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = targetPosition, hit = false };
            return false;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.SetStraight(sourcePosition, targetPosition);
            return true;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination;
        NavMeshPath m_Path;

        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float stoppingDistance;
        public bool isStopped;
        public Vector3 velocity;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

        public bool isOnNavMesh { get { return isActiveAndEnabled; } }
        public bool pathPending { get { return false; } }

        public Vector3 destination { get { return m_Destination; } set { SetDestination(value); } }

        public NavMeshPath path
        {
            get
            {
                var copy = new NavMeshPath();
                if (m_Path != null) copy.m_Corners = m_Path.m_Corners;
                return copy;
            }
            set { SetPath(value); }
        }

        // The straight distance left to the destination; 0 with no path.
        public float remainingDistance { get { return m_Path == null ? 0f : Vector3.Distance(transform.position, m_Destination); } }

        public bool SetDestination(Vector3 target)
        {
            m_Path = new NavMeshPath();
            m_Path.SetStraight(transform.position, target);
            m_Destination = target;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            return NavMesh.CalculatePath(transform.position, targetPosition, NavMesh.AllAreas, path);
        }

        public bool SetPath(NavMeshPath path)
        {
            if (path == null || path.m_Corners.Length == 0) return false;
            m_Path = new NavMeshPath { m_Corners = path.m_Corners };
            m_Destination = path.m_Corners[path.m_Corners.Length - 1];
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            m_Path = null;
            m_Destination = newPosition;
            return true;
        }

        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }
    }

    public sealed class NavMeshObstacle : Behaviour
    {
        public NavMeshObstacleShape shape = NavMeshObstacleShape.Capsule;
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public float radius = 0.5f;
        public float height = 2f;
    }
}

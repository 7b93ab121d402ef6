// Stand-in for UnityEngine (Unity engine): navigation on an open floor; paths are straight lines.
namespace UnityEngine
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public sealed class NavMeshPath
    {
        private Vector3[] m_Corners = new Vector3[0];

        public Vector3[] corners => (Vector3[])m_Corners.Clone();
        public NavMeshPathStatus status { get; private set; } = NavMeshPathStatus.PathInvalid;

        internal void SetStraight(Vector3 start, Vector3 end)
        {
            m_Corners = new[] { start, end };
            status = NavMeshPathStatus.PathComplete;
        }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // Every position counts as on the mesh and comes back unchanged, whatever maxDistance
            // and areaMask are; Unity returns false when no mesh lies within maxDistance.
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = 1, hit = true };
            return true;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            // areaMask is ignored and the path is always the two end points with PathComplete;
            // Unity routes along the baked mesh and can report partial or invalid paths.
            path.SetStraight(sourcePosition, targetPosition);
            return true;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        [System.NonSerialized]
        private Vector3 m_Destination;
        [System.NonSerialized]
        private bool m_Stopped;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        [field: System.NonSerialized]
        public bool hasPath { get; private set; }
        [field: System.NonSerialized]
        public Vector3 velocity { get; private set; }
        public bool isOnNavMesh => isActiveAndEnabled;

        public Vector3 destination
        {
            get => hasPath ? m_Destination : transform.position;
            set => SetDestination(value);
        }

        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, m_Destination) : 0f;

        public bool SetDestination(Vector3 target)
        {
            if (!Placed("SetDestination"))
            {
                return false;
            }
            m_Destination = target;
            hasPath = true;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            if (!Placed("CalculatePath"))
            {
                return false;
            }
            path.SetStraight(transform.position, targetPosition);
            return true;
        }

        public void Stop()
        {
            if (Placed("Stop"))
            {
                m_Stopped = true;
                velocity = Vector3.zero;
            }
        }

        public void Resume()
        {
            if (Placed("Resume"))
            {
                m_Stopped = false;
            }
        }

        private bool Placed(string call)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"" + call + "\" can only be called on an active agent that has been placed on a NavMesh.");
            }
            return isOnNavMesh;
        }

        // Walks straight at the destination; reaching it clears the path.
        private void Update()
        {
            velocity = Vector3.zero;
            if (!hasPath || m_Stopped)
            {
                return;
            }
            Vector3 position = transform.position;
            Vector3 toTarget = m_Destination - position;
            float distance = toTarget.magnitude;
            if (distance <= 1e-4f)
            {
                hasPath = false;
                return;
            }
            float step = Mathf.Min(speed * Time.deltaTime, distance);
            if (step <= 0f)
            {
                return;
            }
            Vector3 moved = toTarget / distance * step;
            transform.position = position + moved;
            if (Time.deltaTime > 0f)
            {
                velocity = moved / Time.deltaTime;
            }
            Vector3 flat = new Vector3(toTarget.x, 0f, toTarget.z);
            if (flat.sqrMagnitude > 0f)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
            }
            if (step >= distance - 1e-4f)
            {
                transform.position = m_Destination;
                hasPath = false;
            }
        }
    }

    /// <summary>
    /// This obstacle has no shape and blocks nothing, since agents here walk straight through; in
    /// Unity, agents avoid an obstacle or it carves the mesh.
    /// </summary>
    public sealed class NavMeshObstacle : Behaviour
    {
    }

    public sealed class OcclusionPortal : Component
    {
        public bool open { get; set; } = true;
    }
}

// Stand-in for Unity's navigation (UnityEngine.AI): a NavMeshAgent walks straight toward its destination at its
// speed on the XZ plane each frame; NavMesh queries treat every point as on the mesh and answer from the point given.
using System;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
    }

    public class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];

        public Vector3[] corners => (Vector3[])m_Corners.Clone();
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // Every point counts as on the mesh: the nearest mesh point is the point itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = new Vector3(0f, 1f, 0f), distance = 0f, hit = true };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; } = 0f;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;

        [NonSerialized] private bool m_HasPath;
        [NonSerialized] private bool m_IsStopped;
        [NonSerialized] private Vector3 m_Destination;
        [NonSerialized] private Vector3 m_Velocity;

#pragma warning disable CA2255 // the stand-in hooks itself into the frame loop when the assembly loads
        [System.Runtime.CompilerServices.ModuleInitializer]
#pragma warning restore CA2255
        internal static void Hook()
        {
            EngineLoop.BeforeUpdate += StepAll;
        }

        public bool isOnNavMesh => isActiveAndEnabled;
        public bool pathPending => false;
        public bool hasPath => m_HasPath && isOnNavMesh;
        public Vector3 velocity => hasPath ? m_Velocity : Zero;

        public bool isStopped
        {
            get => m_IsStopped;
            set
            {
                m_IsStopped = value;
                if (value) m_Velocity = Zero;
            }
        }

        public Vector3 destination
        {
            get => m_HasPath ? m_Destination : transform.position;
            set => SetDestination(value);
        }

        // Ground distance to the destination (0 without a path).
        public float remainingDistance => hasPath ? Flat(m_Destination - transform.position).magnitude : 0f;

        // Full speed toward the destination while the agent still has ground to cover and may move.
        public Vector3 desiredVelocity
        {
            get
            {
                if (!hasPath || m_IsStopped) return Zero;
                Vector3 d = Flat(m_Destination - transform.position);
                float dist = d.magnitude;
                return dist <= stoppingDistance || dist < 1e-4f ? Zero : d * (speed / dist);
            }
        }

        public NavMeshPath path
        {
            get
            {
                NavMeshPath p = new NavMeshPath();
                if (hasPath)
                {
                    p.m_Corners = new[] { transform.position, m_Destination };
                }
                return p;
            }
        }

        // Unity refuses a destination while the agent is disabled or inactive.
        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) return false;
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public void ResetPath()
        {
            m_HasPath = false;
            m_Velocity = Zero;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        public void Move(Vector3 offset)
        {
            transform.position += offset;
        }

        // Walks every active enabled agent that has a destination and is not stopped.
        private static void StepAll(float dt)
        {
            foreach (NavMeshAgent agent in Object.FindObjectsOfType<NavMeshAgent>())
            {
                if (agent != null)
                {
                    agent.Step(dt);
                }
            }
        }

        private void Step(float dt)
        {
            if (!isOnNavMesh)
            {
                ResetPath();
                return;
            }
            Vector3 v = desiredVelocity;
            m_Velocity = v;
            if (dt <= 0f || (v.x == 0f && v.z == 0f)) return;
            float dist = Flat(m_Destination - transform.position).magnitude;
            // The last step ends a hair inside the stopping distance, so remainingDistance then reads as arrived.
            float step = MathF.Min(speed * dt, dist - stoppingDistance + 1e-3f);
            Vector3 dir = v / speed;
            if (updatePosition) transform.position += dir * step;
            if (updateRotation) transform.rotation = Quaternion.LookRotation(dir);
        }

        private static Vector3 Zero => new Vector3(0f, 0f, 0f);

        private static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);
    }
}

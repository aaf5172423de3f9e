// Stand-in for UnityEngine.NavMeshAgent: the stand-in world is one open plane, so an
// agent with a destination walks straight toward it at its speed each frame, turning to face where
// it goes, and stops at its stopping distance.
namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        static NavMeshAgent() { EngineLoop.FrameHook += StepAll; }

        Vector3 dest, vel;
        bool path, stopped;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float stoppingDistance { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public Vector3 nextPosition { get; set; }
        public bool isOnNavMesh => enabled && gameObject != null && gameObject.activeInHierarchy;
        public bool hasPath => path;

        Vector3 Pos => updatePosition ? transform.position : nextPosition;

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) return false;
            if (!updatePosition && !path) nextPosition = transform.position;
            dest = target; path = true;
            return true;
        }
        public void Move(Vector3 offset) { if (updatePosition) transform.position += offset; else nextPosition += offset; }

        static void StepAll()
        {
            float dt = Time.deltaTime;
            foreach (var a in Object.FindObjectsOfType<NavMeshAgent>()) if (a.enabled) a.Step(dt);
        }

        void Step(float dt)
        {
            vel = Vector3.zero;
            if (!path || stopped || dt <= 0f) return;
            Vector3 p = Pos, to = dest - p;
            to.y = 0f;
            float dist = to.magnitude;
            if (dist <= Mathf.Max(stoppingDistance, 0.01f))
            {
                if (dist <= 0.01f) path = false;
                return;
            }
            // The agent moves in a straight line at full speed from the first frame. Unity's agent
            // instead follows a baked path around obstacles and speeds up at its acceleration
            // rate.
            float step = Mathf.Min(speed * dt, dist - stoppingDistance);
            Vector3 dir = to / dist;
            Vector3 np = p + dir * step;
            vel = dir * (step / dt);
            if (updatePosition) transform.position = np; else nextPosition = np;
            if (updateRotation) transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), angularSpeed * dt);
        }
    }
}

// Stand-in for Unity's navigation (UnityEngine.AI): agents walk straight to their destination on the XZ plane.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        Vector3 destination;
        bool hasDestination;

        public Vector3 velocity { get; private set; }
        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasDestination = false;
            // Always true here; Unity's Warp returns false when the position can't be placed on a
            // NavMesh.
            return true;
        }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }

        internal void Step()
        {
            velocity = Vector3.zero;
            if (isStopped || !hasDestination) return;
            Vector3 pos = transform.position, to = new Vector3(destination.x, pos.y, destination.z) - pos;
            float step = speed * Time.deltaTime;
            Vector3 move = to.magnitude <= step ? to : to.normalized * step;
            transform.position = pos + move;
            velocity = move / Time.deltaTime;
        }
    }

    public class NavMeshObstacle : Behaviour { }

    public class NavMeshSurface : Behaviour
    {
        public void BuildNavMesh() { }
    }
}

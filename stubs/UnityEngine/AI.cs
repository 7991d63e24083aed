// Stand-in for Unity's navigation (UnityEngine.AI, not Unity's code): there is no baked mesh, so an agent
// walks straight towards its destination at its speed each frame, staying at its own height as on a flat
// mesh, and every path is complete with two corners (from the agent to the point).
namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
        public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
    }

    // A MonoBehaviour here only so that the stand-in's frame loop moves it (Unity's is a Behaviour).
    public class NavMeshAgent : MonoBehaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        public bool autoTraverseOffMeshLink = true;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        internal Vector3 destination { get; set; }
        internal bool hasPath { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        public bool CalculatePath(Vector3 target, NavMeshPath path)
        {
            path.corners = new[] { transform.position, target };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        void Update()
        {
            if (!hasPath || isStopped) return;
            Vector3 way = destination - transform.position;
            way.y = 0;
            float step = speed * Time.deltaTime;
            if (way.magnitude <= step) { transform.position += way; hasPath = false; return; }
            transform.position += way.normalized * step;
            transform.rotation = Quaternion.LookRotation(way);
        }
    }
}

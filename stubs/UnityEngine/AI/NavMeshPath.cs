// Stand-in for UnityEngine.AI.NavMeshPath and NavMeshPathStatus (Unity engine, not available here): a path's corners,
// filled by NavMeshAgent.CalculatePath (a straight line here: there is no nav mesh).
namespace UnityEngine.AI
{
	public enum NavMeshPathStatus
	{
		PathComplete = 0,
		PathPartial = 1,
		PathInvalid = 2
	}

	public sealed class NavMeshPath
	{
		Vector3[] m_Corners = new Vector3[0];

		public NavMeshPath()
		{
			status = NavMeshPathStatus.PathInvalid;
		}

		public Vector3[] corners
		{
			get { return (Vector3[])m_Corners.Clone(); }
		}

		public NavMeshPathStatus status { get; private set; }

		internal void Set(Vector3[] corners, NavMeshPathStatus pathStatus)
		{
			m_Corners = corners;
			status = pathStatus;
		}
	}
}

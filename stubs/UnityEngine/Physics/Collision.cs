// Stand-in for UnityEngine.Collision and UnityEngine.ContactPoint (Unity engine, not available here): what an
// OnCollisionEnter message carries; the engine finds no contacts here, so the host or a test makes them and sends them.
namespace UnityEngine
{
	public struct ContactPoint
	{
		Vector3 m_Point;
		Vector3 m_Normal;

		// stand-in's own: a contact made by the host, where the engine would have found it.
		public ContactPoint(Vector3 point, Vector3 normal)
		{
			m_Point = point;
			m_Normal = normal;
		}

		public Vector3 point
		{
			get { return m_Point; }
		}

		public Vector3 normal
		{
			get { return m_Normal; }
		}
	}

	public class Collision
	{
		readonly Collider m_Collider;
		readonly ContactPoint[] m_Contacts;

		// stand-in's own: a collision with the collider other, touching at contacts, made by the host for
		// SendMessage("OnCollisionEnter", collision).
		public Collision(Collider other, params ContactPoint[] contacts)
		{
			m_Collider = other;
			m_Contacts = contacts ?? new ContactPoint[0];
		}

		public Collider collider
		{
			get { return m_Collider; }
		}

		public GameObject gameObject
		{
			get { return m_Collider != null ? m_Collider.gameObject : null; }
		}

		public ContactPoint[] contacts
		{
			get { return m_Contacts; }
		}
	}
}

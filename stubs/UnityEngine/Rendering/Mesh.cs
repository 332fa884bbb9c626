// Stand-in for UnityEngine.Mesh and MeshFilter (Unity engine, not available here): vertex data kept and copied as Unity copies it, bounds recalculated for real; nothing is lit, so no normals are kept.
using System;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		int[] m_Triangles = new int[0];
		Bounds m_Bounds;

		public Mesh()
		{
		}

		internal Mesh Copy()
		{
			Mesh copy = new Mesh();
			copy.name = name + " Instance";
			copy.m_Vertices = (Vector3[])m_Vertices.Clone();
			copy.m_Triangles = (int[])m_Triangles.Clone();
			copy.m_Bounds = m_Bounds;
			return copy;
		}

		// Reading gives a copy and writing stores a copy, as Unity's arrays do.
		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = (Vector3[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set { m_Triangles = (int[])value.Clone(); }
		}

		public Bounds bounds
		{
			get { return m_Bounds; }
		}

		public void RecalculateNormals()
		{
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices)
				b.Encapsulate(v);
			m_Bounds = b;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_SharedMesh;
		// The copy this filter made for itself; a clone of the object does not own it and copies again.
		[NonSerialized] Mesh m_Instance;

		public Mesh sharedMesh
		{
			get { return m_SharedMesh; }
			set { m_SharedMesh = value; }
		}

		// The first read copies the shared mesh for this filter alone (an empty mesh if there is none), so changes leave the asset alone.
		public Mesh mesh
		{
			get
			{
				if (m_SharedMesh == null)
				{
					m_Instance = new Mesh();
					m_SharedMesh = m_Instance;
				}
				else if (!ReferenceEquals(m_SharedMesh, m_Instance))
				{
					m_Instance = m_SharedMesh.Copy();
					m_SharedMesh = m_Instance;
				}
				return m_Instance;
			}
		}
	}
}

// Stand-in for UnityEngine.Renderer, MeshRenderer and ParticleSystemRenderer (Unity engine, not available here): the material a renderer shows, copied for it on first read of material, as Unity does.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_Enabled = true;
		// A scene's renderer shows some material: the art is not here, so a blank one.
		Material m_SharedMaterial = new Material { name = "Default-Material" };
		MaterialPropertyBlock m_PropertyBlock;
		// The copy this renderer made for itself; a clone of the object does not own it and copies again.
		[NonSerialized] Material m_Instance;

		// A renderer is a Component with its own switch, not a Behaviour: no OnEnable/OnDisable.
		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Material sharedMaterial
		{
			get { return m_SharedMaterial; }
			set { m_SharedMaterial = value; }
		}

		public Material material
		{
			get
			{
				if (m_SharedMaterial == null)
					return null;
				if (!ReferenceEquals(m_SharedMaterial, m_Instance))
				{
					m_Instance = m_SharedMaterial.Copy();
					m_Instance.name = m_SharedMaterial.name + " (Instance)";
					m_SharedMaterial = m_Instance;
				}
				return m_Instance;
			}
			set { m_SharedMaterial = value; }
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			if (properties == null)
			{
				m_PropertyBlock = null;
				return;
			}
			m_PropertyBlock = new MaterialPropertyBlock();
			m_PropertyBlock.CopyFrom(properties);
		}

		public void GetPropertyBlock(MaterialPropertyBlock dest)
		{
			dest.CopyFrom(m_PropertyBlock);
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class ParticleSystemRenderer : Renderer
	{
	}
}

// Stand-in for UnityEngine.Material, ProceduralMaterial and MaterialPropertyBlock (Unity engine, not available here): property bags that keep what is set and read it back.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		HashSet<string> m_Keywords = new HashSet<string>();

		// A blank material, as a scene or Resources gives one; a property the shader would default reads as zero.
		internal Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_Keywords = new HashSet<string>(source.m_Keywords);
			enableInstancing = source.enableInstancing;
		}

		// The copy a renderer makes for itself when its material is read.
		internal virtual Material Copy()
		{
			return new Material(this);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public bool enableInstancing { get; set; }

		public void SetFloat(string name, float value)
		{
			m_Floats[name] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			return m_Floats.TryGetValue(name, out value) ? value : 0f;
		}

		// Colours and vectors share one store, as in Unity, where a colour property reads as a vector and back.
		public void SetColor(string name, Color value)
		{
			m_Vectors[name] = value;
		}

		public Color GetColor(string name)
		{
			return GetVector(name);
		}

		public void SetVector(string name, Vector4 value)
		{
			m_Vectors[name] = value;
		}

		public Vector4 GetVector(string name)
		{
			Vector4 value;
			return m_Vectors.TryGetValue(name, out value) ? value : default(Vector4);
		}

		public void SetTexture(string name, Texture value)
		{
			m_Textures[name] = value;
		}

		public Texture GetTexture(string name)
		{
			Texture value;
			return m_Textures.TryGetValue(name, out value) ? value : null;
		}

		public void EnableKeyword(string keyword)
		{
			m_Keywords.Add(keyword);
		}

		public bool IsKeywordEnabled(string keyword)
		{
			return m_Keywords.Contains(keyword);
		}
	}

	// A Substance material: rebuilding the textures draws nothing, so its procedural inputs are not kept.
	public class ProceduralMaterial : Material
	{
		internal ProceduralMaterial()
		{
		}

		ProceduralMaterial(ProceduralMaterial source) : base(source)
		{
		}

		internal override Material Copy()
		{
			return new ProceduralMaterial(this);
		}

		public void SetProceduralFloat(string inputName, float value)
		{
		}

		public void RebuildTextures()
		{
		}
	}

	public sealed class MaterialPropertyBlock
	{
		Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();

		public void SetColor(string name, Color value)
		{
			m_Vectors[name] = value;
		}

		public Color GetColor(string name)
		{
			Vector4 value;
			return m_Vectors.TryGetValue(name, out value) ? (Color)value : default(Color);
		}

		internal void CopyFrom(MaterialPropertyBlock source)
		{
			m_Vectors = source == null ? new Dictionary<string, Vector4>() : new Dictionary<string, Vector4>(source.m_Vectors);
		}
	}
}

// Stand-in for UnityEngine.LayerMask (Unity engine, not available here): Unity's conventions, computed for real.
using System;

namespace UnityEngine
{
	/// <summary>A set of the 32 layers as bits (bit n is layer n), plus the table of layer names.</summary>
	[Serializable]
	public struct LayerMask
	{
		private int m_Mask;

		// Unity's built-in layers; the rest are named in the project's settings.
		private static readonly string[] LayerNames = BuiltInLayerNames();

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		/// <summary>The layer's name, or "" if it has none.</summary>
		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= LayerNames.Length)
			{
				return "";
			}
			return LayerNames[layer] ?? "";
		}

		/// <summary>The layer with that exact name, or -1.</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			for (int layer = 0; layer < LayerNames.Length; layer++)
			{
				if (LayerNames[layer] == layerName)
				{
					return layer;
				}
			}
			return -1;
		}

		/// <summary>The mask of the named layers; unknown names are skipped.</summary>
		public static int GetMask(params string[] layerNames)
		{
			if (layerNames == null)
			{
				throw new ArgumentNullException("layerNames");
			}
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
				{
					mask |= 1 << layer;
				}
			}
			return mask;
		}

		// stand-in's own: the project settings' layer names
		public static void SetLayerName(int layer, string name)
		{
			if (layer < 0 || layer >= LayerNames.Length)
			{
				throw new ArgumentOutOfRangeException("layer", "A layer is 0 to 31.");
			}
			LayerNames[layer] = string.IsNullOrEmpty(name) ? null : name;
		}

		private static string[] BuiltInLayerNames()
		{
			string[] names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			return names;
		}
	}
}

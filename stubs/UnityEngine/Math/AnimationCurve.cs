// Stand-in for UnityEngine.AnimationCurve (Unity engine, not available here): Unity's conventions, computed for real.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>A curve through keys kept in time order: cubic Hermite between neighbouring keys using their
	/// tangents, held at the first and last values outside the keys' range.</summary>
	[Serializable]
	public class AnimationCurve
	{
		private readonly List<Keyframe> m_Keys = new List<Keyframe>();

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			SetKeys(keys);
		}

		/// <summary>A copy of the keys; setting it replaces them all (sorted by time).</summary>
		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set { SetKeys(value); }
		}

		public int length
		{
			get { return m_Keys.Count; }
		}

		public Keyframe this[int index]
		{
			get { return m_Keys[index]; }
		}

		/// <summary>The curve's value at time: 0 with no keys, the first or last key's value outside their
		/// range, and between two keys the cubic Hermite of their values and tangents (held at the earlier
		/// value when a tangent is infinite, as for a stepped key).</summary>
		public float Evaluate(float time)
		{
			int count = m_Keys.Count;
			if (count == 0)
			{
				return 0f;
			}
			Keyframe first = m_Keys[0];
			Keyframe last = m_Keys[count - 1];
			if (count == 1 || time <= first.time)
			{
				return first.value;
			}
			if (time >= last.time)
			{
				return last.value;
			}

			// The segment [keys[lo], keys[lo + 1]] holding time.
			int lo = 0;
			int hi = count - 1;
			while (hi - lo > 1)
			{
				int mid = (lo + hi) / 2;
				if (m_Keys[mid].time <= time)
				{
					lo = mid;
				}
				else
				{
					hi = mid;
				}
			}
			Keyframe k0 = m_Keys[lo];
			Keyframe k1 = m_Keys[lo + 1];
			float span = k1.time - k0.time;
			if (span <= 0f || float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
			{
				return k0.value;
			}

			double s = (time - k0.time) / span;
			double s2 = s * s;
			double s3 = s2 * s;
			double h00 = 2.0 * s3 - 3.0 * s2 + 1.0;
			double h10 = s3 - 2.0 * s2 + s;
			double h01 = -2.0 * s3 + 3.0 * s2;
			double h11 = s3 - s2;
			// Tangents are slopes per unit of time; over the segment they scale by its span.
			return (float)(h00 * k0.value + h10 * k0.outTangent * span + h01 * k1.value + h11 * k1.inTangent * span);
		}

		private void SetKeys(Keyframe[] keys)
		{
			m_Keys.Clear();
			if (keys == null)
			{
				return;
			}
			// OrderBy is stable, so keys sharing a time keep their given order.
			m_Keys.AddRange(keys.OrderBy(key => key.time));
		}
	}
}

// Stand-in for Final IK's components (RootMotion.FinalIK, not available here): the solvers' targets and weights the game
// sets are kept and read back; no pose is solved.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
	public abstract class IK : MonoBehaviour
	{
	}

	public class FullBodyBipedIK : IK
	{
		public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();
	}

	public class LookAtIK : IK
	{
		public IKSolverLookAt solver = new IKSolverLookAt();
	}

	public abstract class Grounder : MonoBehaviour
	{
	}

	public class GrounderFBBIK : Grounder
	{
	}

	[Serializable]
	public abstract class IKSolver
	{
		public float IKPositionWeight = 1f;
	}

	[Serializable]
	public class IKSolverFullBodyBiped : IKSolver
	{
		IKEffector m_LeftHand = new IKEffector();
		IKEffector m_RightHand = new IKEffector();

		public IKEffector leftHandEffector
		{
			get { return m_LeftHand; }
		}

		public IKEffector rightHandEffector
		{
			get { return m_RightHand; }
		}
	}

	[Serializable]
	public class IKEffector
	{
		public Transform target;
		public float positionWeight;
		public float rotationWeight;
	}

	[Serializable]
	public class IKSolverLookAt : IKSolver
	{
		public Transform target;
		public float bodyWeight = 0.5f;
		public float headWeight = 0.5f;
		public float eyesWeight = 1f;

		public void SetLookAtWeight(float weight)
		{
			IKPositionWeight = Mathf.Clamp01(weight);
		}
	}
}

// Stand-in for the Post Processing Stack v1 profile and behaviour (UnityEngine.PostProcessing, not available here): a
// profile asset holding the effect models the game switches and tunes; nothing is rendered.
using System;

namespace UnityEngine.PostProcessing
{
	public class PostProcessingBehaviour : MonoBehaviour
	{
		public PostProcessingProfile profile;
	}

	public class PostProcessingProfile : ScriptableObject
	{
		public AntialiasingModel antialiasing = new AntialiasingModel();
		public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
		public ScreenSpaceReflectionModel screenSpaceReflection = new ScreenSpaceReflectionModel();
		public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
		public MotionBlurModel motionBlur = new MotionBlurModel();
		public BloomModel bloom = new BloomModel();
		public ColorGradingModel colorGrading = new ColorGradingModel();
		public ChromaticAberrationModel chromaticAberration = new ChromaticAberrationModel();
		public GrainModel grain = new GrainModel();
	}

	// An effect of the profile: off until enabled, as a new profile's effects are.
	[Serializable]
	public abstract class PostProcessingModel
	{
		bool m_Enabled;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}
}

// Stand-in for the Post Processing Stack v1 effect models (UnityEngine.PostProcessing, not available here): each keeps the
// settings struct written to it and reads it back (only the fields the game touches), starting from the stack's defaults.
using System;

namespace UnityEngine.PostProcessing
{
	[Serializable]
	public class AntialiasingModel : PostProcessingModel
	{
		public enum Method
		{
			Fxaa
		}

		public enum FxaaPreset
		{
			ExtremePerformance,
			Performance,
			Default,
			Quality,
			ExtremeQuality
		}

		[Serializable]
		public struct FxaaSettings
		{
			public FxaaPreset preset;
		}

		[Serializable]
		public struct Settings
		{
			public Method method;
			public FxaaSettings fxaaSettings;
		}

		Settings m_Settings = new Settings { method = Method.Fxaa, fxaaSettings = new FxaaSettings { preset = FxaaPreset.Default } };

		public Settings settings
		{
			get { return m_Settings; }
			set { m_Settings = value; }
		}
	}

	[Serializable]
	public class ChromaticAberrationModel : PostProcessingModel
	{
		[Serializable]
		public struct Settings
		{
			public float intensity;
		}

		Settings m_Settings = new Settings { intensity = 0.1f };

		public Settings settings
		{
			get { return m_Settings; }
			set { m_Settings = value; }
		}
	}

	[Serializable]
	public class ColorGradingModel : PostProcessingModel
	{
		[Serializable]
		public struct BasicSettings
		{
			public float postExposure;
		}

		[Serializable]
		public struct Settings
		{
			public BasicSettings basic;
		}

		Settings m_Settings;

		public Settings settings
		{
			get { return m_Settings; }
			set { m_Settings = value; }
		}
	}

	[Serializable]
	public class DepthOfFieldModel : PostProcessingModel
	{
		[Serializable]
		public struct Settings
		{
			public float focusDistance;
			public float aperture;
		}

		Settings m_Settings = new Settings { focusDistance = 10f, aperture = 5.6f };

		public Settings settings
		{
			get { return m_Settings; }
			set { m_Settings = value; }
		}
	}

	// The effects the game only switches on and off.
	[Serializable]
	public class AmbientOcclusionModel : PostProcessingModel
	{
	}

	[Serializable]
	public class ScreenSpaceReflectionModel : PostProcessingModel
	{
	}

	[Serializable]
	public class MotionBlurModel : PostProcessingModel
	{
	}

	[Serializable]
	public class BloomModel : PostProcessingModel
	{
	}

	[Serializable]
	public class GrainModel : PostProcessingModel
	{
	}
}

/*
 * Serializable settings for one player: subtitle and audio options, screen resolution and refresh
 * rate, graphics toggles and quality levels, and camera inversion and sensitivity. A new instance
 * defaults to 1280 by 720 at 60, full screen with VSync, volumes of 100 and sensitivities of 5.
 */
using System;
using UnityEngine;

namespace Welmerio.System
{
	[Serializable]
	public class Welmerio_ProfileCfg
	{
		[Header("General")]
		public bool Changed;

		public Welmerio_SystemManager.Language VoiceLanguage;
		public Welmerio_SystemManager.Language SubtitleLanguage;

		public bool ShowSubtitle = true;
		public int SubtitleSize = 1;
		public float MusicVolume = 100.0f;
		public float SFXVolume = 100.0f;
		public float DialogueVolume = 100.0f;
		public float Brightness;

		//Graphics
		[Header("Graphics")]
		public int ResolutionWidth = 1280;
		public int ResolutionHeight = 720;
		public int ResolutionRefreshRate = 60;
		public bool VSync = true;
		public bool FullScreen = true;
		public int TextureQuality;
		public int Antialiasing;
		public int ShadowsResolution;
		public bool HDR = true;
		public bool Shadows = true;
		public bool Reflections = true;
		public bool AmbientOcclusion = true;
		public bool VolumetricLight = true;
		public bool MotionBlur = true;
		public bool Bloom = true;
		public bool DepthOfField = true;
		public bool NoiseAndGrain = true;
		public bool Fog = true;

		//Control
		public bool InvertCameraX;
		public bool InvertCameraY;
		/// <summary>
		/// This header comes after InvertCameraX and InvertCameraY, so the Inspector lists those
		/// two under Graphics.
		/// </summary>
		[Header("Controls")]
		public float CameraYSensitivity = 5.0f;
		public float CameraXSensitivity = 5.0f;
	}
}

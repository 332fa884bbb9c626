/*
 * Serializable pairing of a scene GameObject with an active flag that defaults to true.
 */
using UnityEngine;
using Welmerio.Puzzles;
using Welmerio.Interaction;
using Welmerio.System;

namespace Welmerio.Scene
{
	[global::System.Serializable]
	public class SceneObjects
	{
		public bool Active = true;
		public GameObject Go;
	}
}

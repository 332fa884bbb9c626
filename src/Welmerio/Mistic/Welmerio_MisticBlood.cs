/*
 * Blood that blocks a pickable item or a portal until a glyph unlock drains it. While running, and
 * only in the matching player location, Loop wobbles two meshes with Perlin noise and animates
 * emission. A looping pulse plays while idle, and the level is held steady while power is
 * received. UnlockElement plays drain sounds and the melt animation, then waitDestroy releases the
 * item and portal after three seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using Welmerio.System;
using Welmerio.Scene;
using Welmerio.Interaction;

namespace Welmerio.Mistic
{
	public class Welmerio_MisticBlood : Welmerio_MisticObject
	{
		public Animator BloodAnimator;
		
		[Header("* Melt Procedural Animation *")]
		public MeshFilter MeshFilterObjA;
		public MeshFilter MeshFilterObjB; 
		public float MeltScale = 0.1f; 
		public float MeltSpeed = 1f;
		public bool UpdateVertices = true;
		public bool ReNormals = false;
		
		[Header("* Emission Animation *")]
		public bool UpdateEmission = true;
		public float Duration = 1f;
		public AnimationCurve IntensityOvertime = new AnimationCurve();
		public Color EmissionColor;
		public Material EmissionMaterial;
		
		[Header("* Pickable Object *")]
		public bool CollectItem = true;
		public Welmerio_PickableObject PickableObj;
		
		[Header("* Portal Object *")]
		public Welmerio_ScenePortal Portal;
		
		[Header("* Obj Info *")]
		public Welmerio_ObjectInformation Information;
		
		/// <summary>
		/// Cleared when the blood is gone, which stops all work in Loop.
		/// </summary>
		private bool running = true;
		private Color finalColor;
		
		private float time;
		
		/// <summary>
		/// Rest positions taken from mesh A. Both meshes receive the displaced copy, so mesh B must
		/// have the same vertex count.
		/// </summary>
		private Vector3[] baseVertices; 
		private Perlin noise; 
		private Mesh nMeshA; 
		private Mesh nMeshB; 
		
		private float startInt = 1f;
		
		
		public override void Init()
		{
			running = true;
			time = 0;
			
			if(UpdateVertices)
			{
				noise = new Perlin();
				
				nMeshA = MeshFilterObjA.mesh; 
				nMeshB = MeshFilterObjB.mesh; 
			
				if(baseVertices == null)
					baseVertices = nMeshA.vertices;
			}

			// Blood that is already unlocked releases its item and portal at once, and the ambient
			// sound is not started.
			if(IsUnlocked)
			{
				if(CollectItem && PickableObj != null)
					PickableObj.IsLocked = false;
				
				if(Portal != null)
					Portal.CanLoadScene = true;
				
				if(Information != null)
					Destroy(Information.gameObject);
			}
			
			//SFX
			else
			{
				AkSoundEngine.PostEvent("play_sx_env_blood", gameObject);
			}
		}
		
		public override void StartReceivingPower()
		{
			// The boiling sound is posted only when the receiving state actually changes. The
			// check runs before the base call.
			if(!IsReceivingPower)
				AkSoundEngine.PostEvent("play_sx_env_blood_boiling", gameObject);
			
			base.StartReceivingPower();
		}
		
		public override void StopReceivingPower()
		{
			if(IsReceivingPower)
				AkSoundEngine.PostEvent("stop_sx_env_blood_boiling", gameObject);
			
			base.StopReceivingPower();
		}


		public override void Loop()
		{	
			if(!running) return;
			if(!doesPlayerLocationMatch()) return;
			
			//Update Mesh
			if(UpdateVertices)
				updateMeltEffect();
			
			//Unlocked
			if((GlyphId < 0 || (CollectItem && PickableObj == null)))
			{
				if(CollectItem && PickableObj != null)
					PickableObj.IsLocked = false;
				
				if(BloodAnimator != null)
				{
					BloodAnimator.SetTrigger("Melt");
				}
				
				Destroy(this, 0.5f);
				running = false;
				return;
			}
			
			//Emission
			if(!UpdateEmission)
				return;
			
			//Still waiting
			if(!IsReceivingPower && !IsUnlocked)
			{
				if(time < Duration)
				{
					time += Time.deltaTime;
					// Unlike the glyph fade, time wraps to 0 here, so the pulse repeats. With
					// Duration 1, time 0.98 plus a 0.03 frame gives 1.01, which resets to 0.
					if (time > Duration)  { time = 0; }
				}
				
				if(time <= Duration)
				{
					setEmissionColor(ref EmissionMaterial, EmissionColor, time, startInt, Duration, IntensityOvertime, "_EmissionColor");
				}
			}
			
			//Receiving Power
			else
			{
				// While power is received, emission is set from the curve's midpoint value
				// whenever the current colour differs from finalColor.
				Color tFinal = EmissionMaterial.GetColor("_EmissionColor");
				
				finalColor = EmissionColor * Mathf.LinearToGammaSpace(Duration);
				
				if(tFinal != finalColor)
					setEmissionColor(ref EmissionMaterial, EmissionColor, IntensityOvertime.Evaluate(0.5f), IntensityOvertime, "_EmissionColor");
			}
		}
		
		private void updateMeltEffect()
		{
			Vector3[] vertices = new Vector3[baseVertices.Length]; 
		 
			float tSpeed = MeltSpeed;
			// Receiving power raises the speed by one, so a MeltSpeed of 1 moves the noise twice
			// as fast.
			if(IsReceivingPower)
				tSpeed += 1;
			
			// Each axis uses its own phase offset so the three noise samples differ.
			float tsx = Time.time * tSpeed + 0.1365143f; 
			float tsy = Time.time * tSpeed + 1.21688f; 
			float tsz = Time.time * tSpeed + 2.5564f; 
		 
			for(int j = 0; j < vertices.Length; j++) 
			{ 
				Vector3 vertex = baseVertices[j]; 
				vertex.x += noise.Noise(tsx + vertex.x, tsx + vertex.y, tsx + vertex.z) * MeltScale; 
				vertex.y += noise.Noise(tsy + vertex.x, tsy + vertex.y, tsy + vertex.z) * MeltScale; 
				vertex.z += noise.Noise(tsz + vertex.x, tsz + vertex.y, tsz + vertex.z) * MeltScale; 
				vertices[j] = vertex;
			}
			nMeshA.vertices = vertices; 
			nMeshB.vertices = vertices;

			if(ReNormals)
			{
				nMeshA.RecalculateNormals();
				nMeshB.RecalculateNormals();
			}

			nMeshA.RecalculateBounds();
			nMeshB.RecalculateBounds();
		}
		
		
		//Overwrite
		public override void UnlockElement ()
		{
			base.UnlockElement ();
			
			AkSoundEngine.PostEvent("stop_sx_env_blood_boiling", gameObject);
			AkSoundEngine.PostEvent("stop_sx_env_blood", gameObject);
			
			// The drain sound depends on GlyphId: 0 plays the toilet drain, and 1 or 4 plays the
			// tub drain. 4 also plays the puzzle-solved cue.
			if(Type == Glyphs.Blood && GlyphId == 0)
			{
				AkSoundEngine.PostEvent("play_sx_env_blood_drain_toilet", gameObject);
			}
			
			if(Type == Glyphs.Blood)
			{
				if(GlyphId == 1 || GlyphId == 4)
				{
					AkSoundEngine.PostEvent("play_sx_env_blood_drain_tub", gameObject);
				}
			}
			
			if(Type == Glyphs.Blood && GlyphId == 4)
			{
				AkSoundEngine.PostEvent("play_mx_generic_sti_solve_puzzle", gameObject);
			}
			
			if(BloodAnimator != null)
			{
				BloodAnimator.SetTrigger("Melt");
			}
				
			StartCoroutine(waitDestroy());
		}
		
		private IEnumerator waitDestroy()
		{
			yield return new WaitForSeconds(3f);
			
			running = false;
			
			if(CollectItem && PickableObj != null)
				PickableObj.IsLocked = false;
				
			if(Portal != null)
				Portal.CanLoadScene = true;
				
			// Emission is set to zero intensity. With emission animation on, only this component
			// is removed and the object stays in the scene. Otherwise the whole object goes.
			if(UpdateEmission)
				setEmissionColor(ref EmissionMaterial, EmissionColor, 0, IntensityOvertime, "_EmissionColor");
			
			if(Information != null)
				Destroy(Information.gameObject);
			
			if(UpdateEmission)
				Destroy(this, 0.1f);
			else Destroy(gameObject, 0.1f);
		}
	}
}

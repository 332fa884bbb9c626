/*
 * Drives a chain that locks a door and/or a pickable object, and stays on screen until a glyph's
 * power breaks it. Init clones the two chain materials and assigns them to child renderers by
 * name. Each frame, Loop pulses the emission along IntensityOvertime while the chain is unpowered,
 * and holds it steady while powered, with shaking and loop VFX. UnlockElement snaps the chain,
 * pushes the loose end nodes away, unlocks the door and pickable, and starts waitDestroy.
 * waitDestroy dissolves the nodes and fades the particles, then destroys the object.
 */
using UnityEngine;
using System.Collections;
using Welmerio.Mistic;
using Welmerio.Interaction;
using Welmerio.System;

namespace Welmerio.Mistic
{

	public class Welmerio_MisticChain : Welmerio_MisticObject
	{
		[Header("* Emission Animation *")]
		public float Duration = 1f;
		public AnimationCurve IntensityOvertime = new AnimationCurve();
		[Header("* Chain End Nodes *")]
		public Rigidbody[] ChainEndNodes;
		[Header("* Animator Shake *")]
		public Animator ShakeAnimator;
		public Color EmissionColor;
		public Material ChainNodeMaterial;
		public Material ChainMiddleMaterial;
		[Header("* VFX Particles *")]
		public GameObject LoopVFX;
		public GameObject UnlockVFX;
		public ParticleSystem Particle;
		[Header("* Locked Door *")]
		public Welmerio_Door LockedDoor;
		[Header("* Pickable Object *")]
		public Welmerio_PickableObject Pickable;

		private GameObject _elementGO;
		private Material _chainNodeMaterial;
		/// <summary>
		/// Pulse clock in seconds, in the range 0 to Duration. It is shared by Init and the
		/// unpowered branch of Loop.
		/// </summary>
		private float time;
		private Material _chainMiddleMaterial;
		private Color finalColor;
		private Renderer[] _chainElements;

		private float startIntensity = 1f;
		/// <summary>
		/// Pairs each start sound event with one stop event, so repeated power calls don't stack
		/// the amulet sound.
		/// </summary>
		private bool isConsumingSFXActive = false;
		private WaitForSeconds wait = new WaitForSeconds(4f);
		private WaitForEndOfFrame frm = new WaitForEndOfFrame();

		public override void Init()
		{
			time = 0f;

			_elementGO = gameObject;

			// Copies of the assigned materials, so dissolve and emission changes touch only this
			// chain and not other users of the assets.
			_chainNodeMaterial = new Material(ChainNodeMaterial);
			_chainMiddleMaterial = new Material(ChainMiddleMaterial);

			enableEmission(ref _chainNodeMaterial);
			enableEmission(ref _chainMiddleMaterial);
			setEmissionColor(ref _chainMiddleMaterial, EmissionColor, time, startIntensity, Duration, IntensityOvertime);

			_chainNodeMaterial.SetFloat ("_DissolveAmount", 0f);

			// Renderers are matched by name: "Node" children get the dissolving material,
			// "welmerio_chain_middle" children get the emissive one; any other renderer keeps its
			// own material.
			_chainElements = gameObject.GetComponentsInChildren<Renderer>();
			if (_chainElements.Length > 0)
			{
				for (int i = 0; i < _chainElements.Length; i++)
				{
					if (_chainElements[i].name.Contains("Node"))
					{
						_chainElements[i].material = _chainNodeMaterial;
					}
					if(_chainElements[i].name.Contains("welmerio_chain_middle"))
					{
						_chainElements[i].material = _chainMiddleMaterial;
					}
				}
			}

			// The pickable's lock mirrors the chain's saved unlock state.
			if(Pickable != null && !IsUnlocked)
			{
				Pickable.IsLocked = true;
			}

			if(Pickable != null && IsUnlocked)
			{
				Pickable.IsLocked = false;
			}
		}

		public override void Loop()
		{
			// A door that is already open makes the chain pointless, so the chain removes itself
			// at once.
			if(LockedDoor != null && !LockedDoor.IsLocked)
			{
				Debug.Log("Mistic: "+GlyphId.ToString()+Type.ToString()+" door not locked");
				Destroy(this.gameObject);
				return;
			}

			if(_chainNodeMaterial == null || _chainMiddleMaterial == null)
			{
				return;
			}

			if(!doesPlayerLocationMatch())
			{
				return;
			}

			if(!IsReceivingPower)
			{
				if(ShakeAnimator.GetBool("Shake"))
				{
					LoopVFX.SetActive(false);
					ShakeAnimator.SetBool("Shake", false);
				}

				//lerp intensity
				if(time < Duration)
				{
					time += Time.deltaTime;
					if(time > Duration)
					{
						time = 0f;
					}

				}

				if(time <= Duration)
				{
					float s = time / Duration;
					_chainNodeMaterial.SetFloat ("_Intensity", IntensityOvertime.Evaluate(s));
					setEmissionColor(ref _chainMiddleMaterial, EmissionColor, time, startIntensity, Duration, IntensityOvertime);
				}
			}
			else
			{

				if(!ShakeAnimator.GetBool("Shake"))
				{
					LoopVFX.SetActive(true);
					ShakeAnimator.SetBool("Shake", true);
				}

				Color cr = _chainMiddleMaterial.GetColor("_EmissionColor");
				// With Duration 1, LinearToGammaSpace(1) is 1, so the target equals EmissionColor.
				// Emission is rewritten only while the current colour differs from it.
				finalColor = EmissionColor * Mathf.LinearToGammaSpace(Duration);
				if(cr != finalColor)
				{
					_chainNodeMaterial.SetFloat("_Intensity", 0.2f);
					setEmissionColor(ref _chainMiddleMaterial, EmissionColor, Duration, IntensityOvertime);
				}
			
			}

		}

		public override void StartReceivingPower()
		{
			// IsUnlocked and IsReceivingPower are read here before the base call runs.
			if(!IsReceivingPower && !isConsumingSFXActive)
			{
				isConsumingSFXActive = true;
				AkSoundEngine.PostEvent("play_sx_int_chains_amulet", _elementGO);
			}

			base.StartReceivingPower();
		}

		public override void StopReceivingPower()
		{
			if(IsReceivingPower && isConsumingSFXActive)
			{
				isConsumingSFXActive = false;
				AkSoundEngine.PostEvent("stop_sx_int_chains_amulet", _elementGO);
			}

			base.StopReceivingPower();
		}

		public override void UnlockElement()
		{
			// Repeated unlocks are ignored, so the break effects, forces and sounds play once.
			if(IsUnlocked)
			{
				return;
			}

			base.UnlockElement();

			if(LoopVFX != null)
			{
				LoopVFX.SetActive (false);
			}
			if(UnlockVFX != null)
			{
				UnlockVFX.SetActive (true);
			}

			if (ShakeAnimator != null)
			{
				// Destroying the shaking animator's object lets the end-node rigidbodies fall
				// free. Each non-null end node then gets an impulse of 110 along the chain's
				// forward direction.
				Destroy (ShakeAnimator.gameObject);
				if(ChainEndNodes.Length > 0)
				{
					for(int i = 0; i < ChainEndNodes.Length; i++)
					{
						if(ChainEndNodes[i] != null)
						{
							ChainEndNodes[i].AddForce(_curTransform.forward * 110, ForceMode.Impulse);
						}
					}
				}
			}

			StartCoroutine(waitDestroy());

			if(LockedDoor != null)
			{
				LockedDoor.UnlockDoor();
			}

			if(Pickable != null)
			{
				Pickable.IsLocked = false;
			}

			AkSoundEngine.PostEvent("play_sx_int_chains_break", _elementGO);
			AkSoundEngine.PostEvent("play_mx_house_sti_breakchains", _elementGO);

		}

		IEnumerator waitDestroy()
		{
			// Waits the cached 4 seconds, which lets the break play out before the dissolve
			// begins.
			yield return wait;
			float d = 0f;
			float dc = 0f;
			Color pc = Color.white;

			if(Particle != null)
			{
				pc = Particle.main.startColor.color;
				dc = pc.a;
			}

			// Both values step by 0.01 per frame, so the dissolve takes about 100 frames. The
			// particle alpha starts from the particle's own start alpha and is clamped at 0. For
			// example, a start alpha of 0.6 reaches 0 after 60 frames.
			while(d < 1f)
			{
				d += 0.01f;
				dc -= 0.01f;

				if(Particle != null)
				{
					if(dc < 0f)
					{
						dc = 0f;
					}

					ParticleSystem.MainModule mm = Particle.main;
					pc.a = dc;
					mm.startColor = new ParticleSystem.MinMaxGradient(pc);
				}

				_chainNodeMaterial.SetFloat ("_DissolveAmount", d);

				yield return frm;
			}

			AkSoundEngine.PostEvent("stop_mx_house_sti_breakchains", _elementGO);

			// One more frame passes after the stop event before the object is destroyed.
			yield return frm;

			Destroy(gameObject);
		}

	}
}

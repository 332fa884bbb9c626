/*
 * Holds the player's data: tag hashes for animator checks, hidden references to player subsystems,
 * and serializable groups for components, state flags, random-eye settings and the backpack. This
 * class has no update logic of its own, and the fields marked HideInInspector are not assigned
 * anywhere in it.
 */
using UnityEngine;
using Welmerio.Player;
using Welmerio.Interaction;
using Welmerio.Scene.CutScene;
using Welmerio.Puzzles;
using Welmerio.System;

namespace Welmerio.Player
{
	/// <summary>
	/// Unity adds an Animator if one is missing, so PComponents.Animator always has a component to
	/// refer to.
	/// </summary>
	[RequireComponent(typeof(Animator))]
	public class Welmerio_Player : MonoBehaviour
	{
		/// <summary>
		/// These hashes are meant for tagHash comparisons; they are public static fields, not
		/// readonly, so any code can overwrite them.
		/// </summary>
		public static int LocomotionHashTag = Animator.StringToHash("Locomotion");
		public static int TimingHashTag = Animator.StringToHash("Timing");
		public static int DamageHashTag = Animator.StringToHash("Hit");

		[HideInInspector]
		public Welmerio_PlayerActions PActions;

		[HideInInspector]
		public Welmerio_PlayerPhysics PPhysics;

		[HideInInspector]
		public Welmerio_PlayerAmulet PAmulet;

		[HideInInspector]
		public Welmerio_PlayerFlashlight PFlashLight;

		[HideInInspector]
		public Welmerio_PlayerDamage PDamage;

		[HideInInspector]
		public Welmerio_ProfileManager Profile;

		public PlayerEyes PEyes;
		public PlayerBackPack PBackPack;

		public PlayerComponents PComponents;
		public PlayerStates PStates;

		public Renderer[] PlayerMeshRenderer;

		protected Welmerio_CutScene cutSceneObject;

		/// <summary>
		/// global:: is required because, inside namespace Welmerio, a bare System would resolve to
		/// Welmerio.System rather than the .NET System namespace.
		/// </summary>
		[global::System.Serializable]
		public class PlayerComponents
		{
			[HideInInspector]
			public GameObject PlayerGO;

			[HideInInspector]
			public Collider Collider;

			[HideInInspector]
			public Animator Animator;

			[HideInInspector]
			public Transform PTransform;

			[HideInInspector]
			public Rigidbody RigidBody;

			/// <summary>
			/// Grounder, LookAt and FBBIK are Final IK solver components and are set in the
			/// inspector.
			/// </summary>
			public RootMotion.FinalIK.GrounderFBBIK Grounder;

			[HideInInspector]
			public Transform Head;

			[HideInInspector]
			public Transform Spine;

			[HideInInspector]
			public Transform Pelvis;

			[HideInInspector]
			public Welmerio_PlayerInput PInput;

			[HideInInspector]
			public Welmerio_PlayerCamera Camera;

			public RootMotion.FinalIK.LookAtIK LookAt;
			public RootMotion.FinalIK.FullBodyBipedIK FBBIK;

			/// <summary>
			/// Offset vectors and targets that tune hand and spine IK poses for the amulet and the
			/// flashlight.
			/// </summary>
			[Header("IK")]
			public Vector3 RightHandAmuletAdj;

			public Vector3 RightHandFlashAdj;
			public Vector3 LeftHandAdjustment;
			public Vector3 RightHandAmuletNew;

			public Transform LeftHandIkTarget;
			public Vector3 SpineAdjustment;
			public Vector3 SpineVertRot;
			public Transform AmuletDirection;
		}

		[global::System.Serializable]
		public class PlayerStates
		{
			[HideInInspector]
			public bool CanPickup;

			[HideInInspector]
			public bool CanOpenDoor;

			[HideInInspector]
			public bool CanOpenDrawer;

			[HideInInspector]
			public bool CanUnlockGlyph;

			[HideInInspector]
			public bool CanStartPuzzle;

			[HideInInspector]
			public bool CanShowObjInfo;

			[HideInInspector]
			public bool CanInteractWithCharger;

			[HideInInspector]
			public bool CanIntercatWithPaintWall;

			[Header("#Is/Was?")]
			public bool WasMoving;

			public bool IsMoving;
			[HideInInspector]
			public bool IsChangingPosition;
			public bool IsDying;
			public bool IsDead;
			[HideInInspector]
			public bool IsRunning;
			public bool IsGrounded;
			[HideInInspector]
			public bool IsPushing;
			[HideInInspector]
			public bool IsHealing;
			public bool IsUsingFlashLight;
			public bool IsUsingFlashLightZoom;
			public bool IsUsingAmulet;
			public bool IsInStairs;
			[HideInInspector]
			public bool IsPickingFlashLight;
			[HideInInspector]
			public bool IsSubtractingHealth;
			[HideInInspector]
			public bool IsRecivingDamage;
			[HideInInspector]
			public bool IsPickingObject;
			[HideInInspector]
			public bool IsOpeningDoor;
			[HideInInspector]
			public bool IsInteracting;
			[HideInInspector]
			public bool IsRepositioning;
			[HideInInspector]
			public bool IsSelectingGlyph;
			[HideInInspector]
			public bool IsChangingGlyph;
			[HideInInspector]
			public bool IsSymbolBurnning;
			[HideInInspector]
			public bool IsShakingFlashlight;

			public bool IsSitted;
			public bool ForceSpeedUp;
			public bool ForceUsingFlashlight;
			public bool ForceUsingZoom;
			public bool ForceUsingAmulet;
			public bool CanGetUp;
			public bool IsInsideDreamCatcher;
			public bool IsInsideGlyphAura;
			public bool IsAmuletCharging;

			[HideInInspector]
			public bool IsInsidePuddleArea;
			[HideInInspector]
			public bool IsInsideGrassArea;

			/// <summary>
			/// These two default to true, while every other flag starts false.
			/// </summary>
			public bool CanRun = true;
			public bool CanJog = true;

			/// <summary>
			/// Cheat switches, grouped under their own inspector header.
			/// </summary>
			[Header("#Cheats")]
			public bool CHE_MaximumLife;

			public bool CHE_MaximumFlashlight;
			public bool CHE_NoAmuletDelay;
			public bool CHE_InvisibleToEnemy;
			public bool CHE_OneHitKill;
		}

		[global::System.Serializable]
		public class PlayerEyes
		{
			[Header("Random Eyes")]
			public bool Enabled = true;

			public Transform LeftEye;
			public Transform RightEye;
			public float MaxAngleHor;
			public float MaxAngleVer;
			public float RandomTime;
			public float CenterTime;
			/// <summary>
			/// Rotations and timers below this point are runtime working values, kept out of the
			/// inspector.
			/// </summary>
			[HideInInspector]
			public Quaternion LeftCenterRotation;
			[HideInInspector]
			public Quaternion RightCenterRotation;
			[HideInInspector]
			public float CurTime;
			[HideInInspector]
			public float randX;
			[HideInInspector]
			public float randZ;
			[HideInInspector]
			public int intTurn;
			[HideInInspector]
			public float time;
			[HideInInspector]
			public Vector3 tempLeft;
			[HideInInspector]
			public Vector3 tempRight;
			[HideInInspector]
			public Quaternion CurLeftRotation;
			[HideInInspector]
			public Quaternion CurRightRotation;
		}

		[global::System.Serializable]
		public class PlayerBackPack
		{
			public GameObject BackackGO;

			/// <summary>
			/// The profile always has the final say: EnableBackPack(true) before the backpack is
			/// collected still leaves it hidden, while false always hides it.
			/// </summary>
			public void EnableBackPack(bool en)
			{
				// Comparing activeSelf first skips a redundant SetActive call.
				if (BackackGO.activeSelf != en)
				{
					BackackGO.SetActive(en);
				}

				// Uses ProfileManager.Instance directly, so a profile manager must exist whenever
				// this is called.
				if (!Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.Backpack))
				{
					BackackGO.SetActive(false);
				}
			}
		}
	}
}

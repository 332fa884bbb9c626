// The host's part: the player as its prefab holds it (Alex with his scripts, animator, rigidbody, collider and IK),
// the player camera, and the floor the game scenes stand on.
using System;
using System.Linq;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityStandardAssets.ImageEffects;
using Welmerio.Player;
using Welmerio.System;

public static partial class Host
{
	// The glyphs the amulet holds, one a slot of the glyph wheel.
	public static readonly Glyphs[] AmuletGlyphs = { Glyphs.Light, Glyphs.Life, Glyphs.Death, Glyphs.Gate, Glyphs.Blood, Glyphs.Sun, Glyphs.Moon, Glyphs.Rebirth };

	public static Welmerio_PlayerControl Player(Vector3 position)
	{
		GameObject cameraGO = Obj("PlayerCamera");
		cameraGO.tag = "MainCamera";
		cameraGO.AddComponent<Camera>();
		cameraGO.AddComponent<PostProcessingBehaviour>().profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
		cameraGO.AddComponent<Blur>();
		Welmerio_PlayerCamera camera = Add<Welmerio_PlayerCamera>(cameraGO);
		camera.Styles = Enum.GetNames(typeof(Welmerio_PlayerCamera.Style_Type)).Select(s => new Welmerio_PlayerCamera.CameraStyleData { Name = s }).ToArray();

		GameObject alex = Obj("Alex");
		alex.tag = "Player";
		alex.transform.position = position;
		Animator animator = alex.AddComponent<Animator>();
		// The controller's state-machine script, and the model (named Alex, as the ragdoll matches it) with its bones.
		animator.AddBehaviour(ScriptableObject.CreateInstance<Welmerio_AnimatorStates>());
		Transform model = Obj("Alex", alex.transform).transform;
		foreach (HumanBodyBones bone in new[] { HumanBodyBones.Hips, HumanBodyBones.Chest, HumanBodyBones.Head, HumanBodyBones.RightHand })
			animator.SetBone(bone, Obj(bone.ToString(), model).transform);
		alex.AddComponent<Rigidbody>().useGravity = false;
		CapsuleCollider capsule = alex.AddComponent<CapsuleCollider>();
		capsule.center = new Vector3(0f, 0.9f, 0f);
		capsule.height = 1.8f;
		capsule.radius = 0.3f;
		alex.AddComponent<LookAtIK>();
		alex.AddComponent<FullBodyBipedIK>();
		alex.AddComponent<GrounderFBBIK>();
		// The camera follows the player.
		camera.Settings.Target = alex.transform;
		Welmerio_PlayerControl player = Add<Welmerio_PlayerControl>(alex);
		player.PlayerMeshRenderer = new Renderer[] { Obj("Body", model).AddComponent<MeshRenderer>() };
		Add<Welmerio_PlayerInput>(alex).Player = player;
		Add<Welmerio_PlayerPhysics>(alex).Player = player;
		player.PPhysics = alex.GetComponent<Welmerio_PlayerPhysics>();
		player.PPhysics.WalkableLayer = 1;
		player.PActions = Add<Welmerio_PlayerActions>(alex);
		player.PActions.Player = player;
		player.PFlashLight = Add<Welmerio_PlayerFlashlight>(alex);
		// The light leaves from the hand, in front of the body.
		player.PFlashLight.FLightSourcePosition.localPosition = new Vector3(0.2f, 1.3f, 0.4f);
		player.PAmulet = alex.AddComponent<Welmerio_PlayerAmulet>();
		player.PAmulet.Glyphs = AmuletGlyphs.Select(g => new Welmerio_PlayerAmulet.Glyph { GlyphType = g, GlyphSprite = Blank<Sprite>(g.ToString()) }).ToArray();
		// The beam finds the mistic objects on the Default layer.
		player.PAmulet.ValidLayers = 1;
		Blanks.Fill(player.PAmulet);
		// The amulet's model and the unlock effect are kept down until they are used.
		player.PAmulet.AmuletGO.SetActive(false);
		player.PAmulet.UnlockVFX.SetActive(false);
		player.PDamage = alex.AddComponent<Welmerio_PlayerDamage>();
		player.PDamage.Player = player;
		player.PDamage.AlexDissolvePrefab = Prefab(() => { GameObject go = Obj("AlexDissolve"); Add<Welmerio_PlayerDissolve>(go); Obj("Alex", go.transform); return go; });
		Blanks.Fill(player.PDamage);
		// A foot strikes the floor through its own trigger.
		foreach (string foot in new[] { "LeftFoot", "RightFoot" })
		{
			GameObject f = Obj(foot, model);
			f.transform.localPosition = new Vector3(foot == "LeftFoot" ? -0.15f : 0.15f, 0.05f, 0f);
			f.AddComponent<SphereCollider>().radius = 0.08f;
			Add<Welmerio_PlayerFootsteps>(f);
		}
		Welmerio_PlayerRagDoll ragdoll = alex.AddComponent<Welmerio_PlayerRagDoll>();
		ragdoll.RagdollPrefab = Prefab(() => { GameObject go = Obj("AlexRagdoll"); Obj("Hips", Obj("Alex", go.transform).transform); return go; });
		return player;
	}

	// What the game scenes stand on, on the Default layer the player's ground check looks for.
	public static BoxCollider Floor()
	{
		BoxCollider floor = Obj("Floor").AddComponent<BoxCollider>();
		floor.center = new Vector3(0f, -0.5f, 0f);
		floor.size = new Vector3(500f, 1f, 500f);
		return floor;
	}
}

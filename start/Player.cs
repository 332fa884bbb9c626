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
		foreach (HumanBodyBones bone in new[] { HumanBodyBones.Hips, HumanBodyBones.Chest, HumanBodyBones.Head, HumanBodyBones.RightHand })
			animator.SetBone(bone, Obj(bone.ToString(), alex.transform).transform);
		alex.AddComponent<Rigidbody>().useGravity = false;
		alex.AddComponent<CapsuleCollider>();
		alex.AddComponent<LookAtIK>();
		alex.AddComponent<FullBodyBipedIK>();
		alex.AddComponent<GrounderFBBIK>();
		Welmerio_PlayerControl player = Add<Welmerio_PlayerControl>(alex);
		player.PlayerMeshRenderer = new Renderer[] { Obj("Body", alex.transform).AddComponent<MeshRenderer>() };
		Add<Welmerio_PlayerInput>(alex).Player = player;
		Add<Welmerio_PlayerPhysics>(alex).Player = player;
		player.PPhysics = alex.GetComponent<Welmerio_PlayerPhysics>();
		player.PPhysics.WalkableLayer = 1;
		player.PActions = Add<Welmerio_PlayerActions>(alex);
		player.PActions.Player = player;
		player.PFlashLight = Add<Welmerio_PlayerFlashlight>(alex);
		player.PFlashLight.Player = player;
		player.PAmulet = alex.AddComponent<Welmerio_PlayerAmulet>();
		player.PAmulet.Player = player;
		player.PAmulet.Glyphs = AmuletGlyphs.Select(g => new Welmerio_PlayerAmulet.Glyph { GlyphType = g, GlyphSprite = Blank<Sprite>(g.ToString()) }).ToArray();
		Blanks.Fill(player.PAmulet);
		// The amulet's model is kept down until it is used.
		player.PAmulet.AmuletGO.SetActive(false);
		player.PDamage = Add<Welmerio_PlayerDamage>(alex);
		player.PDamage.Player = player;
		Add<Welmerio_PlayerFootsteps>(alex);
		Add<Welmerio_PlayerRagDoll>(alex);
		// The dissolve is the copy of Alex that his death by dissolving leaves, which fades and destroys itself.
		player.PDamage.AlexDissolvePrefab = Prefab(() => Add<Welmerio_PlayerDissolve>(Obj("AlexDissolve")).gameObject);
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

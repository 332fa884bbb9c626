using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Welmerio.System;
using Xunit;
using Scenes = Welmerio.System.Welmerio_SystemStates.Scenes;

// The loose scripts of the scenes, and the demo scripts that came with the bought effects, each as the engine drives
// it.
public class LooseScriptTests : SceneTest
{
	static float Health
	{
		get { return Profile.CurrentProfile.CurrentHealth; }
	}

	// Thorns and the like: ten damage as the player comes in, again every three seconds while he stays, and his
	// "what?" once after the first.
	[Fact]
	public void ADamageTriggerHurtsThePlayerEveryThreeSeconds()
	{
		Play(Scenes.F_Forest);
		Welmerio_TriggerDamage thorns = Build<Welmerio_TriggerDamage>("Thorns");
		float health = Health;
		Enter(thorns);
		StandIn.Wait(1f);
		Assert.Equal(health - 10f, Health);
		States.SetPlayingState();
		thorns.SendMessage("OnTriggerStay", PlayerCollider);
		StandIn.Wait(1f);
		Assert.Equal(health - 10f, Health);
		StandIn.Wait(1.1f);
		Assert.True(Posted("play_vx_alex_wild_what"));
		States.SetPlayingState();
		thorns.SendMessage("OnTriggerStay", PlayerCollider);
		thorns.SendMessage("OnTriggerStay", Find("Floor").GetComponent<Collider>());
		StandIn.Wait(1f);
		Assert.Equal(health - 20f, Health);
		StandIn.Wait(3f);
		Assert.Equal(1, AkSoundEngine.Posted.Count(p => p.EventName == "play_vx_alex_wild_what"));
		NoErrors();
	}

	[Fact]
	public void ABushRustlesAsThePlayerWalksIn()
	{
		Play(Scenes.F_Forest);
		Welmerio_BushTrigger bush = Build<Welmerio_BushTrigger>("Bush");
		Enter(bush, Find("Floor").GetComponent<Collider>());
		Assert.False(Posted("play_sx_env_bush_rustle"));
		Enter(bush);
		Assert.Same(bush.gameObject, AkSoundEngine.Posted.Last().GameObject);
		Assert.Equal("play_sx_env_bush_rustle", AkSoundEngine.Posted.Last().EventName);
		NoErrors();
	}

	// Both shared materials glow along the curve, dark at the ends and brightest at its middle, looping or not.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheEmissionPulsesAlongItsCurve(bool loop)
	{
		Welmerio_MaterialEmission glow = Build<Welmerio_MaterialEmission>("Glow", g =>
		{
			g._emissionColor = Color.red;
			g.Duration = 2f;
			g.Loop = loop;
		});
		Assert.True(glow._MaterialA.IsKeywordEnabled("_EMISSION") && glow._MaterialB.IsKeywordEnabled("_EMISSION"));
		StandIn.Step();
		Assert.Equal(0f, glow._MaterialA.GetColor("_EmissionColor").r, 1);
		StandIn.Wait(1f);
		Assert.Equal(1f, glow._MaterialA.GetColor("_EmissionColor").r, 1);
		Assert.Equal(glow._MaterialA.GetColor("_EmissionColor"), glow._MaterialB.GetColor("_EmissionColor"));
		StandIn.Wait(2f);
		Assert.Equal(loop ? 1f : 0f, glow._MaterialA.GetColor("_EmissionColor").r, 1);
	}

	// The eyes look about together within their angles and blink at once, then after the blink rate, then every three
	// to eight seconds; inactive, they hold still.
	[Fact]
	public void TheEyesLookAboutAndBlink()
	{
		Welmerio_CharEye eyes = Build<Welmerio_CharEye>("Eyes", e =>
		{
			e.MaxAngleHor = 20f;
			e.MaxAngleVer = 10f;
			e.RandomTime = e.CenterTime = 1f;
		});
		Quaternion rest = eyes.LeftEye.localRotation;
		StandIn.Step();
		Assert.True(eyes.BlinkAnimator.GetBool("Blink"));
		eyes.BlinkAnimator.ResetTrigger("Blink");
		int moves = 0;
		for (int i = 0; i < 20; i++)
		{
			Quaternion before = eyes.LeftEye.localRotation;
			StandIn.Wait(0.5f);
			moves += eyes.LeftEye.localRotation != before ? 1 : 0;
			Assert.Equal(eyes.LeftEye.localRotation, eyes.RightEye.localRotation);
			Vector3 turn = (Quaternion.Inverse(rest) * eyes.LeftEye.localRotation).eulerAngles;
			Assert.True(Mathf.Min(turn.x, 360f - turn.x) <= 10.01f && Mathf.Min(turn.z, 360f - turn.z) <= 20.01f);
		}
		Assert.True(moves > 3 && eyes.BlinkAnimator.GetBool("Blink"));
		eyes.IsActive = false;
		Quaternion held = eyes.LeftEye.localRotation;
		StandIn.Wait(3f);
		Assert.Equal(held, eyes.LeftEye.localRotation);
	}

	// Types a line into the console and ends it with the Return key.
	static void Enter(InputField field, string line)
	{
		field.Type(line + "\n");
		Input.PressKey(KeyCode.Return);
		StandIn.Wait(0.5f);
	}

	// The frame count shows once the console, unlocked, turns it on, and goes when it turns it off.
	[Fact]
	public void TheFrameCountShowsWhenTheConsoleTurnsItOn()
	{
		Play(Scenes.D_House);
		Build<RFX4_FPS>("FPS");
		InputField command = Find("CommandInput").GetComponent<InputField>();
		ReInput.Press("UI-CONSOLE");
		StandIn.Wait(0.5f);
		Enter(command, "78333266");
		Enter(command, "ENABLE/DISABLE FPS COUNT");
		StandIn.Wait(2.1f);
		Assert.True(Welmerio_SystemManager.Instance.SHOW_FPS);
		Assert.InRange(int.Parse(GUI.DrawnLabels.Single()), 49, 51);
		Enter(command, "ENABLE/DISABLE FPS COUNT");
		Assert.Empty(GUI.DrawnLabels);
		NoErrors();
	}

	[Fact]
	public void TheInstancingExampleScattersAThousandColouredCopies()
	{
		MeshRenderer cube = null;
		GameObject prefab = Host.Prefab(() => { GameObject g = Host.Obj("Cube"); cube = g.AddComponent<MeshRenderer>(); return g; });
		SimpleGPUInstancingExample example = Build<SimpleGPUInstancingExample>("Instancing", e => e.Prefab = prefab.transform);
		MeshRenderer[] copies = Object.FindObjectsOfType<MeshRenderer>();
		Assert.Equal(1000, copies.Length);
		Assert.True(example.InstancedMaterial.enableInstancing);
		Assert.All(copies, c => Assert.True(Mathf.Abs(c.transform.position.x) <= 5f && c.transform.position.y >= 0f && c.transform.position.y < 10f));
		MaterialPropertyBlock props = new MaterialPropertyBlock();
		copies[0].GetPropertyBlock(props);
		Color first = props.GetColor("_Color");
		copies[1].GetPropertyBlock(props);
		Assert.NotEqual(first, props.GetColor("_Color"));
	}

	[Fact]
	public void TheMoveExampleWandersWithinItsBounds()
	{
		SimpleMoveExample mover = Build<SimpleMoveExample>("Mover", m => m.transform.position = new Vector3(10f, 0f, 10f));
		for (int i = 0; i < 50; i++)
		{
			StandIn.Wait(0.2f);
			Vector3 p = mover.transform.position;
				Assert.True(Mathf.Abs(p.x - 10f) <= 3.5f && Mathf.Abs(p.y) <= 1.5f && Mathf.Abs(p.z - 10f) <= 3.5f);
		}
		Assert.NotEqual(new Vector3(10f, 0f, 10f), mover.transform.position);
	}

	// Space fires a projectile from the launcher at the target, at most once a second.
	[Fact]
	public void SpaceFiresAProjectileAtTheTarget()
	{
		GameObject bolt = Host.Prefab(() => { GameObject g = Host.Obj("Bolt"); g.AddComponent<Rigidbody>(); return g; });
		ProjectileTest launcher = Build<ProjectileTest>("Launcher", l =>
		{
			l.Projectile = bolt;
			l.Force = 20f;
			l.LauchPosition.position = new Vector3(0f, 1f, 0f);
			l.Target.position = new Vector3(0f, 1f, 10f);
		});
		Input.PressKey(KeyCode.Space);
		StandIn.Step();
		Rigidbody shot = Object.FindObjectOfType<Rigidbody>();
		Assert.Equal(new Vector3(0f, 1f, 0f), shot.transform.position);
		Assert.Equal(new Vector3(0f, 0f, 20f), shot.velocity);
		StandIn.Step(5);
		Input.PressKey(KeyCode.Space);
		StandIn.Step();
		Assert.Single(Object.FindObjectsOfType<Rigidbody>());
		StandIn.Wait(1f);
		Input.PressKey(KeyCode.Space);
		StandIn.Step();
		Assert.Equal(2, Object.FindObjectsOfType<Rigidbody>().Length);
	}

	// The force shield demo: "Start" shoots a ball at the point under the cursor, the ball goes after its lifetime, and
	// the shield lights up where it is hit, fading in half a second.
	[Fact]
	public void TheForceShieldDemoShootsBallsThatLightTheShield()
	{
		Camera camera = Host.Obj("Camera").AddComponent<Camera>();
		camera.tag = "MainCamera";
		Rigidbody ball = Host.Prefab(() => { GameObject g = Host.Obj("Ball"); Host.Add<ValraTix.ForceShieldDestroyBall>(g).lifetime = 2f; g.AddComponent<Rigidbody>(); g.AddComponent<SphereCollider>(); return g; }).GetComponent<Rigidbody>();
		Build<ValraTix.ForceShieldShootBall>("Gun", g =>
		{
			g.bullet = ball;
			g.transform.position = new Vector3(0f, 0f, -10f);
		});
		ValraTix.ForceShieldImpactDetection shield = Build<ValraTix.ForceShieldImpactDetection>("Shield", s => s.gameObject.AddComponent<MeshRenderer>());
		StandIn.Step();
		Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
		Input.PressButton("Start");
		StandIn.Step();
		Rigidbody shot = Object.FindObjectsOfType<ValraTix.ForceShieldDestroyBall>().Single().GetComponent<Rigidbody>();
		Assert.Equal(new Vector3(0f, 0f, -10f), shot.transform.position);
		Assert.Equal(1f, Vector3.Dot(shot.transform.forward, (camera.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 10f)) - shot.transform.position).normalized), 3);

		shield.SendMessage("OnCollisionEnter", new Collision(shot.GetComponent<Collider>(), new ContactPoint(new Vector3(0f, 1f, 0f), Vector3.back)));
		Material mat = shield.GetComponent<Renderer>().material;
		Assert.Equal(500f, mat.GetFloat("_HitTime"));
		Assert.Equal(new Vector4(0f, 1f, 0f, 0f), mat.GetVector("_HitPosition"));
		StandIn.Wait(0.25f);
		Assert.InRange(mat.GetFloat("_HitTime"), 200f, 300f);
		StandIn.Wait(0.3f);
		Assert.Equal(0f, mat.GetFloat("_HitTime"));
		StandIn.Wait(1.5f);
		Assert.True(shot == null);
	}

	[Fact]
	public void AnObjectLightsUpUnderTheMouse()
	{
		TormeNia.highlightAnimated item = Build<TormeNia.highlightAnimated>("Relic", h => h.gameObject.AddComponent<MeshRenderer>());
		StandIn.Step();
		Material mat = item.GetComponent<Renderer>().material;
		item.SendMessage("OnMouseEnter");
		Assert.Equal(1f, mat.GetFloat("_Highlighted"));
		item.SendMessage("OnMouseExit");
		Assert.Equal(0f, mat.GetFloat("_Highlighted"));
	}
}

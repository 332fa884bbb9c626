using System.Linq;
using GARVALIX;
using GARVALIX.Scheme.Base.Brain;
using UnityEngine;
using Welmerio.Common;
using Welmerio.Interaction;
using Welmerio.System;
using Xunit;
using AI = GARVALIX.GARVALIX;
using static Enemies;

public class MoonchildTests : AiTest
{
	const int Patrolling = 0, Chasing = 1, Searching = 2, Attacking = 3, Dead = 4;

	// A moonchild as the subterrain's prefab holds it: its spit and launch point, an arm trigger, kept down until the
	// initializer wakes its floor.
	static AI Moonchild(string name, Vector3 at)
	{
		GARVALIX_Moonchild brain = Brain<GARVALIX_Moonchild>(b =>
		{
			b.InitialStateId = Patrolling;
			b.FinalStateId = Dead;
			b.PatrollingStateId = Patrolling;
			b.ChasingStateId = Chasing;
			b.SearchingStateId = Searching;
			b.AttackingStateId = Attacking;
			b.WaypointStateId = Patrolling;
			b.HealthVariable = 0;
			b.LauchPosition = "LaunchPoint";
			b.ProjectileName = "Spit";
			b.Reward_UI3D = Host.Prefab(() => Host.Obj("UI3D_Sword"));
			b.Reward_ID = Welmerio_Object.Id.HealthString;
		});
		var scheme = Scheme(brain, PresenceGroup(), NavMove(), new[] { "Patrolling", "Chasing", "Searching", "Attacking", "Dead" }, Var("Health", 60f));
		return StandIn.Build(() =>
		{
			AI ai = Body(name, scheme, at, "LaunchPoint", "Arm");
			GameObject spit = Host.Obj("Spit", ai.transform);
			spit.AddComponent<Rigidbody>().useGravity = false;
			ai.transform.Find("Arm").gameObject.AddComponent<SphereCollider>().isTrigger = true;
			Host.Add<GARVALIX_ArmTrigger>(ai.transform.Find("Arm").gameObject).AIComponent = ai;
			ai.gameObject.SetActive(false);
			return ai;
		});
	}

	static Welmerio_MoonchildInitializer Initializer(AI[] floor)
	{
		return StandIn.Build(() =>
		{
			Welmerio_MoonchildInitializer i = Host.Add<Welmerio_MoonchildInitializer>(Host.Obj("MoonchildInitializer"));
			i.FirstFloor = floor.Select(a => a.gameObject).ToArray();
			i.PMFirstFloor = Patrol("PatrolFirstFloor", new Vector3(-10f, 0f, 0f), new Vector3(-10f, 0f, 20f));
			return i;
		});
	}

	// The first floor's moonchildren wake when the player walks into the initializer's trigger.
	static AI[] WakeFirstFloor(params Vector3[] at)
	{
		AI[] floor = at.Select((p, i) => Moonchild("Moonchild" + i, p)).ToArray();
		Welmerio_MoonchildInitializer init = Initializer(floor);
		StandIn.Step(1);
		init.gameObject.SendMessage("OnTriggerEnter", Player.PComponents.Collider);
		StandIn.Wait(1f);
		foreach (AI ai in floor)
			OnFloor(ai);
		return floor;
	}

	[Fact]
	public void MoonchildrenWakeChaseAttackAndDieAndTheSarcophagusRemovesTheRest()
	{
		Enter(Welmerio_SystemStates.Scenes.G_Subterrain, new Vector3(0f, 0f, 30f));
		AI[] floor = WakeFirstFloor(new Vector3(0f, 0f, 10f), new Vector3(5f, 0f, 10f));
		Assert.True(Profile.MoonchildStarted);
		Assert.Contains("soundbank_npc_moonchild", AkBankManager.LoadedBanks);
		AI moonchild = floor[0];
		Assert.Equal(Patrolling, moonchild.Brain.CurrentState);
		Assert.True(moonchild.AIAnimator.GetFloat("Forward") > 0f);

		// Awake for three seconds, the first sees the player and the second is told through the group.
		StandIn.Wait(3f);
		Sees(moonchild);
		Assert.Equal(Chasing, moonchild.Brain.CurrentState);
		Assert.True(moonchild.AIAnimator.GetBool("Chasing"));
		Assert.Equal(Chasing, floor[1].Brain.CurrentState);
		Assert.True(Posted("play_mx_subterrain_amb_moonchild_aggro"));

		// It turns toward the player while he comes near (its own walk is the animation's root motion, not driven here).
		MovePlayer(new Vector3(0f, 0f, 15f));
		StandIn.Wait(1.5f);
		MovePlayer(new Vector3(0f, 0f, 11.5f));
		Assert.Equal(Attacking, moonchild.Brain.CurrentState);
		Assert.Equal(1, moonchild.AIAnimator.GetInteger("AttackId"));
		Assert.True(Posted("play_sx_npc_enemy_moonchild_attack_jump"));
		Tag(moonchild, "Attack");
		float health = Profile.CurrentHealth;
		moonchild.transform.Find("Arm").gameObject.SendMessage("OnTriggerEnter", Player.PComponents.Collider);
		StandIn.Wait(1f);
		Assert.Equal(health - 30f, Profile.CurrentHealth);

		// The amulet's hits (nothing in src/ sends them to a moonchild: the brain's entry is called as they would).
		Tag(moonchild, "Locomotion");
		Welmerio_Damage hit = new Welmerio_Damage { Damage = 40f, Origin = Player.transform };
		moonchild.Brain.ReceiveDamage(hit);
		Assert.True(moonchild.AIAnimator.GetBool("Damage"));
		moonchild.Brain.ReceiveDamage(hit);
		Assert.Equal(Dead, moonchild.Brain.CurrentState);
		Assert.True(Steamworks.SteamUserStats.GetAchievement("MOONCHILD_DEATH", out bool got) && got);
		Assert.True(Posted("stop_mx_subterrain_amb_moonchild_aggro"));
		StandIn.Wait(5f);
		Assert.True(moonchild == null);

		// The sword laid in the sarcophagus banishes them: the rest dissolve without a reward.
		Profile.MoonchildAlive = false;
		StandIn.Wait(4f);
		Assert.True(floor[1] == null);
		NoErrors();
	}

	// Welmerio_MoonchildAudio: the chase music plays while a moonchild of the floor has the player in sight.
	[Fact]
	public void TheChaseMusicPlaysWhileAMoonchildSeesThePlayer()
	{
		Enter(Welmerio_SystemStates.Scenes.G_Subterrain, new Vector3(0f, 0f, 30f));
		AI[] floor = WakeFirstFloor(new Vector3(0f, 0f, 10f), new Vector3(5f, 0f, 10f));
		StandIn.Wait(3f);
		Sees(floor[0]);
		Assert.Equal(1, AkSoundEngine.Posted.Count(p => p.EventName == "play_mx_subterrain_amb_moonchild_aggro"));
		Assert.True(floor[1].Sensor.IsTargetInSight());

		Leaves(floor[0]);
		StandIn.Step(2);
		Assert.Equal(Searching, floor[0].Brain.CurrentState);
		Assert.Equal(Searching, floor[1].Brain.CurrentState);
		Assert.True(Posted("stop_mx_subterrain_amb_moonchild_aggro"));
		NoErrors();
	}

	// Loaded again, the initializer wakes the floors by itself once the profile says they started; once the sword has
	// banished them it removes itself, and their sounds are not loaded.
	[Theory]
	[InlineData(true, true)]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void OnALaterVisitTheFloorsWakeByThemselvesOnlyIfStartedAndNotBanished(bool started, bool alive)
	{
		Enter(Welmerio_SystemStates.Scenes.G_Subterrain, new Vector3(0f, 0f, 30f), () =>
		{
			Profile.MoonchildStarted = started;
			Profile.MoonchildAlive = alive;
		});
		AI moonchild = Moonchild("Moonchild0", new Vector3(0f, 0f, 10f));
		Welmerio_MoonchildInitializer init = Initializer(new[] { moonchild });
		StandIn.Wait(3f);
		Assert.Equal(started && alive, moonchild.gameObject.activeSelf);
		Assert.Equal(alive, init != null);
		Assert.Equal(alive, AkBankManager.LoadedBanks.Contains("soundbank_npc_moonchild"));
		NoErrors();
	}
}

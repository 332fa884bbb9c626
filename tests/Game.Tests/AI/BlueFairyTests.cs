using GARVALIX;
using GARVALIX.Scheme.Base.Brain;
using UnityEngine;
using Welmerio.AI;
using Welmerio.Interaction;
using Welmerio.Mistic;
using Welmerio.Puzzles;
using Welmerio.System;
using Xunit;
using AI = GARVALIX.GARVALIX;
using static Enemies;

public class BlueFairyTests : AiTest
{
	const int Respawn = 0, Patrolling = 1, Chasing = 2, Attacking = 3, Cooldown = 4, Searching = 5, Stun = 6, Dead = 7;

	// The living doll's prefab: a slapping arm, a foot that strikes the floor, and the amulet's target on its body.
	static GameObject BlueFairyPrefab()
	{
		GARVALIX_BrainBlueFairy brain = Brain<GARVALIX_BrainBlueFairy>(b =>
		{
			b.InitialStateId = Respawn;
			b.FinalStateId = Dead;
			b.PatrollingStateId = Patrolling;
			b.ChasingStateId = Chasing;
			b.AttackingStateId = Attacking;
			b.CooldownStateId = Cooldown;
			b.SearchingStateId = Searching;
			b.StunStateId = Stun;
			b.HealthVariable = 0;
			b.RandomAttacks = new[] { GARVALIX_BrainBlueFairy.Attacks.LongSlap };
			b.RandomCooldown = new[] { GARVALIX_BrainBlueFairy.Cooldowns.Normal };
			b.Damage = new[] { new Damages { Id = GARVALIX_BrainBlueFairy.GlyphsIds.Death, Animation = 1, StunAnimation = 1 } };
			b.DeathCollider = new GARVALIX_BrainBlueFairy.BFCollider { Radius = 0.3f, Height = 0.5f };
			b.Reward_UI3D = Host.Prefab(() => Host.Obj("UI3D_HealthString"));
			b.Reward_ID = Welmerio_Object.Id.HealthString;
			b.SearchingTimeout = 2f;
		});
		var scheme = Scheme(brain, Presence(), NavMove(), new[] { "Respawn", "Patrolling", "Chasing", "Attacking", "Cooldown", "Searching", "Stun", "Dead" }, Var("Health", 100f));
		return Host.Prefab(() =>
		{
			AI body = Body("BlueFairy", scheme, Vector3.zero, "Arm", "Foot");
			GameObject arm = body.transform.Find("Arm").gameObject;
			arm.AddComponent<SphereCollider>().isTrigger = true;
			Host.Add<GARVALIX_ArmTrigger>(arm).AIComponent = body;
			body.transform.Find("Foot").gameObject.AddComponent<SphereCollider>();
			Host.Add<Welmerio_AIFootsteps>(body.transform.Find("Foot").gameObject);
			Host.Add<Welmerio_MisitcBlueFairy>(body.gameObject).BlueFairyAI = body;
			return body.gameObject;
		});
	}

	// The house's instantiator: a one-"minute" countdown and one respawn point, in the living room.
	static Welmerio_BlueFairyInstantiator Spawner(GARVALIX_BrainBlueFairy.Respawns mode = GARVALIX_BrainBlueFairy.Respawns.Normal)
	{
		return StandIn.Build(() =>
		{
			Welmerio_BlueFairyInstantiator s = Host.Add<Welmerio_BlueFairyInstantiator>(Host.Obj("BlueFairyInstantiator"));
			s.TimeOuts = new[] { 1f };
			s.BlueFairyPrefab = BlueFairyPrefab();
			s.PatrolManager = Patrol("PatrolHouse", new Vector3(-10f, 0f, 0f), new Vector3(10f, 0f, 0f));
			Transform point = Host.Obj("RespawnLivingRoom").transform;
			point.position = new Vector3(0f, 0f, 10f);
			s.RespawnPoints = new[] { new Welmerio_BlueFairyInstantiator.DollRespawPoint { HouseLocation = Welmerio_SystemStates.Location.House_LivingRoom, Mode = mode, Position = point } };
			return s;
		});
	}

	// With the amulet collected and the disks solved, the doll the instantiator spawns after its first "minute", on the
	// floor.
	static AI Spawned(GARVALIX_BrainBlueFairy.Respawns mode)
	{
		Enter(Welmerio_SystemStates.Scenes.D_House, new Vector3(0f, 0f, 30f), () =>
		{
			Welmerio_ProfileManager.Instance.CollectObject(Welmerio_Object.Id.OldGodsAmulet);
			Welmerio_ProfileManager.Instance.SolvePuzzle(Welmerio_Puzzle.PuzzleId.ProjectorDisks);
		});
		Welmerio_BlueFairyInstantiator spawner = Spawner(mode);
		StandIn.Wait(30.1f);
		AI doll = spawner.BlueFairyAI;
		StandIn.Step(1);
		OnFloor(doll);
		return doll;
	}

	[Fact]
	public void TheInstantiatorSpawnsTheBlueFairyWhoChasesSlapsAndDiesToTheDeathGlyph()
	{
		// The amulet is collected and the projector's disks are solved: the countdown runs.
		Enter(Welmerio_SystemStates.Scenes.D_House, new Vector3(0f, 0f, 30f), () =>
		{
			Welmerio_ProfileManager.Instance.CollectObject(Welmerio_Object.Id.OldGodsAmulet);
			Welmerio_ProfileManager.Instance.SolvePuzzle(Welmerio_Puzzle.PuzzleId.ProjectorDisks);
		});
		Welmerio_BlueFairyInstantiator spawner = Spawner();

		// One "minute" of thirty seconds later the doll appears in a room the player is not in.
		StandIn.Wait(29.5f);
		for (int i = 0; i < 100 && spawner.BlueFairyAI == null; i++)
			StandIn.Step(1);
		Assert.Equal(Welmerio_BlueFairyInstantiator.RespawnState.InGame, spawner.CurrentState);
		AI doll = spawner.BlueFairyAI;
		StandIn.Step(1);
		OnFloor(doll);
		StandIn.Wait(3f);
		Assert.Contains("soundbank_npc_bluefairy", AkBankManager.LoadedBanks);
		Assert.Equal(new Vector3(0f, 0f, 10f), doll.transform.position);
		Assert.True(Posted("play_vx_bluefairy_wild_weeping"));
		Assert.Equal(1, Profile.BlueFairyRespawns);
		Assert.Equal(Respawn, doll.Brain.CurrentState);

		Sees(doll);
		StandIn.Wait(0.2f);
		Assert.Equal(Chasing, doll.Brain.CurrentState);
		Assert.True(Posted("play_sx_npc_bluefairy_encounter"));
		doll.transform.Find("Foot").gameObject.SendMessage("OnTriggerEnter", Object.FindObjectOfType<BoxCollider>());
		Assert.True(Posted("play_sx_npc_bluefairy_fs"));

		MovePlayer(new Vector3(0f, 0f, 11.5f));
		Assert.Equal(Attacking, doll.Brain.CurrentState);
		Assert.True(Posted("play_sx_npc_enemy_bluefairy_attack_slap_short"));
		Tag(doll, "ArmAttack");
		Event(doll, "ArmAttack");
		float health = Profile.CurrentHealth;
		doll.transform.Find("Arm").gameObject.SendMessage("OnTriggerEnter", Player.PComponents.Collider);
		StandIn.Wait(1f);
		Assert.True(Profile.CurrentHealth < health);
		Tag(doll, "Cooldown");
		StandIn.Step(2);
		Assert.Equal(Cooldown, doll.Brain.CurrentState);

		// The amulet's Death glyph: fifty a hit.
		Welmerio_MisitcBlueFairy target = doll.GetComponent<Welmerio_MisitcBlueFairy>();
		target.UnlockElement();
		Assert.True(doll.AIAnimator.GetBool("Damage"));
		Assert.Equal(50f, doll.GetFloatVariable(0));
		target.UnlockElement();
		Assert.Equal(Dead, doll.Brain.CurrentState);
		Assert.True(Steamworks.SteamUserStats.GetAchievement("DEFEAT_BLUE_FAIRY", out bool got) && got);
		StandIn.Wait(7.5f);
		Assert.Equal(1, Profile.TotalBlueFairyDefeated);
		Assert.True(Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.HealthString));
		Assert.Equal(Welmerio_BlueFairyInstantiator.RespawnState.Waiting, spawner.CurrentState);
		Assert.DoesNotContain("soundbank_npc_bluefairy", AkBankManager.LoadedBanks);
		StandIn.Wait(6f);
		Assert.True(doll == null);
		NoErrors();
	}

	// The countdown counts only once the amulet is collected and the projector's disks are solved, and the doll does
	// not appear in the room the player is in.
	[Theory]
	[InlineData(false, true, Welmerio_SystemStates.Location.House_Kitchen)]
	[InlineData(true, false, Welmerio_SystemStates.Location.House_Kitchen)]
	[InlineData(true, true, Welmerio_SystemStates.Location.House_LivingRoom)]
	public void NoDollAppearsBeforeTheAmuletAndTheDisksOrInThePlayersRoom(bool amulet, bool disks, Welmerio_SystemStates.Location room)
	{
		Enter(Welmerio_SystemStates.Scenes.D_House, new Vector3(0f, 0f, 30f), () =>
		{
			Profile.TotalSaves = 1;
			if (amulet)
				Welmerio_ProfileManager.Instance.CollectObject(Welmerio_Object.Id.OldGodsAmulet);
			if (disks)
				Welmerio_ProfileManager.Instance.SolvePuzzle(Welmerio_Puzzle.PuzzleId.ProjectorDisks);
		});
		Welmerio_SystemStates.Instance.CurrentLocation = room;
		Welmerio_BlueFairyInstantiator spawner = Spawner();
		StandIn.Wait(31f);
		Assert.True(spawner.BlueFairyAI == null);
		Assert.Equal(Welmerio_BlueFairyInstantiator.RespawnState.Waiting, spawner.CurrentState);
		Assert.Equal(0, Profile.BFInstantiatorMinutesPassed);
		NoErrors();
	}

	// Nursing her baby, unseen, the doll tells Nina's tale; seeing the player breaks it off (kept for later) and she
	// chases; losing him, she searches, then patrols the house's points.
	[Fact]
	public void TheNursingDollsTaleIsBrokenOffWhenSheSeesThePlayerAndAfterTheSearchSheIsOnPatrol()
	{
		AI doll = Spawned(GARVALIX_BrainBlueFairy.Respawns.NursingBaby);
		StandIn.Wait(4f);
		Assert.Contains("soundbank_vx_ingame_05", AkBankManager.LoadedBanks);

		Sees(doll);
		StandIn.Wait(1f);
		Assert.True(Posted("stop_all_vx_ingame_05"));
		Assert.Equal(Chasing, doll.Brain.CurrentState);
		StandIn.Wait(10f);
		Assert.NotEqual("", Profile.BlueFairyTaleLastId);
		Assert.Equal(0, Profile.BlueFairyTale);

		Leaves(doll);
		Assert.Equal(Searching, doll.Brain.CurrentState);
		StandIn.Wait(2.5f);
		Assert.Equal(Patrolling, doll.Brain.CurrentState);
		Assert.True(Posted("play_mx_house_amb_bluefairy_escaped"));
		NoErrors();
	}

	// The mortal hug takes away the doll's body while she holds the player; two seconds after it ends she has it back.
	[Fact]
	public void AfterTheHugTheDollHasHerBodyBack()
	{
		AI doll = Spawned(GARVALIX_BrainBlueFairy.Respawns.Normal);
		StandIn.Wait(3f);
		Sees(doll);
		StandIn.Wait(0.2f);
		MovePlayer(new Vector3(0f, 0f, 11.5f));
		Assert.Equal(Attacking, doll.Brain.CurrentState);
		Event(doll, "HugStart");
		StandIn.Step(1);
		Assert.False(doll.GetComponent<Collider>().enabled);
		Assert.True(doll.AiRigidBody.isKinematic);
		Event(doll, "HugFirstHit");
		Event(doll, "HugtHit");
		Event(doll, "HugEnd");
		StandIn.Wait(2.5f);
		Assert.Equal(15f, Profile.CurrentHealth, 0);
		Assert.True(doll.GetComponent<Collider>().enabled);
		Assert.False(doll.AiRigidBody.isKinematic);
		NoErrors();
	}
}

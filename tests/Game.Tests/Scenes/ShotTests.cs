using System.Linq;
using GARVALIX.Scheme;
using GARVALIX.Scheme.Base.Brain;
using GARVALIX.Scheme.States;
using Rewired;
using Steamworks;
using UnityEngine;
using UnityEngine.PostProcessing;
using Welmerio.IGUI;
using Welmerio.Interaction;
using Welmerio.Scene;
using Welmerio.SceneShots;
using Welmerio.System;
using Xunit;
using Scenes = Welmerio.System.Welmerio_SystemStates.Scenes;
using GameState = Welmerio.System.Welmerio_SystemStates.GameState;

// Scene shots: the Tellurian's arrival and death, the Christmas dinner and the ending, each played, its timeline's
// events, its end.
public class ShotTests : SceneTest
{
	// A shot as its scene holds it: its director with a timeline of the given length.
	static T Shot<T>(Welmerio_SceneShot.Shots id, float seconds, System.Action<T> set = null) where T : Welmerio_SceneShot
	{
		return Build<T>(id + "Shot", s =>
		{
			s.Id = id;
			s.ShotDirector.duration = seconds;
			if (set != null)
				set(s);
		});
	}

	// The Tellurian as the final battle holds it: its scheme with its states and brain (its movement and senses are
	// another story, so it stands still).
	static GARVALIX.GARVALIX Tellurian()
	{
		GARVALIX_Scheme scheme = ScriptableObject.CreateInstance<GARVALIX_Scheme>();
		scheme.States = new[] { "Patrolling", "Chasing", "Attacking", "Dead" }.Select(n => new GARVALIX_State(n)).ToList();
		GARVALIX_BrainTellurian brain = ScriptableObject.CreateInstance<GARVALIX_BrainTellurian>();
		brain.ChasingStateId = 1;
		brain.AttackingStateId = 2;
		brain.FinalStateId = 3;
		brain.BeamVFXName = "Beam";
		brain.ChargingVFXName = "Charging";
		scheme.Brain = brain;
		GARVALIX.GARVALIX ai = Build<GARVALIX.GARVALIX>("Tellurian", a =>
		{
			a.AIScheme = scheme;
			a.Active = false;
			a.gameObject.AddComponent<Animator>();
			a.gameObject.AddComponent<Rigidbody>();
			Host.Obj("Beam", a.transform);
			Host.Obj("Charging", a.transform);
		});
		StandIn.Step();
		return ai;
	}

	// Loads the final battle and returns its opening shot, the Tellurian's arrival, as it plays.
	static Welmerio_SceneShotTellurianStart FinalBattle()
	{
		States.CurrentScene = Scenes.G_Subterrain;
		Welmerio_SceneLoader.Instance.LoadScene(Scenes.H_FinalBattle);
		StandIn.Wait(1.5f);
		return Object.FindObjectOfType<Welmerio_SceneShotTellurianStart>();
	}

	// The Tellurian's arrival plays as the final battle starts: the fight music, the actor pinned to its mark, a
	// scream, the camera's shake and aberration; at its end the game plays on, the shot is recorded and the profile tip
	// shown once.
	[Fact]
	public void TheTelluriansArrivalPlaysItsEventsThenThePlayerFights()
	{
		BootToNewProfile();
		Welmerio_SceneShotTellurianStart shot = FinalBattle();
		Transform tellurian = shot.Tellurian;
		Assert.Equal(GameState.Cutscene, States.CurrentState);
		Assert.True(shot.Brain.enabled);
		Assert.True(Posted("play_mx_finale_amb_tellurian_fight"));
		Assert.Equal(shot.TellurianPos, tellurian.parent);

		shot.SendMessage("EventOne");
		Assert.True(Posted("play_sx_npc_enemy_tellurian_scream"));
		shot.SendMessage("SfxEventTwo");
		Assert.True(Posted("play_sx_npc_enemy_tellurian_fs_walk"));
		shot.SendMessage("EventTwo");
		Cinemachine.CinemachineBasicMultiChannelPerlin noise = shot.ShakeCam.GetCinemachineComponent<Cinemachine.CinemachineBasicMultiChannelPerlin>();
		Assert.Equal(0.1f, noise.m_AmplitudeGain);
		StandIn.Wait(2f);
		Assert.Equal(1f, Camera.main.GetComponent<PostProcessingBehaviour>().profile.chromaticAberration.settings.intensity);
		Assert.Equal(0f, noise.m_AmplitudeGain);
		Assert.True(Posted("play_sx_npc_enemy_tellurian_idle"));
		Assert.False(Profile.VisualizedShot(Welmerio_SceneShot.Shots.TellurianStart));

		StandIn.Wait(6f);
		Assert.Equal(GameState.Playing, States.CurrentState);
		Assert.True(Profile.VisualizedShot(Welmerio_SceneShot.Shots.TellurianStart));
		Assert.Null(tellurian.parent);
		Assert.True(shot == null);
		Assert.True(Shown("Profile tip"));
		Assert.Equal(45f, Player.PComponents.Camera.CameraObject.fieldOfView);
		NoErrors();
	}

	// A shot plays to its end the first time; once seen it offers to skip it, and skipping ends it at once and is
	// recorded in the profile.
	[Fact]
	public void AShotSeenBeforeCanBeSkipped()
	{
		BootToNewProfile();
		FinalBattle();
		Assert.False(Welmerio_YesOrNoPrompt.Instance.SkipBtn.activeSelf);
		ReInput.Press("UI-CANCEL");
		StandIn.Wait(1f);
		Assert.Equal(GameState.Cutscene, States.CurrentState);
		StandIn.Wait(7f);
		Assert.Equal(GameState.Playing, States.CurrentState);
		Assert.False(Profile.CurrentProfile.SkippedCutscene);

		Welmerio_SceneShotTellurianStart shot = FinalBattle();
		Assert.True(Welmerio_YesOrNoPrompt.Instance.SkipBtn.activeSelf);
		ReInput.Press("UI-CANCEL");
		StandIn.Wait(0.5f);
		Assert.Equal(GameState.Playing, States.CurrentState);
		Assert.True(Profile.CurrentProfile.SkippedCutscene);
		Assert.True(shot == null);
		NoErrors();
	}

	// The Tellurian's death (played when the moon's death glyph strikes): the AI dies, the player and the Tellurian
	// are pinned to their marks, the fight music stops and the defeat is counted; then the game plays on with the
	// hope tip, and the Tellurian's bank is unloaded.
	[Fact]
	public void TheTelluriansDeathKillsItAndCountsTheDefeat()
	{
		Play(Scenes.H_FinalBattle, Scenes.G_Subterrain);
		GARVALIX.GARVALIX ai = Tellurian();
		Welmerio_SceneShotTellurianDeath shot = Shot<Welmerio_SceneShotTellurianDeath>(Welmerio_SceneShot.Shots.TellurianDeath, 5f, s =>
		{
			s.TellurianAI = ai;
			s.Tellurian = ai.transform;
		});
		StandIn.Step();
		Assert.Same(shot, ai.Shot);
		Assert.Contains("soundbank_npc_tellurian", AkBankManager.LoadedBanks);

		shot.PlayShot();
		Assert.Equal(GameState.Cutscene, States.CurrentState);
		Assert.Equal(ai.Brain.FinalStateId, ai.Brain.CurrentState);
		Assert.True(ai.AIAnimator.GetBool("Die"));
		Assert.Equal(shot.AlexPos, Player.transform.parent);
		Assert.Equal(shot.TellurianPos, ai.transform.parent);
		Assert.True(Posted("stop_mx_finale_amb_tellurian_fight"));
		int defeats;
		Assert.True(SteamUserStats.GetStat("DEFEAT_TELLURIAN", out defeats) && defeats == 1);
		shot.SendMessage("EventOne");
		shot.SendMessage("EventTwo");
		Assert.True(Posted("play_sx_cin_tellurian_defeated"));
		Assert.True(Posted("play_sx_npc_enemy_tellurian_die"));

		StandIn.Wait(5.5f);
		Assert.Equal(GameState.Playing, States.CurrentState);
		Assert.Null(Player.transform.parent);
		Assert.Null(ai.transform.parent);
		Assert.True(Profile.VisualizedShot(Welmerio_SceneShot.Shots.TellurianDeath));
		Assert.DoesNotContain("soundbank_npc_tellurian", AkBankManager.LoadedBanks);
		Assert.True(Profile.VisualizedGuide("HopeTip"));
		StandIn.Wait(3f);
		Assert.True(shot == null);
		NoErrors();
	}

	// The Christmas dinner: its doors locked as the house starts; the player coming in is seated with Nina and
	// Valentina while their lines play; afterwards the doors open again, except the art room's, and they are gone.
	[Fact]
	public void TheChristmasDinnerSeatsThePlayerThenOpensTheHouse()
	{
		Play(Scenes.D_House_Xmas, Scenes.E_Backyard);
		Welmerio_Door[] doors = new[] { DoorId.HouseBasement, DoorId.OutsideGreenHouseDoor, DoorId.HouseArtRoom, DoorId.OutsideMainDoor, DoorId.HouseDinningRoom }
			.Select(id => Build<Welmerio_Door>(id.ToString(), d => { d.DoorID = id; d.gameObject.AddComponent<BoxCollider>(); })).ToArray();
		Profile.LockDoor((int)DoorId.HouseDinningRoom);
		Welmerio_SceneShot_XmasDinningRoom shot = Shot<Welmerio_SceneShot_XmasDinningRoom>(Welmerio_SceneShot.Shots.XmasDinningRoom, 8f, s =>
		{
			s.GrammaDoor = doors[0];
			s.GuestDoor = doors[1];
			s.ArtRoom = doors[2];
			s.Living = doors[3];
			s.Dinning = doors[4];
			s.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		});
		GameObject nina = shot.Nina;
		StandIn.Step();
		Assert.All(doors.Take(4), d => Assert.True(Profile.CheckLockedDoor((int)d.DoorID)));
		Assert.False(Profile.CheckLockedDoor((int)DoorId.HouseDinningRoom));
		Assert.False(nina.activeSelf);

		Enter(shot);
		Assert.Equal(GameState.Cutscene, States.CurrentState);
		Assert.True(nina.activeSelf && shot.Valentina.activeSelf && shot.Footprints.activeSelf);
		Assert.Equal(shot.AlexPos, Player.transform.parent);
		Assert.True(Posted("play_mx_house_cin_christmas_mom"));
		StandIn.Wait(1f);
		Assert.True(Posted("play_vx_0000038403"));
		StandIn.Wait(4f);
		Assert.True(Posted("play_vx_0000038404"));

		StandIn.Wait(3.5f);
		Assert.Equal(GameState.Playing, States.CurrentState);
		Assert.Null(Player.transform.parent);
		Assert.Equal(new[] { false, false, true, false }, doors.Take(4).Select(d => Profile.CheckLockedDoor((int)d.DoorID)).ToArray());
		Assert.True(Posted("stop_mx_house_cin_christmas_mom"));
		Assert.True(Profile.VisualizedShot(Welmerio_SceneShot.Shots.XmasDinningRoom));
		Assert.True(nina == null);
		Assert.True(shot == null);
		NoErrors();
	}

	// Loads the final cutscene, as the moon's rebirth glyph does, and returns its shot, the ending, as it plays.
	static Welmerio_SceneShotFinal Ending()
	{
		States.CurrentScene = Scenes.H_FinalBattle;
		Welmerio_SceneLoader.Instance.LoadScene(Scenes.I_FinalCutscene);
		StandIn.Wait(1.5f);
		return Object.FindObjectOfType<Welmerio_SceneShotFinal>();
	}

	// The ending plays as its scene starts, with its lines and the car driving until the timeline stops it; at its
	// end the game is completed and the credits roll.
	[Fact]
	public void TheEndingPlaysThenCompletesTheGameAndRollsTheCredits()
	{
		BootToNewProfile();
		Welmerio_SceneShotFinal shot = Ending();
		Assert.Equal(GameState.Cutscene, States.CurrentState);
		Assert.Contains("soundbank_epilogue", AkBankManager.LoadedBanks);
		Assert.True(Posted("play_epilogue_cin"));

		C_RHG_SUV car = shot.Car;
		Vector3 parked = car.CarBody.position;
		car.SendMessage("OnTriggerEnter", Host.Obj("SUV_START").AddComponent<BoxCollider>());
		StandIn.Wait(1f);
		Assert.False(car.CarAnimator.enabled);
		Assert.True(Achieved("NEVER_LOSE_CONTROL"));
		Assert.True(Posted("play_vx_0000038405"));
		Assert.Equal(1f, shot.Look.solver.IKPositionWeight);
		Assert.Same(shot.LookTarget, shot.Look.solver.target);
		Assert.Equal(parked.z + car.MoveSpeed, car.CarBody.position.z, 1);
		shot.SendMessage("EventOne");
		Vector3 stopped = car.CarBody.position;
		StandIn.Wait(1f);
		Assert.Equal(stopped, car.CarBody.position);
		Assert.False(car.RotateWheels);
		Assert.False(Achieved("GAME_COMPLETED"));

		StandIn.Wait(18f);
		Assert.True(Posted("play_vx_0000038406"));
		Assert.True(Achieved("GAME_COMPLETED"));
		Assert.True(Achieved("NO_SKIPPING"));
		Assert.True(Posted("stop_epilogue_cin"));
		Assert.True(Profile.VisualizedShot(Welmerio_SceneShot.Shots.Final));
		StandIn.Wait(4f);
		Assert.Equal("O_Credits", Scene);
		NoErrors();
	}

	// The ending's achievements: never losing control needs a profile that never died, no skipping one that never
	// skipped a shot.
	[Theory]
	[InlineData(0, false, true, true)]
	[InlineData(2, false, false, true)]
	[InlineData(0, true, true, false)]
	public void TheEndingsAchievementsNeedNoDeathAndNoSkip(int deaths, bool skipped, bool neverLoseControl, bool noSkipping)
	{
		BootToNewProfile();
		Profile.CurrentProfile.TotalDeath = deaths;
		Profile.CurrentProfile.SkippedCutscene = skipped;
		Ending();
		StandIn.Wait(20f);
		Assert.Equal(neverLoseControl, Achieved("NEVER_LOSE_CONTROL"));
		Assert.Equal(noSkipping, Achieved("NO_SKIPPING"));
		Assert.True(Achieved("GAME_COMPLETED"));
		NoErrors();
	}

	// The car's run: the finish line brings it back to its start and stops it for good; the end line brings it back.
	[Fact]
	public void TheCarRunsBetweenItsLines()
	{
		BootToNewProfile();
		C_RHG_SUV car = Ending().Car;
		Vector3 start = car.CarBody.position;
		BoxCollider finish = Host.Obj("SUV_FINISH").AddComponent<BoxCollider>();
		car.SendMessage("OnTriggerEnter", Host.Obj("SUV_START").AddComponent<BoxCollider>());
		StandIn.Wait(0.5f);
		car.SendMessage("OnTriggerEnter", finish);
		Assert.Equal(start, car.CarBody.position);
		Assert.False(finish.enabled);
		Assert.True(car.CarAnimator.enabled);
		StandIn.Wait(0.5f);
		Assert.Equal(start, car.CarBody.position);

		car.SendMessage("OnTriggerEnter", Host.Obj("SUV_START").AddComponent<BoxCollider>());
		StandIn.Wait(0.5f);
		car.SendMessage("OnTriggerEnter", Host.Obj("SUV_END").AddComponent<BoxCollider>());
		Assert.Equal(start, car.CarBody.position);
		StandIn.Wait(0.5f);
		Assert.NotEqual(start, car.CarBody.position);
		NoErrors();
	}
}

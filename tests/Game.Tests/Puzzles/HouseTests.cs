/*
 * Runs house puzzles end to end on a fresh game: Start builds each puzzle from a Scenery builder,
 * input is fed through Interact, Give, Dial, Press and Axis, and StandIn.Wait advances simulated
 * time before the asserts read the profile, the posted sound events and the game state. Waits are
 * sized to let each timed sequence finish, so shortening one can make a later assertion run before
 * the effect it checks. Each test ends with NoErrors.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Welmerio.Interaction;
using Welmerio.Mistic;
using Welmerio.Puzzles;
using Welmerio.Scene;
using Welmerio.SceneShots;
using Welmerio.System;
using Xunit;
using static Scenery;

// The painting frames, the pointing dolls, the phone and the light loop.
public class HouseTests : PuzzleTest
{
	/// <summary>
	/// Clicks one key per digit, looked up with Find by the name Key followed by the digit, then
	/// the call key; every click must report success, so a digit without a key fails the test
	/// before any call is placed.
	/// </summary>
	static void Dial(string number)
	{
		foreach (char c in number)
			Assert.True(EventSystem.current.Click(Find("Key" + c)));
		Assert.True(EventSystem.current.Click(Find("KeyCall")));
	}

	[Fact]
	public void TheFourPaintingsInOrderPresentTheLifeGlyph()
	{
		// With zone false Start builds no activator, so Interact below only presses the button and
		// each frame is reached by sending it the trigger message directly.
		Welmerio_Puzzle_PaintingFrame wall = Start(Wall, Paintings, zone: false);
		Welmerio_Glyph_Unlocker glyph = wall.Glyph;
		Welmerio_WallPaintingFrame[] frames = { wall.POne, wall.PTwo, wall.PThree, wall.PFour };
		// Frames are filled in order with Paintings[i], so frame i must end with the id i + 1 as a
		// string; on the third pass, i = 2, the frame must read "3".
		for (int i = 0; i < 4; i++)
		{
			frames[i].SendMessage("OnTriggerStay", Alex.GetComponent<Collider>());
			Interact();
			Give(Paintings[i], 1f);
			Assert.Equal((i + 1).ToString(), frames[i].IdOnTheWall);
		}
		// The solve is checked only after a further second, once the last painting has been
		// placed.
		StandIn.Wait(1f);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.PaintingsOnTheWall));
		// The fourth frame's id is read from the profile, so the placement must be saved as well
		// as shown.
		Assert.Equal("4", Profile.CurrentProfile.WallFrame4OnTheWallId);
		Assert.Equal(1, Stat("PAINTINGS_PUZZLE"));
		Assert.Equal(Welmerio_Glyph_Unlocker.UGlyphStatus.Visible, glyph.UGStatus);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	[Fact]
	public void TheFourDollsUnlockedInTurnSolveTheLivingDolls()
	{
		Welmerio_Puzzle_PointingDoll puzzle = Start(Dolls, zone: false);
		GameObject[] dolls = { puzzle.FirstDoll, puzzle.SecondDoll, puzzle.ThirdDoll, puzzle.FourthDoll };
		// Only the first doll is active before any unlock.
		Assert.Equal(new[] { true, false, false, false }, dolls.Select(d => d.activeSelf));
		// The amulet's beam unlocks each doll as it appears; the doll points and shows the next.
		for (int i = 0; i < 4; i++)
		{
			// UnlockElement is called on the doll directly instead of aiming the amulet at it.
			dolls[i].GetComponent<Welmerio_MisticDoll>().UnlockElement();
			StandIn.Wait(1.5f);
			Assert.Equal(i + 1, Profile.CurrentProfile.PointingDollState);
			// After doll i is unlocked, dolls 0 to i + 1 must be active; for i = 1 that is the
			// first three, and on the last pass the count is held at 4.
			Assert.True(dolls.Take(i + 2 > 4 ? 4 : i + 2).All(d => d.activeSelf));
		}
		StandIn.Wait(1f);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.LivingDolls));
		Assert.Equal(1, Stat("LIVING_PUPPETS_PUZZLE"));
		// Solving the dolls also marks the CombatTip1 guide as seen.
		Assert.True(Profile.VisualizedGuide("CombatTip1"));
		NoErrors();
	}

	[Fact]
	public void The1217CallGivesTheHealthString()
	{
		Welmerio_Puzzle_Phone phone = Start(Phone);
		// Strings are counted before the call, so the check after it is relative to whatever the
		// new game already holds.
		int strings = Profile.GetObjectCount(Welmerio_Object.Id.HealthString);
		Interact();
		// The 1.2 s lets the phone's dialling UI come up before keys are clicked.
		StandIn.Wait(1.2f);
		Assert.True(phone.PuzzleUI.activeSelf);
		Dial("1217");
		StandIn.Wait(6f);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.Thelephone_1217));
		Assert.Equal(strings + 1, Profile.GetObjectCount(Welmerio_Object.Id.HealthString));
		Assert.True(Welmerio.IGUI.Welmerio_Message.Instance.IsVisible);
		// After the reward the dialling UI must be closed again.
		Assert.False(phone.PuzzleUI.activeSelf);
		NoErrors();
	}

	[Fact]
	public void The032107CallPlaysTheCarouselSongUntilCancelSkipsIt()
	{
		Welmerio_Puzzle_Phone phone = Start(Phone);
		Interact();
		StandIn.Wait(1.2f);
		Dial("032107");
		StandIn.Wait(4f);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.Thelephone_032107));
		Assert.True(Posted("play_mx_easteregg_carroussel"));
		// Cancel during the song must post its stop event.
		Press("UI-CANCEL", 1.5f);
		Assert.True(Posted("stop_mx_easteregg_carroussel"));
		// The call ends, but the puzzle stays Running, so the player is still at the phone.
		Assert.Equal(Welmerio_Puzzle_Phone.PhoneStatus.Idle, phone.PhoneSt);
		Assert.Equal(Welmerio_Puzzle.PuzzleStatus.Running, phone.Status);
		NoErrors();
	}

	[Fact]
	public void The1225CallInTheXmasHousePlaysTheDinnerShotOnceTheTeddyIsSolved()
	{
		// The 1225 call only plays when the scene is the Xmas house and the teddy puzzle is
		// already solved.
		Welmerio_Puzzle_Phone phone = Start(Phone, solved: new[] { Welmerio_Puzzle.PuzzleId.XmasDissolveTeddyBear }, scene: Welmerio_SystemStates.Scenes.D_House_Xmas);
		Interact();
		StandIn.Wait(1.2f);
		Dial("1225");
		StandIn.Wait(1.5f);
		// The call hands over to a cutscene and closes the dialling UI.
		Assert.Equal(Welmerio_SystemStates.GameState.Cutscene, State);
		Assert.False(phone.PuzzleUI.activeSelf);
		NoErrors();
	}

	[Fact]
	public void TheRingingPhoneAnsweredPlaysThePhoneCallOnce()
	{
		Welmerio_Puzzle_Phone phone = Start(Phone);
		// The ring (nothing in the code sets it; the scene does).
		phone.IsPhoneRingging = true;
		Interact();
		// Answering a ringing phone goes straight to OnCall, with its voice bank loaded for the
		// length of the call.
		Assert.Equal(Welmerio_Puzzle_Phone.PhoneStatus.OnCall, phone.PhoneSt);
		Assert.True(Welmerio_WiseBankLoader.Instance.IsBankLoaded(Welmerio_WiseBankLoader.Banks.vx_ingame_03));
		StandIn.Wait(11f);
		Assert.True(Posted("play_vx_0000038412"));
		Assert.True(Profile.IsEventExcuted(Welmerio_SceneEvent.EventId.ThePhoneCallEnd));
		// The bank is unloaded again once the call has ended.
		Assert.False(Welmerio_WiseBankLoader.Instance.IsBankLoaded(Welmerio_WiseBankLoader.Banks.vx_ingame_03));
		Assert.Equal(Welmerio_Puzzle_Phone.PhoneStatus.Idle, phone.PhoneSt);

		// The ring call could be skipped; the 1217 call after it cannot, so cancel keeps its reward.
		int strings = Profile.GetObjectCount(Welmerio_Object.Id.HealthString);
		// No new Interact: the number is dialled straight after the ring call has returned the
		// phone to Idle.
		Dial("1217");
		StandIn.Wait(1.5f);
		Press("UI-CANCEL", 5f);
		Assert.Equal(strings + 1, Profile.GetObjectCount(Welmerio_Object.Id.HealthString));
		NoErrors();
	}

	[Fact]
	public void NinasMessagesPlayWhenThePhoneIsPickedUpWhileItsLightBlinks()
	{
		Welmerio_Puzzle_Phone phone = Start(go =>
		{
			Welmerio_Puzzle_Phone p = Phone(go);
			GameObject nina = Host.Obj("NinaMessages", go.transform);
			// The event only reacts to the player's trigger message if its collider is a trigger.
			nina.AddComponent<BoxCollider>().isTrigger = true;
			p.FromNina = Host.Add<Welmerio_SceneEvent_NinaMessages>(nina);
			return p;
		});
		Welmerio_SceneEvent_NinaMessages nina = phone.FromNina;
		// Entering the trigger starts the messages event, which must be Running before the phone
		// is picked up.
		nina.SendMessage("OnTriggerEnter", Alex.GetComponent<Collider>());
		Assert.Equal(Welmerio_SceneEvent.EventStatus.Running, nina.Status);
		Interact();
		Assert.True(Welmerio_WiseBankLoader.Instance.IsBankLoaded(Welmerio_WiseBankLoader.Banks.vx_ingame_02));
		StandIn.Wait(11f);
		// Unity's overloaded equality makes a destroyed component compare equal to null, so the
		// event has removed itself after playing.
		Assert.True(nina == null);
		Assert.True(Posted("play_vx_0000038410"));
		Assert.True(Profile.IsEventExcuted(Welmerio_SceneEvent.EventId.MessagesFromNina));
		Assert.False(Welmerio_WiseBankLoader.Instance.IsBankLoaded(Welmerio_WiseBankLoader.Banks.vx_ingame_02));
		Assert.Equal(Welmerio_Puzzle_Phone.PhoneStatus.Idle, phone.PhoneSt);
		NoErrors();
	}

	[Fact]
	public void TheLightLoopFlashesItsDigitsUntilItsCodeBoxIsSolved()
	{
		Welmerio_Puzzle_Roulette box = Start(go =>
		{
			// The loop's puzzle id matches the box's id below, so the box's solve is what stops
			// the light.
			Welmerio_LightLoop loop = Host.Add<Welmerio_LightLoop>(Host.Obj("LightLoop", go.transform));
			loop.PuzzleId = Welmerio_Puzzle.PuzzleId.LightCodeBoxOne;
			loop.Digits = new[] { 0, 1 };
			loop.PauseTime = 1f;
			loop.ShortTime = 0.5f;
			loop.LongTime = 1.5f;
			loop.IntervalTime = 0.5f;
			loop.ObjInfo = Host.Add<Welmerio_ObjectInformation>(Host.Obj("LightInfo", go.transform));
			Welmerio_Puzzle_Roulette r = Host.Add<Welmerio_Puzzle_Roulette>(go);
			r.Id = Welmerio_Puzzle.PuzzleId.LightCodeBoxOne;
			// Two dials under the box's UI and the single answer "AB".
			r.Items = Enumerable.Range(0, 2).Select(i => Host.Add<Welmerio_PuzzleRouletteItem>(Host.Obj("Dial" + i, r.PuzzleUI.transform, true))).ToList();
			r.Answers = new[] { "AB" };
			return r;
		});
		Welmerio_LightLoop light = Object.FindObjectOfType<Welmerio_LightLoop>();
		// Built 1.2 s ago: after the pause of 1 s the short flash of 0.5 s, then after 0.5 s the long one of 1.5 s.
		Assert.True(light.LightObj.enabled);
		// Traced from the times set above: on at 1.2 s within the short flash from 1.0 to 1.5, off
		// at 1.7 in the gap to 2.0, on at 2.2 and still on at 3.2 within the long flash from 2.0
		// to 3.5.
		StandIn.Wait(0.5f);
		Assert.False(light.LightObj.enabled);
		StandIn.Wait(0.5f);
		Assert.True(light.LightObj.enabled);
		StandIn.Wait(1f);
		Assert.True(light.LightObj.enabled);
		Interact();
		// One step right moves to the second dial and one step up turns it from A to B; the first
		// dial stays at A, giving AB.
		Axis("UI-HORIZONTAL", 1f, 0.2f);
		Axis("UI-VERTICAL", 1f, 0.3f);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.LightCodeBoxOne));
		StandIn.Wait(6f);
		// Once the box is solved the light stays off and its information object is removed.
		Assert.False(light.LightObj.enabled);
		Assert.True(light.ObjInfo == null);
		// Flicker sounds are counted, then counted again after another 6 s; an unchanged count
		// shows the loop has stopped, not merely paused between flashes.
		int flashes = AkSoundEngine.Posted.Count(p => p.EventName == "play_sx_env_lights_flicker");
		StandIn.Wait(6f);
		Assert.Equal(flashes, AkSoundEngine.Posted.Count(p => p.EventName == "play_sx_env_lights_flicker"));
		NoErrors();
	}
}

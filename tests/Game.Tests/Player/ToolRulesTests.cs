/*
 * Checks the flashlight's battery rules, the charger, the amulet's glyph power cycle against
 * Mistic targets, and the glyph wheel, each in a scene set up through the base class. Mistic
 * builds a Welmerio_MisticBlood target of a given glyph inside StandIn.Build, and Selected reads
 * the amulet's currently selected glyph so its power state and power can be asserted as time
 * passes. Events such as _eventShakeFlashlight are sent to the player by name with SendMessage
 * where a test needs them to happen, and OpenWheel runs the press, events and wait that bring the
 * wheel up before a choice is made.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Welmerio.IGUI;
using Welmerio.Interaction;
using Welmerio.Mistic;
using Welmerio.Player;
using Welmerio.System;
using Xunit;

// The rules the flashlight, the amulet and the glyph wheel rest on.
public class ToolRulesTests : PlayerTest
{
	/// <summary>
	/// Each target gets a 3 by 3 by 0.5 box collider; vertex and emission updates and item
	/// collection are switched off before Blanks.Fill runs on the component.
	/// </summary>
	static Welmerio_MisticBlood Mistic(Glyphs type, Vector3 position)
	{
		return StandIn.Build(() =>
		{
			GameObject go = Host.Obj("Mistic" + type);
			go.transform.position = position;
			go.AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 0.5f);
			Welmerio_MisticBlood m = go.AddComponent<Welmerio_MisticBlood>();
			m.Type = type;
			m.UpdateVertices = false;
			m.UpdateEmission = false;
			m.CollectItem = false;
			return Blanks.Fill(m);
		});
	}

	/// <summary>
	/// The entry at SelectedGlyphIndex in the amulet's Glyphs list, read afresh on each access.
	/// </summary>
	static Welmerio_PlayerAmulet.Glyph Selected
	{
		get { return P.PAmulet.Glyphs[P.PAmulet.SelectedGlyphIndex]; }
	}

	[Fact]
	public void BelowAQuarterTheLightFlickersAndAfterThreeSecondsTheHandShakesIt()
	{
		// 0.26 starts just above a quarter; 1.2 s of light takes it below, bringing the flicker
		// and the low-battery sound, and 3.2 s more brings the shake with upper-body action 2.
		PlayWithTools(0.26f);
		LightOn();
		StandIn.Wait(1.2f);
		Assert.True(P.PFlashLight.IsNoiseActive());
		Assert.True(Posted("play_sx_env_flashlight_lowbat"));
		StandIn.Wait(3.2f);
		Assert.True(P.PStates.IsShakingFlashlight);
		Assert.Equal(2, Anim.GetInteger("ActionUpperBodyId"));
		Assert.True(Posted("play_sx_int_flashlight_shake"));
		// The two shake events are sent by hand, 1 then 2; after them the flicker has stopped,
		// shaking has ended and the light's color is the original again.
		P.SendMessage("_eventShakeFlashlight", 1);
		P.SendMessage("_eventShakeFlashlight", 2);
		Assert.False(P.PFlashLight.IsNoiseActive());
		Assert.False(P.PStates.IsShakingFlashlight);
		Assert.Equal(P.PFlashLight.GetOriginalColor(), P.PFlashLight.FLight.color);
		NoErrors();
	}

	[Fact]
	public void ALowBatteryShowsItsTipAnEmptyOneTurnsTheLightOffAndRefusesIt()
	{
		// 0.105 is low enough for the batteries tip within 1 s and to run empty within 10 more;
		// the empty light is put away with action 1, and the light component is disabled once
		// _eventStoreFlashLight 1 has been sent.
		PlayWithTools(0.105f);
		LightOn();
		StandIn.Wait(1f);
		Assert.True(Shown(Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.BatteriesTip));
		StandIn.Wait(10f);
		Assert.True(P.PFlashLight.CurrentEnergy <= 0f);
		Assert.False(P.PStates.IsUsingFlashLight);
		Assert.Equal(1, Anim.GetInteger("ActionUpperBodyId"));
		P.SendMessage("_eventStoreFlashLight", 1);
		StandIn.Step();
		Assert.False(P.PFlashLight.FLight.enabled);

		// With no energy the light input is refused and the NoBatteries message is shown instead.
		Rewired.ReInput.Press("FlashLight");
		StandIn.Step(2);
		Assert.False(P.PStates.IsUsingFlashLight);
		Assert.True(Shown(Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.NoBatteries));
		NoErrors();
	}

	[Fact]
	public void TheChargersChargedBatteriesRefillTheFlashlight()
	{
		// The charger is built Charged with IsChargerOnTheJack set, 1 unit along z; entering its
		// trigger by sending OnTriggerEnter with the player's collider allows the interaction, and
		// one Interact fills the light to MaximumEnergy and returns the charger to Idle.
		PlayWithTools(0.2f);
		Welmerio_Charger charger = StandIn.Build(() =>
		{
			GameObject go = Host.Obj("Charger");
			go.transform.position = new Vector3(0f, 0f, 1f);
			Welmerio_Charger c = Host.Add<Welmerio_Charger>(go);
			c.Charger.AddComponent<MeshRenderer>();
			c.IsChargerOnTheJack = true;
			c.CurrentStatus = Welmerio_Charger.Status.Charged;
			return c;
		});
		StandIn.Step();
		charger.SendMessage("OnTriggerEnter", P.PComponents.Collider);
		Assert.True(P.PStates.CanInteractWithCharger);
		Rewired.ReInput.Press("Interact");
		StandIn.Step(2);
		Assert.Equal(P.PFlashLight.MaximumEnergy, P.PFlashLight.CurrentEnergy);
		Assert.Equal(Welmerio_Charger.Status.Idle, charger.CurrentStatus);
		NoErrors();
	}

	// The first light of a game never saved, with the amulet already held, tells how to use it.
	[Theory]
	[InlineData(0, true)]
	[InlineData(1, false)]
	public void TheFirstLightWithTheAmuletShowsItsHint(int saves, bool hint)
	{
		// Play is called directly rather than PlayWithTools so that the save count can be 0.
		Play(Welmerio_SystemStates.Scenes.E_Backyard, p =>
		{
			p.CurrentProfile.TotalSaves = saves;
			p.CollectObject(Welmerio_Object.Id.Flashlight);
			p.CollectObject(Welmerio_Object.Id.OldGodsAmulet);
		});
		LightOn();
		StandIn.Wait(0.6f);
		Assert.Equal(hint, Find("_MSG_UsoAmuleto").activeSelf);
		NoErrors();
	}

	[Fact]
	public void ZoomTakesTheLightOutAndAimsItWhileHeld()
	{
		PlayWithTools();
		// Holding zoom alone brings the light out with zoom; one frame later the camera's Style,
		// an int, is the aim style, and releasing zoom keeps the light out.
		Rewired.ReInput.Hold("FlashLightZoom");
		StandIn.Step(2);
		Assert.True(P.PStates.IsUsingFlashLight);
		Assert.True(P.PStates.IsUsingFlashLightZoom);
		StandIn.Step();
		Assert.Equal((int)Welmerio_PlayerCamera.Style_Type.FLASHLIGHT_AIM, P.PComponents.Camera.Style);
		Rewired.ReInput.Release("FlashLightZoom");
		StandIn.Step(2);
		Assert.False(P.PStates.IsUsingFlashLightZoom);
		Assert.True(P.PStates.IsUsingFlashLight);
		NoErrors();
	}

	[Fact]
	public void HoldingTheAmuletTakesTheLightOutAndRunningIsRefusedWhileItIsUp()
	{
		PlayWithTools();
		// The light comes out within two frames but the amulet only after 0.2 s more; once it is
		// up, a held Run leaves IsRunning false.
		Rewired.ReInput.Hold("Amulet");
		StandIn.Step(2);
		Assert.True(P.PStates.IsUsingFlashLight);
		Assert.False(P.PStates.IsUsingAmulet);
		StandIn.Wait(0.2f);
		Assert.True(P.PStates.IsUsingAmulet);
		Rewired.ReInput.Hold("Run");
		StandIn.Step(2);
		Assert.False(P.PStates.IsRunning);
		NoErrors();
	}

	[Fact]
	public void InTheFinalBattleTheLightStaysFullAndTheAmuletOnlyWorksInAGlyphAura()
	{
		PlayWithTools(0.5f, Welmerio_SystemStates.Scenes.H_FinalBattle);
		// The battle places the player and gives play itself.
		Welmerio_SystemStates.Instance.SetPlayingState();
		LightOn();
		StandIn.Wait(1f);
		// Half energy reads 1 after a second of light, so the battle keeps the light full.
		Assert.Equal(1f, P.PFlashLight.CurrentEnergy);
		Rewired.ReInput.Hold("Amulet");
		StandIn.Wait(0.5f);
		// Outside an aura the held amulet stays down with the glyph Restoring at zero power;
		// setting IsInsideGlyphAura by hand lets it rise within 3 s with the glyph back at Idle.
		Assert.False(P.PStates.IsUsingAmulet);
		Assert.Equal(Welmerio_PlayerAmulet.PowerStates.Restoring, Selected.PowerState);
		Assert.Equal(0f, Selected.GlyphPower);

		P.PStates.IsInsideGlyphAura = true;
		StandIn.Wait(3f);
		Assert.True(P.PStates.IsUsingAmulet);
		Assert.Equal(Welmerio_PlayerAmulet.PowerStates.Idle, Selected.PowerState);
		NoErrors();
	}

	[Fact]
	public void AMisticObjectOfAnotherGlyphTakesNoPowerAndLoweringTheAmuletShowsTheGlyphGuideOnce()
	{
		PlayWithTools();
		// The Moon target differs from the selected Blood glyph, so a second of holding leaves it
		// unpowered and the glyph Idle; lowering the amulet records the WRONGGLYPH guide and shows
		// _MSG_UsoSimbolos.
		Welmerio_MisticBlood moon = Mistic(Glyphs.Moon, new Vector3(0f, 1f, 4f));
		LightOn();
		Rewired.ReInput.Hold("Amulet");
		StandIn.Wait(1f);
		Assert.False(moon.IsReceivingPower);
		Assert.Equal(Welmerio_PlayerAmulet.PowerStates.Idle, Selected.PowerState);
		Rewired.ReInput.Release("Amulet");
		StandIn.Wait(1f);
		Assert.True(Profile.VisualizedGuide("WRONGGLYPH"));
		Assert.True(Find("_MSG_UsoSimbolos").activeSelf);
		NoErrors();
	}

	[Fact]
	public void LosingTheTargetPausesTheDrainWhichResumesInTimeOrElseCoolsDownFromWhereItWas()
	{
		PlayWithTools();
		Welmerio_MisticBlood blood = Mistic(Glyphs.Blood, new Vector3(0f, 1f, 4f));
		LightOn();
		Rewired.ReInput.Hold("Amulet");
		StandIn.Wait(0.7f);
		// After 0.7 s the glyph is Consuming; deactivating the target switches it to
		// WaitingConsume with power between 0.3 and 0.9, and a further second leaves that power
		// unchanged.
		Assert.Equal(Welmerio_PlayerAmulet.PowerStates.Consuming, Selected.PowerState);
		blood.gameObject.SetActive(false);
		StandIn.Step(2);
		Assert.Equal(Welmerio_PlayerAmulet.PowerStates.WaitingConsume, Selected.PowerState);
		float power = Selected.GlyphPower;
		Assert.True(power > 0.3f && power < 0.9f);
		StandIn.Wait(1f);
		Assert.Equal(power, Selected.GlyphPower);

		blood.gameObject.SetActive(true);
		StandIn.Step(3);
		// Reactivating the target within the wait resumes Consuming, and power drops below the
		// stored value.
		Assert.Equal(Welmerio_PlayerAmulet.PowerStates.Consuming, Selected.PowerState);
		Assert.True(Selected.GlyphPower < power);

		blood.gameObject.SetActive(false);
		StandIn.Step(2);
		power = Selected.GlyphPower;
		// Losing the target again and waiting 2.1 s outlasts the wait: the glyph goes Restoring
		// with power no lower than where it stopped, and the target was never unlocked.
		StandIn.Wait(2.1f);
		Assert.Equal(Welmerio_PlayerAmulet.PowerStates.Restoring, Selected.PowerState);
		Assert.True(Selected.GlyphPower >= power);
		Assert.False(blood.IsUnlocked);
		NoErrors();
	}

	[Fact]
	public void ACoolingGlyphPowersNothingAndSaysSoOnce()
	{
		PlayWithTools();
		Welmerio_MisticBlood first = Mistic(Glyphs.Blood, new Vector3(0f, 1f, 4f));
		LightOn();
		Rewired.ReInput.Hold("Amulet");
		// 1.5 s of holding unlocks the first target; a new Blood target at 5 along z then gets no
		// power in 0.5 s, and the cooldown sound is counted as posted exactly once.
		StandIn.Wait(1.5f);
		Assert.True(first.IsUnlocked);
		Object.Destroy(first.gameObject);
		Welmerio_MisticBlood second = Mistic(Glyphs.Blood, new Vector3(0f, 1f, 5f));
		StandIn.Wait(0.5f);
		Assert.False(second.IsReceivingPower);
		Assert.Equal(1, AkSoundEngine.Posted.Count(e => e.EventName == "play_sx_ui_glyph_cannot_use_cooldown"));
		NoErrors();
	}

	[Fact]
	public void AGlyphNotOwnedCannotBeChosen()
	{
		PlayWithTools();
		StandIn.Step();
		// Neither Sun, never unlocked here, nor the int 99 changes the selection: Blood stays
		// selected and no quickswap sound is posted.
		P.PAmulet.ChangeGlyph(Glyphs.Sun);
		P.PAmulet.ChangeGlyph(99);
		Assert.Equal(Glyphs.Blood, P.PAmulet.GetSelectedGlyphId());
		Assert.False(Posted("play_sx_ui_glyph_quickswap"));
		NoErrors();
	}

	/// <summary>
	/// Symbol is pressed, the two _eventGlyphSelection events are sent, 0 then 1, and half a second
	/// passes before the wheel is read.
	/// </summary>
	static void OpenWheel()
	{
		Rewired.ReInput.Press("Symbol");
		StandIn.Step(2);
		P.SendMessage("_eventGlyphSelection", 0);
		P.SendMessage("_eventGlyphSelection", 1);
		StandIn.Wait(0.5f);
	}

	[Fact]
	public void OnAPadTheStickPointsAtAGlyphAndAcceptChoosesIt()
	{
		PlayWithTools();
		Profile.UnlockGlyph(Glyphs.Moon);
		Rewired.ReInput.UseJoystick(true);
		OpenWheel();
		// Down and to the right: the Moon's slot, between 270 and 315 degrees.
		Rewired.ReInput.SetAxis("UI-HORIZONTAL", 0.5f);
		// The stick at (0.5, -1) points at atan2(-1, 0.5), about -63 degrees or 297 degrees, so
		// the title shows the Moon's name before UI-ACCEPT confirms it.
		Rewired.ReInput.SetAxis("UI-VERTICAL", -1f);
		StandIn.Step(2);
		Assert.Equal(Welmerio_SystemManager.Instance.LanguageDefinition.Glyph_Names.Glyphs[(int)Glyphs.Moon].Title, Find("GlyphTitle").GetComponent<Text>().text);
		Rewired.ReInput.Press("UI-ACCEPT");
		StandIn.Wait(1f);
		Assert.Equal(Glyphs.Moon, P.PAmulet.GetSelectedGlyphId());
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	[Fact]
	public void CancelClosesTheWheelWithoutAChange()
	{
		PlayWithTools();
		Profile.UnlockGlyph(Glyphs.Moon);
		OpenWheel();
		// Even with Moon unlocked, cancel keeps Blood, returns to Playing, and leaves both
		// IsSelectingGlyph and the Symbols control off.
		Rewired.ReInput.Press("UI-CANCEL");
		StandIn.Wait(1f);
		Assert.Equal(Glyphs.Blood, P.PAmulet.GetSelectedGlyphId());
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.False(P.PStates.IsSelectingGlyph);
		Assert.False(Welmerio_Symbols.Instance.CanControll);
		NoErrors();
	}
}

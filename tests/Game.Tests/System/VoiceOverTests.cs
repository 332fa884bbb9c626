using System.Linq;
using UnityEngine;
using Welmerio.IGUI;
using Welmerio.Scene;
using Welmerio.System;
using Welmerio.VoiceOver;
using Xunit;
using Id = Welmerio.Interaction.Welmerio_Object.Id;

// The voice-over: the timing table's lines posted after their delays with their subtitles, the caller's stop at the end,
// and a new caller's line stopping the one playing.
public class VoiceOverTests : SystemTest
{
	static string Subtitle
	{
		get { return Welmerio_HelperMessage.Instance.playerThoughtsText.text; }
	}

	static AkPostedEvent Line(string id)
	{
		return AkSoundEngine.Posted.SingleOrDefault(p => p.EventName == "play_vx_" + id);
	}

	// The radio that plays Nina's replies once both totems are found: a caller of the voice-over, as the house holds it.
	static Collider Radio(out GameObject radio)
	{
		Collider alex = Play();
		Profiles.CurrentProfileCfg.ShowSubtitle = true;
		Profiles.CollectObject(Id.BurningCrimsonTotem);
		Profiles.CollectObject(Id.MoonchildTotem);
		radio = StandIn.Build(() =>
		{
			GameObject go = Host.Obj("Radio");
			go.AddComponent<BoxCollider>().isTrigger = true;
			Host.Add<Welmerio_SceneEvent_INGAME4>(go).Id = Welmerio_SceneEvent.EventId.NinaReplies;
			return go;
		});
		StandIn.Step();
		return alex;
	}

	[Fact]
	public void TheRadioPlaysItsLinesWithSubtitlesThenStops()
	{
		GameObject radio;
		Collider alex = Radio(out radio);
		int start = Time.frameCount;
		radio.SendMessage("OnTriggerEnter", alex);
		Assert.True(Profiles.IsEventExcuted(Welmerio_SceneEvent.EventId.NinaReplies));
		Assert.Contains("soundbank_vx_ingame_04", AkBankManager.LoadedBanks);
		StandIn.Wait(0.6f);
		AkPostedEvent first = Line("0000038413");
		Assert.Equal(25, first.Frame - start);
		Assert.Equal("RadioAudioSourceObject", first.GameObjectName);
		Assert.Equal("Line 0000038413.", Subtitle);
		StandIn.Wait(3.5f);
		Assert.Equal(25 + 150 + 1 + 25, Line("0000038414").Frame - start);
		Assert.Equal("Line 0000038414.", Subtitle);
		StandIn.Wait(4f);
		Assert.Equal("", Subtitle);
		Assert.False(Posted("stop_all_vx_ingame_04"));
		StandIn.Wait(5f);
		Assert.True(Posted("stop_all_vx_ingame_04"));
		Assert.DoesNotContain("soundbank_vx_ingame_04", AkBankManager.LoadedBanks);
		StandIn.Step(30);
		Assert.True(radio == null);
		NoErrors();
	}

	// A line from another caller (here a scene shot's, with none) stops the radio at once; its next line never comes.
	[Fact]
	public void ANewCallersLineStopsTheOnePlaying()
	{
		GameObject radio;
		Collider alex = Radio(out radio);
		radio.SendMessage("OnTriggerEnter", alex);
		StandIn.Wait(1f);
		Welmerio_VoiceOverManager.Instance.PlayVoiceOver("0000038405");
		StandIn.Step();
		Assert.True(Posted("stop_all_vx_ingame_04"));
		Assert.Equal("Line 0000038405.", Subtitle);
		StandIn.Wait(5f);
		Assert.Null(Line("0000038414"));
		NoErrors();
	}

	// Ids holding "ro" post the event without the underscore and show the subtitle without "ro_"; subtitles can be off; a
	// line with no subtitle shows (and logs) the error.
	[Theory]
	[InlineData("0000038402", true, "play_vx_0000038402", "Line 0000038402.")]
	[InlineData("ro_0000038402", true, "play_vxro_0000038402", "Line 0000038402.")]
	[InlineData("0000038402", false, "play_vx_0000038402", "")]
	[InlineData("0000099999", true, "play_vx_0000099999", "Error loading subtitle: 0000099999")]
	public void LinesAndTheirSubtitles(string id, bool subtitles, string posted, string subtitle)
	{
		Menu();
		Profiles.CurrentProfileCfg.ShowSubtitle = subtitles;
		Welmerio_VoiceOverManager.Instance.PlayVoiceOver(id);
		Assert.Equal(posted, AkSoundEngine.Posted.Last().EventName);
		Assert.Equal(subtitle, Subtitle);
		Assert.Equal(subtitle.StartsWith("Error") ? new[] { subtitle } : new string[0], StandIn.Errors);
	}
}

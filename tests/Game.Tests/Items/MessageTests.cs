using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Welmerio;
using Welmerio.IGUI;
using Welmerio.Interaction;
using Welmerio.Mistic;
using Welmerio.System;
using Xunit;

// On-screen messages: the glyph collected with its callback, hints and tips, the 3D item turned by the stick, and
// the hidden text and images the amulet lights.
public class MessageTests : ItemsTest
{
	static Welmerio_HelperMessage Helper
	{
		get { return Welmerio_HelperMessage.Instance; }
	}

	static string Tip
	{
		get { return Helper.TipHelperCanvas.transform.GetChild(1).GetComponent<Text>().text; }
	}

	// A glyph unlocked at its place shows its message; closing it calls the glyph back, whose tip waits for the one shown.
	[Fact]
	public void AGlyphCollectedShowsItsMessageAndCallsBackWhenClosed()
	{
		Play();
		Welmerio_Glyph_Unlocker sun = Place<Welmerio_Glyph_Unlocker>("SunGlyph", 1f, g =>
		{
			g.GlyphID = Glyphs.Sun;
			g.GlyphSSBRenderer.sharedMaterial = Host.Blank<ProceduralMaterial>("GlyphSubstance");
		});
		StandIn.Wait(1.5f);
		// As the solved puzzle shows it.
		sun.PresentGlyph();
		Enter(sun);
		Press("Interact");
		Assert.Equal(9, Alex.GetComponent<Animator>().GetInteger("ActionId"));
		Event("_eventUnlockGlyph", 0, 1, 2, 3, 4, 5);
		StandIn.Wait(5.5f);

		Welmerio_Message message = Welmerio_Message.Instance;
		Assert.True(Profile.HasGlyph(Glyphs.Sun));
		Assert.True(message.IsVisible && message.GlyphBG.activeSelf);
		Assert.Equal("Glyph of Sun", message.GlyphName.text);
		Assert.Equal(Welmerio_SystemStates.GameState.ShowItem, State);
		Assert.Equal("Glyphs tip", Tip);

		Press("UI-ACCEPT", 1f);
		Assert.False(message.IsVisible || message.GlyphBG.activeSelf);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.True(sun == null);
		// The callback's tip is kept until the shown one is gone.
		Assert.Equal("Glyphs tip", Tip);
		StandIn.Wait(20f);
		Assert.Equal("House beckons", Tip);
		NoErrors();
	}

	// A hint's trigger shows its hint once: it is recorded by name and gone, also on the next load.
	[Fact]
	public void AHintTriggerShowsItsHintOnce()
	{
		Play();
		Welmerio_MessageTrigger hint = Place<Welmerio_MessageTrigger>("InventoryHint", 1f, t => t.Type = Welmerio_MessageTrigger.MessageType.UseInventory);
		Enter(hint);
		StandIn.Step();
		Assert.True(Helper._MSG_UsoInventario.activeSelf);
		Assert.Equal("Inventory", Helper._MSG_UsoInventario.transform.GetChild(2).GetComponent<Text>().text);
		Assert.Equal("Press", Helper._MSG_UsoInventario.transform.GetChild(0).GetComponent<Text>().text);
		Assert.True(Profile.VisualizedGuide("UseInventory"));
		Assert.True(hint == null);

		Welmerio_MessageTrigger again = Place<Welmerio_MessageTrigger>("InventoryHint", 1f, t => t.Type = Welmerio_MessageTrigger.MessageType.UseInventory);
		StandIn.Wait(0.5f);
		Assert.True(again == null);
		StandIn.Wait(15f);
		Assert.False(Helper._MSG_UsoInventario.activeSelf);
		NoErrors();
	}

	// The amulet's tip waits for the amulet; a second tip while one shows comes after it.
	[Fact]
	public void TipsWaitForTheAmuletAndForEachOther()
	{
		Play();
		Welmerio_MessageTrigger amulet = Place<Welmerio_MessageTrigger>("AmuletTip", 1f, t => t.Type = Welmerio_MessageTrigger.MessageType.TipAmulet);
		Welmerio_MessageTrigger exploration = Place<Welmerio_MessageTrigger>("ExplorationTip", 1f, t => t.Type = Welmerio_MessageTrigger.MessageType.TipExploration);
		Enter(amulet);
		StandIn.Wait(0.5f);
		Assert.True(amulet != null);
		Assert.False(Profile.VisualizedGuide("TipAmulet"));
		Assert.Equal(0f, Helper.TipHelperCanvas.alpha);

		Profile.CollectObject(Welmerio_Object.Id.OldGodsAmulet);
		Enter(amulet);
		StandIn.Wait(1f);
		Assert.Equal("Amulet tip", Tip);
		Assert.Equal(1f, Helper.TipHelperCanvas.alpha);
		Assert.True(Posted("play_sx_ui_tip"));
		Enter(exploration);
		StandIn.Wait(1f);
		Assert.Equal("Amulet tip", Tip);
		StandIn.Wait(20f);
		Assert.Equal("Exploration tip", Tip);
		NoErrors();
	}

	// The item's model turns by itself until the stick takes it; then it turns with the stick, with its sound.
	[Fact]
	public void TheStickTurnsTheItemShown()
	{
		Play();
		Welmerio_PickableObject claw = Place<Welmerio_PickableObject>("ToyClaw", 1f, p =>
		{
			p.Id = Welmerio_Object.Id.ToyClaw;
			p.ShowPickupMessage = true;
			p.UI3dPrefab = Host.Prefab(() => Host.Obj("ClawModel"));
		});
		Enter(claw);
		Press("Interact");
		Event("_eventPickItem", 1);
		Transform rotator = Welmerio_UI3DItem.Instance.Rotator;
		Assert.Equal(rotator, GameObject.Find("ClawModel(Clone)").transform.parent);

		ReInput.SetAxis("UI-HORIZONTAL", 1f);
		StandIn.Wait(0.5f);
		Assert.True(Posted("play_sx_ui_item_rotate"));
		float turned = rotator.localEulerAngles.y;
		Assert.InRange(turned, 50f, 60f);
		ReInput.SetAxis("UI-HORIZONTAL", 0f);
		StandIn.Wait(0.5f);
		Assert.True(Posted("stop_sx_ui_item_rotate"));
		Assert.Equal(turned, rotator.localEulerAngles.y, 1);
		NoErrors();
	}

	void UseAmulet(bool use)
	{
		Profile.CollectObject(Welmerio_Object.Id.Flashlight);
		Profile.CollectObject(Welmerio_Object.Id.OldGodsAmulet);
		if (use)
			ReInput.Hold("Amulet");
		else
			ReInput.Release("Amulet");
		StandIn.Wait(1f);
		Assert.Equal(use, Alex.PStates.IsUsingAmulet);
	}

	// Hidden text shows only in the amulet's light; a temple text reads otherwise under the Moon glyph.
	[Fact]
	public void HiddenTextShowsInTheAmuletsLight()
	{
		Play();
		Welmerio_HiddenMessage temple = Place<Welmerio_HiddenMessage>("Temple3", 2f, m =>
		{
			m.MessageId = "TEMPLE3";
			// Hidden in the inspector, the scene leaves it unset; the text finds the flashlight itself.
			m.PlayerSpotLight = null;
			m.gameObject.AddComponent<TextMesh>();
			m.gameObject.AddComponent<MeshRenderer>();
		});
		RevealText reveal = Place<RevealText>("Reveal", 2f, r =>
		{
			r.gameObject.AddComponent<MeshRenderer>();
			r.PlayerSpotLight = Alex.PFlashLight.FLight;
		});
		StandIn.Wait(0.5f);
		Assert.False(temple.GetComponent<Renderer>().enabled);
		Assert.False(reveal.GetComponent<Renderer>().enabled);

		UseAmulet(true);
		Renderer text = temple.GetComponent<Renderer>();
		Assert.True(text.enabled);
		Assert.Equal("Temple 3.", temple.GetComponent<TextMesh>().text);
		Assert.Equal((Vector4)Alex.PFlashLight.FLight.transform.position, text.material.GetVector("_LightPos"));
		Assert.True(reveal.GetComponent<Renderer>().enabled);
		Assert.Equal((Vector4)Alex.PFlashLight.FLight.transform.forward, reveal.GetComponent<Renderer>().material.GetVector("_LightDir"));

		Profile.UnlockGlyph(Glyphs.Moon);
		Alex.PAmulet.ChangeGlyph(Glyphs.Moon);
		StandIn.Step();
		Assert.NotEqual("Temple 3.", temple.GetComponent<TextMesh>().text);

		UseAmulet(false);
		Assert.False(text.enabled);
		Assert.False(reveal.GetComponent<Renderer>().enabled);
		NoErrors();
	}

	// A hidden image fades in while shown in the amulet's light, is recorded once seen, and fades when the amulet is put down.
	[Fact]
	public void AHiddenImageFadesInUnderTheAmuletAndIsRecorded()
	{
		Play();
		Welmerio_HiddenImage image = Place<Welmerio_HiddenImage>("HiddenImage", 2f, h =>
		{
			MeshRenderer r = h.gameObject.AddComponent<MeshRenderer>();
			r.material.color = new Color(1f, 1f, 1f, 0f);
		});
		Material material = image.GetComponent<Renderer>().material;
		UseAmulet(true);
		// What the amulet's beam does to an image it lights.
		image.Show();
		StandIn.Wait(1f);
		Assert.Equal(1f, material.color.a);
		Assert.True(Profile.VisualizedHiddenImage(image.gameObject.GetInstanceID()));
		Assert.True(Posted("play_sx_int_text_reveal"));

		UseAmulet(false);
		Assert.False(image.IsVisible);
		Assert.Equal(0f, material.color.a);
		NoErrors();
	}
}

using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Welmerio.IGUI;
using Welmerio.Interaction;
using Welmerio.Mistic;
using Welmerio.Player;
using Welmerio.Scene;
using Welmerio.System;
using Xunit;

// The mistic objects' tests start from the real boot: a new game's profile that holds the flashlight, the amulet and
// the glyphs the test needs, then a game scene loaded as a save loads it, with the player it holds. The objects are
// built into that scene as it would hold them, and the amulet's beam unlocks them as the player does it.
public abstract partial class MisticTest : GameTest
{
	protected static Welmerio_PlayerControl P
	{
		get { return Welmerio_PlayerControl.Instance; }
	}

	protected static Welmerio_ProfileManager Profile
	{
		get { return Welmerio_ProfileManager.Instance; }
	}

	protected static Welmerio_PlayerControl Play(Welmerio_SystemStates.Scenes scene, Glyphs[] glyphs, Action<Welmerio_ProfileManager> setup = null)
	{
		return Play(scene, pm =>
		{
			pm.CurrentProfile.TotalSaves = 1;
			pm.CurrentProfile.FlahsLightCurrentEnergy = 1f;
			pm.CollectObject(Welmerio_Object.Id.Flashlight);
			pm.CollectObject(Welmerio_Object.Id.OldGodsAmulet);
			foreach (Glyphs g in glyphs)
				pm.UnlockGlyph(g);
			if (setup != null)
				setup(pm);
		});
	}

	// A point straight ahead of the flashlight, where the beam reaches.
	protected static Vector3 Ahead(float distance = 4f)
	{
		Transform beam = P.PFlashLight.FLightTransform;
		return beam.position + beam.forward * distance;
	}

	// The object as a scene holds it, built where the flashlight points.
	protected static T Target<T>(Action<T> setup = null) where T : Component
	{
		T t = Place<T>(typeof(T).Name, Ahead(), setup);
		StandIn.Wait(0.5f);
		return t;
	}

	// A scene object with its collider, its script added and set as the scene holds it, then awoken.
	protected static T Place<T>(string name, Vector3 position, Action<T> setup = null) where T : Component
	{
		return StandIn.Build(() =>
		{
			GameObject go = Host.Obj(name);
			go.transform.position = position;
			go.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.5f);
			T c = Host.Add<T>(go);
			if (setup != null)
				setup(c);
			return c;
		});
	}

	// The player chooses the glyph on the wheel (once it has its power back) and raises the amulet, its beam on what
	// the flashlight points at.
	protected static void Raise(Glyphs glyph, int frames = 10)
	{
		P.PAmulet.ChangeGlyph(glyph);
		for (int i = 0; i < 200 && Power.PowerState != Welmerio_PlayerAmulet.PowerStates.Idle; i++)
			StandIn.Step();
		Rewired.ReInput.Hold("Amulet");
		StandIn.Step(frames);
	}

	// The beam stays on (while the glyph recharges, then) until the glyph's power is spent on a target of its kind,
	// or the drain never starts.
	protected static void Spend()
	{
		for (int i = 0; i < 200 && Power.PowerState == Welmerio_PlayerAmulet.PowerStates.Restoring; i++)
			StandIn.Step();
		for (int i = 0; i < 150 && Power.PowerState != Welmerio_PlayerAmulet.PowerStates.Restoring; i++)
			StandIn.Step();
	}

	// The player turns the camera (the flashlight aims where it looks) until the beam's end is where it should be.
	protected static void Turn(float axis, Func<Vector3, bool> done)
	{
		Rewired.ReInput.SetAxis("Camera Horizontal", axis);
		for (int i = 0; i < 500 && !done(Ahead()); i++)
			StandIn.Step();
		Rewired.ReInput.SetAxis("Camera Horizontal", 0f);
		StandIn.Wait(0.5f);
	}

	protected static void Lower()
	{
		Rewired.ReInput.Release("Amulet");
		StandIn.Step(2);
	}

	protected static void Beam(Glyphs glyph)
	{
		Raise(glyph, 0);
		Spend();
		Lower();
	}

	protected static Welmerio_PlayerAmulet.Glyph Power
	{
		get { return P.PAmulet.Glyphs[P.PAmulet.SelectedGlyphIndex]; }
	}

	protected static Welmerio_PickableObject Pickable(Welmerio_Object.Id id)
	{
		return Place<Welmerio_PickableObject>(id.ToString(), new Vector3(5f, 0f, 5f), p => { p.Id = id; p.IsLocked = true; });
	}

	protected static Welmerio_Door Door(DoorId id)
	{
		return Place<Welmerio_Door>("Door", new Vector3(-5f, 0f, 5f), d => d.DoorID = id);
	}

	protected static Welmerio_ScenePortal Portal(string name = "Portal")
	{
		return Place<Welmerio_ScenePortal>(name, new Vector3(0f, 0f, 20f));
	}

	// A glyph's sign as its scene holds it: its renderer shows the glyphs' substance.
	protected static Welmerio_Glyph_Unlocker Glyph(Glyphs glyph, Vector3 at, Action<Welmerio_Glyph_Unlocker> setup = null)
	{
		return Place<Welmerio_Glyph_Unlocker>(glyph + "Glyph", at, g =>
		{
			g.GlyphID = glyph;
			g.GlyphSSBRenderer.sharedMaterial = Host.Blank<ProceduralMaterial>("GlyphSubstance");
			if (setup != null)
				setup(g);
		});
	}

	// A glyph the player collects: presented as its puzzle presents it, the player steps into its trigger facing it
	// and presses "Interact"; the unlocking clip sends its events; then the glyph's message comes.
	protected static void Collect(Welmerio_Glyph_Unlocker glyph)
	{
		glyph.PresentGlyph();
		glyph.gameObject.SendMessage("OnTriggerEnter", P.PComponents.Collider);
		StandIn.Step();
		Rewired.ReInput.Press("Interact");
		StandIn.Step(2);
		Assert.Equal(9, P.PComponents.Animator.GetInteger("ActionId"));
		for (int stage = 0; stage < 6; stage++)
		{
			P.SendMessage("_eventUnlockGlyph", stage);
			StandIn.Wait(0.1f);
		}
		StandIn.Wait(5f);
	}

	// The text of the tip on screen (the tip canvas's second child, as the helper message reads it).
	protected static string Tip()
	{
		CanvasGroup tips = Welmerio_HelperMessage.Instance.TipHelperCanvas;
		return tips.alpha > 0f ? tips.transform.GetChild(1).GetComponent<Text>().text : null;
	}

	// A mesh asset with a few vertices, as a blood bowl's surface.
	protected static Mesh Bowl()
	{
		Mesh m = new Mesh();
		m.vertices = new[] { new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, 1f), new Vector3(1f, 0f, 1f) };
		return m;
	}
}

using System;
using UnityEngine;
using Welmerio.Interaction;
using Welmerio.Player;
using Welmerio.Scene;
using Welmerio.System;

// The player's tests start from the real boot: a new game's profile, set up as the test needs it, then the scene loaded
// as a save or a portal loads it, with the player the scene holds.
public abstract class PlayerTest : GameTest
{
	protected static Welmerio_PlayerControl P
	{
		get { return Welmerio_PlayerControl.Instance; }
	}

	protected static Welmerio_ProfileManager Profile
	{
		get { return Welmerio_ProfileManager.Instance; }
	}

	protected static Welmerio_Profile Current
	{
		get { return Welmerio_ProfileManager.Instance.CurrentProfile; }
	}

	protected static Welmerio_SystemStates.GameState State
	{
		get { return Welmerio_SystemStates.Instance.CurrentState; }
	}

	protected static Animator Anim
	{
		get { return P.PComponents.Animator; }
	}

	// A game already saved once in the backyard, with the flashlight (charged to energy) and the amulet.
	protected static Welmerio_PlayerControl PlayWithTools(float energy = 1f, Welmerio_SystemStates.Scenes scene = Welmerio_SystemStates.Scenes.E_Backyard)
	{
		return Play(scene, p =>
		{
			p.CurrentProfile.TotalSaves = 1;
			p.CurrentProfile.FlahsLightCurrentEnergy = energy;
			p.CollectObject(Welmerio_Object.Id.Flashlight);
			p.CollectObject(Welmerio_Object.Id.OldGodsAmulet);
		});
	}

}

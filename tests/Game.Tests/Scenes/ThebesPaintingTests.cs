using UnityEngine;
using Welmerio.Interaction;
using Welmerio.Scene;
using Xunit;
using Scenes = Welmerio.System.Welmerio_SystemStates.Scenes;

// The Thebes painting: the animated painting or its messages, and the amulet's objects, as the profile says.
public class ThebesPaintingTests : SceneTest
{
	// The painting is animated while the fourth flower painting is found and Thebes still lives, else its messages
	// show; the amulet's objects show once the amulet is found.
	[Theory]
	[InlineData(true, false, false, true)]
	[InlineData(false, false, true, false)]
	[InlineData(true, true, false, false)]
	public void ThePaintingShowsWhatTheStoryHasReached(bool flowerPainting, bool thebesDefeated, bool amulet, bool animated)
	{
		Play(Scenes.D_House);
		if (flowerPainting)
			Profile.CollectObject(Welmerio_Object.Id.FlowerPainting4, 1);
		if (amulet)
			Profile.CollectObject(Welmerio_Object.Id.OldGodsAmulet, 1);
		Profile.CurrentProfile.ThebesDefeated = thebesDefeated;
		GameObject[] amuletObjects = { Host.Obj("AmuletLight") };
		amuletObjects[0].SetActive(!amulet);
		Welmerio_SceneThebesPainting painting = Build<Welmerio_SceneThebesPainting>("ThebesPainting", p =>
		{
			p.Paintings = new[] { Host.Obj("AnimatedPainting"), null };
			p.PaintingMessages = new[] { Host.Obj("PaintingMessage") };
			p.Paintings[0].SetActive(!animated);
			p.PaintingMessages[0].SetActive(animated);
			p.Amulet = Host.Add<Welmerio_PickableObject>(Host.Obj("Amulet"));
			p.Amulet.ObjectsToActivate = amuletObjects;
		});
		StandIn.Wait(1f);
		Assert.Equal(!animated, painting.Paintings[0].activeSelf);
		StandIn.Wait(0.5f);
		Assert.Equal(animated, painting.Paintings[0].activeSelf);
		Assert.Equal(!animated, painting.PaintingMessages[0].activeSelf);
		Assert.Equal(amulet, amuletObjects[0].activeSelf);
		NoErrors();
	}
}

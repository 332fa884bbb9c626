using UnityEngine;
using Welmerio.IGUI;
using Welmerio.Interaction;
using Welmerio.System;
using Xunit;

// Picking up objects and pages: "Interact" in reach and facing, the pick animation's event, the profile, the message.
public class PickupTests : ItemsTest
{
	Welmerio_PickableObject Pickable(Welmerio_Object.Id id, float ahead = 1f, Welmerio_PickableObject.ObjectType type = Welmerio_PickableObject.ObjectType.Object, int page = 0)
	{
		GameObject model = Host.Prefab(() => Host.Obj(id + "Model"));
		return Place<Welmerio_PickableObject>(type == Welmerio_PickableObject.ObjectType.Object ? id.ToString() : "Page" + page, ahead, p =>
		{
			p.Id = id;
			p.Type = type;
			p.PageId = page;
			p.ShowPickupMessage = true;
			p.UI3dPrefab = model;
		});
	}

	// A page's object id is left as the inspector has it.
	const Welmerio_Object.Id Page = default(Welmerio_Object.Id);

	void Pick(Welmerio_PickableObject pickable)
	{
		Enter(pickable);
		Press("Interact");
		Event("_eventPickItem", 1);
		StandIn.Wait(1f);
	}

	[Fact]
	public void AnObjectPickedUpIsRecordedShownWithItsModelAndGoneOnTheNextLoad()
	{
		Play();
		Welmerio_PickableObject book = Pickable(Welmerio_Object.Id.Book4);
		StandIn.Wait(0.5f);
		Enter(book);
		Press("Interact");
		Assert.True(Alex.PStates.IsPickingObject);
		Event("_eventPickItem", 1);
		StandIn.Wait(1f);

		Assert.True(book == null);
		Assert.True(Profile.IsObjectAtInventory(Welmerio_Object.Id.Book4));
		Assert.Equal(Welmerio_SystemStates.GameState.ShowItem, State);
		Assert.Equal("Book4", Welmerio_Message.Instance.Message.text);
		Assert.NotNull(GameObject.Find("Book4Model(Clone)"));
		Assert.True(Welmerio_UI3DItem.Instance.GetComponent<Camera>().enabled);
		Assert.True(Posted("play_mx_house_tome_collect_01"));
		// The first ordinary object shows the backpack's hint, once.
		Assert.True(Profile.VisualizedGuide("BackpackTutorial"));

		Press("UI-ACCEPT", 1f);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.False(Welmerio_Message.Instance.IsVisible);
		Assert.Null(GameObject.Find("Book4Model(Clone)"));

		// Loaded again, the collected object takes itself away.
		Welmerio_PickableObject again = Pickable(Welmerio_Object.Id.Book4);
		StandIn.Wait(0.5f);
		Assert.True(again == null);
		NoErrors();
	}

	[Fact]
	public void APagePickedUpShowsItsTextPageByPage()
	{
		Play();
		Welmerio_SystemManager.Instance.LanguageDefinition.IPages.Pages[2].Text = "One[P]Two[P]Three";
		Pick(Pickable(Page, 1f, Welmerio_PickableObject.ObjectType.PageFile, 3));

		Assert.True(Profile.CollectedPage(3));
		Assert.True(Posted("play_sx_int_item_paper_pickup"));
		Welmerio_Message message = Welmerio_Message.Instance;
		Assert.Equal("Page 3", message.PageMessageTitle.text);
		Assert.Equal("One", message.PageMessage.text);
		Assert.Equal("1 / 3", message.PageCounter.text);
		Press("UI-NEXT");
		Press("UI-NEXT");
		Press("UI-NEXT");
		Assert.Equal("Three", message.PageMessage.text);
		Press("UI-PREV");
		Assert.Equal("2 / 3", message.PageCounter.text);
		// A page is closed with cancel only.
		Press("UI-ACCEPT");
		Assert.True(message.IsVisible);
		Press("UI-CANCEL", 1f);
		Assert.False(message.IsVisible);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Welmerio_PickableObject again = Pickable(Page, 1f, Welmerio_PickableObject.ObjectType.PageFile, 3);
		StandIn.Wait(0.5f);
		Assert.True(again == null);
		NoErrors();
	}

	// Facing away (beyond 85 degrees) or locked, the object is not offered.
	[Theory]
	[InlineData(-1f, false)]
	[InlineData(1f, true)]
	public void AnObjectIsOfferedOnlyFacedAndUnlocked(float ahead, bool locked)
	{
		Play();
		Welmerio_PickableObject claw = Pickable(Welmerio_Object.Id.ToyClaw, ahead);
		claw.IsLocked = locked;
		StandIn.Wait(0.5f);
		Enter(claw);
		Assert.False(Alex.PStates.CanPickup);
		Press("Interact");
		Assert.False(Alex.PStates.IsPickingObject);
		Assert.True(claw != null);
		NoErrors();
	}

	[Fact]
	public void APaintingWaitsForTheBackpack()
	{
		Play();
		// A profile without the backpack.
		Profile.CurrentProfile.Objects[(int)Welmerio_Object.Id.Backpack].Collected = false;
		Welmerio_PickableObject painting = Pickable(Welmerio_Object.Id.FlowerPainting2);
		StandIn.Wait(0.5f);
		Enter(painting);
		Press("Interact");
		Assert.False(Alex.PStates.IsPickingObject);
		Assert.Equal("Cannot pick yet", Welmerio_HelperMessage.Instance.playerThoughtsText.text);

		Profile.CollectObject(Welmerio_Object.Id.Backpack);
		Pick(painting);
		Assert.True(Profile.IsObjectAtInventory(Welmerio_Object.Id.FlowerPainting2));
		Assert.True(Posted("play_sx_int_item_painting_pickup"));
		NoErrors();
	}

	// A health string is kept by its own index, unlocks its achievement and tells how to heal, once.
	[Fact]
	public void AHealthStringIsRecordedByItsIndexWithItsAchievementAndTip()
	{
		Play();
		int strings = Profile.GetObjectCount(Welmerio_Object.Id.HealthString);
		Welmerio_PickableObject thread = Pickable(Welmerio_Object.Id.HealthString);
		thread.HealthStringId = 4;
		Pick(thread);
		Assert.Contains(4, Profile.CurrentProfile.HStrings);
		Assert.Equal(strings + 1, Profile.GetObjectCount(Welmerio_Object.Id.HealthString));
		Assert.True(Steamworks.SteamUserStats.GetAchievement(Welmerio_Achievements.Achievement.PUPPET_STRINGS.ToString(), out bool achieved) && achieved);
		Assert.True(Profile.VisualizedGuide("HealTip"));
		Press("UI-ACCEPT", 1f);

		// Another string of the same kind still lies where it was; this one is gone on the next load.
		Welmerio_PickableObject other = Pickable(Welmerio_Object.Id.HealthString);
		other.HealthStringId = 5;
		Welmerio_PickableObject same = Pickable(Welmerio_Object.Id.HealthString);
		same.HealthStringId = 4;
		StandIn.Wait(0.5f);
		Assert.True(other != null);
		Assert.True(same == null);
		NoErrors();
	}

	// The third half of the orb shows the completed orb; closing its message adds a health slot.
	[Fact]
	public void TheLastOrbHalfCompletesTheOrbAndAddsAHealthSlot()
	{
		Play();
		Welmerio_UI3DItem.Instance.CompletedOrb = Host.Prefab(() => Host.Obj("OrbModel"));
		Profile.CollectObject(Welmerio_Object.Id.OrbHalf1);
		Profile.CollectObject(Welmerio_Object.Id.OrbHalf2);
		int slots = Profile.CurrentProfile.HealthSlots;
		Welmerio_PickableObject half = Pickable(Welmerio_Object.Id.OrbHalf3);
		half.OrbId = 2;
		StandIn.Wait(0.5f);
		Pick(half);
		Assert.Contains(2, Profile.CurrentProfile.Orbs);
		Assert.Equal("Completed orb", Welmerio_Message.Instance.Message.text);
		Assert.NotNull(GameObject.Find("OrbModel(Clone)"));
		Press("UI-ACCEPT", 2f);
		Assert.Equal(slots + 1, Profile.CurrentProfile.HealthSlots);
		Assert.False(Profile.IsObjectAtInventory(Welmerio_Object.Id.OrbHalf3));
		NoErrors();
	}
}

using Rewired;
using UnityEngine;
using Welmerio.Interaction;
using Welmerio.Scene.CutScene;
using Welmerio.System;
using Xunit;
using Scenes = Welmerio.System.Welmerio_SystemStates.Scenes;
using GameState = Welmerio.System.Welmerio_SystemStates.GameState;

// The scripted cut scene: camera positions in turn; the amulet's, played as the player picks it up.
public class CutSceneTests : SceneTest
{
	static Transform Mark(string name, Vector3 position)
	{
		Transform t = Host.Obj(name).transform;
		t.position = position;
		return t;
	}

	static Welmerio_CutScene CutScene(params CameraPositionItem[] shots)
	{
		return Build<Welmerio_CutScene>("CutScene", c =>
		{
			c.CutSceneId = 1;
			c.CameraPositions = shots;
		});
	}

	static Welmerio_CutScene AmuletCutScene()
	{
		return CutScene(new CameraPositionItem { CameraPosition = Mark("Shot0", new Vector3(3f, 2f, 0f)) }, new CameraPositionItem { CameraPosition = Mark("Shot1", new Vector3(-3f, 2f, 0f)) });
	}

	// The player picks the amulet up: the cut scene runs its camera positions in turn along the animation's events, the
	// amulet comes to his hand, is collected and shown; the cut scene is recorded and not played again.
	[Fact]
	public void PickingUpTheAmuletPlaysItsCutSceneOnce()
	{
		Play(Scenes.D_House);
		Welmerio_CutScene cut = AmuletCutScene();
		Welmerio_PickableObject amulet = Build<Welmerio_PickableObject>("Amulet", p =>
		{
			p.Id = Welmerio_Object.Id.OldGodsAmulet;
			p.Type = Welmerio_PickableObject.ObjectType.Object;
			p.CutSceneObject = cut;
			p.transform.position = Player.transform.position + Player.transform.forward;
			p.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		});
		StandIn.Wait(0.2f);
		amulet.SendMessage("OnTriggerStay", PlayerCollider);
		ReInput.Press("Interact");
		StandIn.Step();
		Assert.Equal(GameState.Cutscene, States.CurrentState);
		Assert.True(cut.IsRunning);
		Transform camera = Player.PComponents.Camera.TCamera;
		Assert.Equal(cut.CameraPositions[0].CameraPosition.position, camera.position);
		Assert.True(Posted("play_sx_cin_amulet_pickup"));

		Player.SendMessage("_eventCutSceneGetAmulet", 0);
		Player.SendMessage("_eventCutSceneGetAmulet", 1);
		Assert.Equal(Player.PAmulet.AmuletCutscenePosition, amulet.transform.parent);
		cut.SendMessage("NextCameraPosition");
		Assert.Equal(1, cut.CurrentIndex);
		Assert.Equal(cut.CameraPositions[1].CameraPosition.position, camera.position);
		Player.SendMessage("_eventCutSceneGetAmulet", 3);
		Assert.True(Profile.CollectedObject(Welmerio_Object.Id.OldGodsAmulet));
		Assert.True(cut.IsFinished);
		Assert.Contains(1, Profile.CurrentProfile.CutScenes);
		Assert.Equal(GameState.ShowItem, States.CurrentState);
		StandIn.Wait(1f);
		Assert.True(amulet == null);
		Assert.True(cut.GetComponent<Welmerio_CutScene>() == null);

		cut = AmuletCutScene();
		StandIn.Wait(0.2f);
		Assert.True(cut == null);
		NoErrors();
	}

	// Each camera position puts the camera at its place unless it starts from the previous one, looks at its target,
	// and moves on to its second point once its delay is over; a cut scene not to be saved is not recorded.
	[Fact]
	public void TheCameraTakesEachPositionInTurn()
	{
		Play(Scenes.D_House);
		Transform lookAt = Mark("LookAt", new Vector3(0f, 0f, 10f));
		Transform pointB = Mark("PointB", new Vector3(0f, 5f, 0f));
		Welmerio_CutScene cut = CutScene(
			new CameraPositionItem { CameraPosition = Mark("Shot0", new Vector3(5f, 0f, 0f)), LookAt = lookAt },
			new CameraPositionItem { CameraPosition = Mark("Shot1", new Vector3(-5f, 0f, 0f)), StartWithPreviousCameraPosition = true, MoveCamera = true, PointB = pointB, MoveSpeed = 2f, MoveDelay = 0.5f });
		cut.SaveCutsceneAfterFinished = false;
		Transform camera = Host.Obj("CutSceneCamera").transform;
		StandIn.Step();

		cut.StartCutScene(camera, Player);
		StandIn.Step();
		Assert.Equal(new Vector3(5f, 0f, 0f), camera.position);
		Assert.Equal(0f, Vector3.Angle(camera.forward, lookAt.position - camera.position), 1);

		cut.NextCameraPosition();
		StandIn.Wait(0.4f);
		Assert.Equal(new Vector3(5f, 0f, 0f), camera.position);
		StandIn.Wait(1f);
		float moved = Vector3.Distance(camera.position, pointB.position);
		Assert.True(moved < Vector3.Distance(new Vector3(5f, 0f, 0f), pointB.position));
		StandIn.Wait(1f);
		Assert.True(Vector3.Distance(camera.position, pointB.position) < moved);

		cut.FinishCutScene();
		Assert.Equal(GameState.Playing, States.CurrentState);
		Assert.DoesNotContain(1, Profile.CurrentProfile.CutScenes);
		NoErrors();
	}
}

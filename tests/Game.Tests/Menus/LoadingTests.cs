using UnityEngine;
using Welmerio.Menu;
using Welmerio.Scene;
using Welmerio.System;
using Xunit;

// The loading screen: tips on the way into a game scene, black into the menu and the editorial scenes, the icon
// alone, the progress shown from 90 %, all hidden once the scene has started.
public class LoadingTests : MenuTest
{
	static Welmerio_Loading Loading
	{
		get { return Welmerio_Loading.Instance; }
	}

	static void Load(Welmerio_SystemStates.Scenes scene)
	{
		Boot();
		Click("Brightness");
		// Saving the brightness applies the settings behind the black screen for a second.
		StandIn.Wait(2f);
		Welmerio_ProfileManager.Instance.ClearProfile();
		Welmerio_SceneLoader.Instance.LoadScene(scene);
		StandIn.Step(2);
	}

	[Fact]
	public void AGameSceneLoadsBehindATipUntilItStarts()
	{
		Load(Welmerio_SystemStates.Scenes.F_Forest);
		Assert.True(Loading.TipsGroup.activeSelf);
		Assert.False(Loading.BlackGroup.activeSelf);
		Assert.Equal(Welmerio_SystemStates.GameState.Loading, State);
		Assert.Contains(Loading.LoadingTipText.text, new[] { "Loading tips 1", "Loading tips 2", "Loading tips 3" });
		Assert.Same(Loading.LoadingImages[0], Loading.LoadingImage.sprite);
		Assert.True(Posted("play_sx_amb_loading_screen"));
		Quaternion turned = Loading.LoadingIcon.rotation;
		StandIn.Step(5);
		Assert.True(Loading.LoadingIcon.gameObject.activeSelf);
		Assert.NotEqual(turned, Loading.LoadingIcon.rotation);
		Assert.Equal(string.Empty, Loading.PercentageText.text);
		while (Scene != "F_Forest")
			StandIn.Step();
		StandIn.Step();
		Assert.Equal("100%", Loading.PercentageText.text);
		Assert.True(Loading.Group.gameObject.activeSelf);
		StandIn.Wait(5f);
		Assert.False(Loading.Group.gameObject.activeSelf);
		Assert.False(Loading.TipsGroup.activeSelf);
		Assert.False(Loading.LoadingIcon.gameObject.activeSelf);
		Assert.True(Posted("stop_sx_amb_loading_screen"));
		NoErrors();
	}

	// The menu, the credits and the editorial scenes load behind a black screen, shown whole at once.
	[Theory]
	[InlineData(Welmerio_SystemStates.Scenes.A_Menu)]
	[InlineData(Welmerio_SystemStates.Scenes.O_Credits)]
	[InlineData(Welmerio_SystemStates.Scenes.B_TheStrand)]
	[InlineData(Welmerio_SystemStates.Scenes.I_FinalCutscene)]
	public void TheEditorialScenesLoadBehindBlack(Welmerio_SystemStates.Scenes scene)
	{
		Load(scene);
		Assert.True(Loading.BlackGroup.activeSelf);
		Assert.False(Loading.TipsGroup.activeSelf);
		Assert.Equal(1f, Loading.Group.alpha);
		Assert.True(Loading.LoadingIcon.gameObject.activeSelf);
		NoErrors();
	}

	[Theory]
	[InlineData(0, "")]
	[InlineData(89, "")]
	[InlineData(90, "90%")]
	[InlineData(100, "100%")]
	public void ProgressIsShownFromNinety(int progress, string shown)
	{
		Boot();
		Loading.SetProgress(progress);
		Assert.Equal(shown, Loading.PercentageText.text);
	}

	// The icon alone (as a save shows it) covers nothing, and goes at once with the group.
	[Fact]
	public void TheIconAloneShowsAndHidesAtOnce()
	{
		Boot();
		Loading.ShowLoadingIconOnly();
		StandIn.Step();
		Assert.True(Loading.Group.gameObject.activeSelf);
		Assert.False(Loading.BlackGroup.activeSelf || Loading.TipsGroup.activeSelf || Loading.InGameBlackScreenGroup.activeSelf);
		Assert.True(Loading.LoadingIcon.gameObject.activeSelf);
		Loading.HideLoadingIcon();
		StandIn.Step();
		Assert.False(Loading.Group.gameObject.activeSelf);
		Assert.Equal(0f, Loading.Group.alpha);
		NoErrors();
	}
}

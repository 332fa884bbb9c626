using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The menu helpers: the main menu button's sliding label, the save slot's highlight, the spinning logo and the menu
// video.
public class MenuHelperTests : MenuTest
{
	static PointerEventData Pointer
	{
		get { return new PointerEventData(EventSystem.current); }
	}

	// Hovered, the label slides 40 to the right and takes the highlight colour, with the hover sound; left, it slides
	// back. A disabled button shows its disabled colour and keeps still.
	[Fact]
	public void AMainMenuButtonSlidesItsLabelWhileHovered()
	{
		Boot();
		Button button = StandIn.Build(() =>
		{
			Button b = Host.Button("Play", Host.Canvas("Menu").transform);
			((RectTransform)b.transform.GetChild(0)).sizeDelta = Vector2.zero;
			b.gameObject.AddComponent<Welmerio_MainMenuButton>();
			ColorBlock colors = b.colors;
			colors.highlightedColor = Color.red;
			colors.disabledColor = Color.grey;
			b.colors = colors;
			return b;
		});
		Text label = button.GetComponentInChildren<Text>();
		RectTransform slide = (RectTransform)label.transform;
		StandIn.Step();
		ExecuteEvents.Execute(button.gameObject, Pointer, ExecuteEvents.pointerEnterHandler);
		Assert.Equal(Color.red, label.color);
		Assert.True(Posted("play_sx_ui_hover"));
		StandIn.Step(5);
		Assert.Equal(15f, slide.offsetMin.x, 3);
		StandIn.Wait(1f);
		Assert.Equal(40f, slide.offsetMin.x, 3);
		ExecuteEvents.Execute(button.gameObject, Pointer, ExecuteEvents.pointerExitHandler);
		StandIn.Wait(1f);
		Assert.Equal(0f, slide.offsetMin.x, 3);
		button.interactable = false;
		StandIn.Step();
		Assert.Equal(Color.grey, label.color);
		ExecuteEvents.Execute(button.gameObject, Pointer, ExecuteEvents.pointerEnterHandler);
		StandIn.Wait(1f);
		Assert.Equal(0f, slide.offsetMin.x, 3);
		NoErrors();
	}

	// A saved slot shows its date and scene picture and swaps its bar and name colours while selected; an empty slot
	// shows nothing and only sounds.
	[Fact]
	public void ASaveSlotShowsItsSaveAndHighlightsWhileSelected()
	{
		Boot();
		Click("Brightness");
		Welmerio.System.Welmerio_ProfileManager.Instance.ClearProfile();
		Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.LastScene = Welmerio.System.Welmerio_SystemStates.Scenes.F_Forest;
		Welmerio.System.Welmerio_SystemManager.Instance.SaveProfile(0);
		Host.Setup(StandIn.PersistentDataPath);
		Boot();
		Click("Continue");
		StandIn.Wait(1f);
		Welmerio_MenuContinueOption saved = Find("SlotA").GetComponent<Welmerio_MenuContinueOption>();
		Welmerio_MenuContinueOption empty = Find("SlotB").GetComponent<Welmerio_MenuContinueOption>();
		ColorBlock colors = saved.GetButton().colors;
		Assert.Equal(0, saved.Index);
		Assert.Matches(@"^\d\d/\d\d/\d{4} \d\d:\d\d:\d\d$", saved.SceneName.text);
		Assert.Equal("Forest", saved.ScenePicture.sprite.name);
		Assert.True(saved.ScenePicture.enabled);
		Assert.Equal(-1, empty.Index);
		Assert.Equal(string.Empty, empty.SceneName.text);
		EventSystem.current.SetSelectedGameObject(saved.gameObject);
		Assert.Equal(colors.highlightedColor, saved.SceneNameBar.color);
		Assert.Equal(colors.normalColor, saved.SceneName.color);
		int sounds = AkSoundEngine.Posted.Count;
		EventSystem.current.SetSelectedGameObject(empty.gameObject);
		Assert.Equal(colors.normalColor, saved.SceneNameBar.color);
		Assert.Equal(colors.highlightedColor, saved.SceneName.color);
		Assert.Equal("play_sx_ui_hover", AkSoundEngine.Posted[sounds].EventName);
		NoErrors();
	}

	[Fact]
	public void TheLogoTurnsAtItsPace()
	{
		RectTransform logo = StandIn.Build(() => Host.Obj("Logo", Host.Canvas("Menu").transform, true).AddComponent<Welmerio.Menu.Welmerio_RotatingLogo>().GetComponent<RectTransform>());
		StandIn.Step();
		float start = logo.eulerAngles.z;
		StandIn.Wait(1f);
		Assert.Equal(130f, (logo.eulerAngles.z - start + 360f) % 360f, 1);
	}

	// The movie plays on a loop; the keys nudge, turn and scale it, within limits, and S puts it back.
	[Fact]
	public void TheMenuVideoLoopsAndTheKeysPlaceIt()
	{
		MovieTexture movie = Host.Blank<MovieTexture>("MenuMovie");
		RectTransform video = StandIn.Build(() =>
		{
			GameObject go = Host.Obj("Video", Host.Canvas("Menu").transform, true);
			go.AddComponent<RawImage>().texture = movie;
			go.AddComponent<Welmerio_MenuVideo>();
			return (RectTransform)go.transform;
		});
		StandIn.Step();
		Assert.True(movie.isPlaying);
		Assert.True(movie.loop);
		Vector2 start = video.anchoredPosition;
		foreach (KeyCode key in new[] { KeyCode.W, KeyCode.W, KeyCode.D })
		{
			Input.PressKey(key);
			StandIn.Step();
		}
		Assert.Equal(start + new Vector2(1f, 2f), video.anchoredPosition);
		Input.PressButton("Symbol");
		StandIn.Step();
		Assert.Equal(0.25f, video.eulerAngles.z, 3);
		for (int i = 0; i < 60; i++)
		{
			Input.PressKey(KeyCode.C);
			StandIn.Step();
		}
		Assert.InRange(video.localScale.x, 1.5f, 1.52f);
		Input.PressKey(KeyCode.S);
		StandIn.Step();
		Assert.Equal(start, video.anchoredPosition);
		Assert.Equal(Vector3.one, video.localScale);
		Assert.Equal(0f, video.eulerAngles.z, 3);
		movie.Stop();
		StandIn.Step();
		Assert.True(movie.isPlaying);
		NoErrors();
	}
}

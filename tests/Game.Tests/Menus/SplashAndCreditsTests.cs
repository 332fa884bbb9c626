using UnityEngine;
using Welmerio.Menu;
using Xunit;

// The splash fading its notice before the boot scene, and the credits taking no answer until they have played a while.
public class SplashAndCreditsTests : MenuTest
{
	// Only a Portuguese system gets the Portuguese notice.
	[Theory]
	[InlineData(SystemLanguage.English, "All Rights Reserved")]
	[InlineData(SystemLanguage.Portuguese, "Todos os direitos reservados")]
	[InlineData(SystemLanguage.Swedish, "All Rights Reserved")]
	public void TheSplashFadesItsNoticeThenLoadsTheBootScene(SystemLanguage language, string notice)
	{
		StandIn.SystemLanguage = language;
		try
		{
			Host.Start();
			StandIn.Step();
			Welmerio_CompanyLogo logo = Object.FindObjectOfType<Welmerio_CompanyLogo>();
			Assert.Contains(notice, logo.Message.text);
			Assert.Equal(0f, logo.Cvg.alpha);
			StandIn.Wait(2.5f);
			Assert.Equal(1f, logo.Cvg.alpha);
			StandIn.Wait(5f);
			Assert.InRange(logo.Cvg.alpha, 0.01f, 0.99f);
			Assert.Equal(Host.Splash, Scene);
			StandIn.Wait(1f);
			Assert.Equal("00_START", Scene);
			NoErrors();
		}
		finally
		{
			StandIn.SystemLanguage = SystemLanguage.English;
		}
	}

	// A press before the credits have played four seconds is not kept; cancel then returns as accept does.
	[Fact]
	public void TheCreditsIgnoreAnEarlyPressThenCancelReturns()
	{
		Boot();
		Click("Brightness");
		Click("Credits");
		while (Scene != "O_Credits")
			StandIn.Step();
		StandIn.Wait(3f);
		Assert.Equal(1f, Object.FindObjectOfType<Welmerio_Credits>().Canv.alpha);
		Press("UI-CANCEL", 4f);
		Assert.Equal("O_Credits", Scene);
		Assert.False(Posted("stop_mx_menu_credits"));
		Press("UI-CANCEL", 6f);
		Assert.True(Posted("stop_mx_menu_credits"));
		Assert.Equal("A_Menu", Scene);
		NoErrors();
	}
}

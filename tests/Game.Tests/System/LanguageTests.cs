using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Welmerio.System;
using Xunit;

// The languages: the system's detected at the first run, each shipped language file loaded, the text language switched
// with every label relabelled, and a language file in the game's data folder taking the shipped one's place.
public class LanguageTests : SystemTest
{
	static Welmerio_LanguageDefinition Texts
	{
		get { return Welmerio_SystemManager.Instance.LanguageDefinition; }
	}

	// The first run takes the system's language (English for any other) and shows subtitles unless it is English.
	[Theory]
	[InlineData(SystemLanguage.English, "EN", "Yes", false)]
	[InlineData(SystemLanguage.Portuguese, "BR", "Yes (BR)", true)]
	[InlineData(SystemLanguage.Swedish, "SE", "Yes (SE)", true)]
	[InlineData(SystemLanguage.Spanish, "ES", "Yes (ES)", true)]
	[InlineData(SystemLanguage.German, "EN", "Yes", true)]
	public void TheSystemLanguageChoosesTheLanguageFile(SystemLanguage system, string code, string yes, bool subtitles)
	{
		StandIn.SystemLanguage = system;
		try
		{
			Boot();
		}
		finally
		{
			StandIn.SystemLanguage = SystemLanguage.English;
		}
		Assert.Equal(code, Texts.Language);
		Assert.Equal(code, Profiles.CurrentProfileCfg.SubtitleLanguage.ToString());
		Assert.Equal(subtitles, Profiles.CurrentProfileCfg.ShowSubtitle);
		Assert.Equal(yes, Texts.Game_Options.Yes);
		Assert.NotEmpty(Texts.VoiceOvers.Subtitles);
		Assert.NotEmpty(Texts.IPages.Pages);
		Assert.NotNull(Texts.Game_Tips.ProgressionXVI);
		NoErrors();
	}

	// The options' subtitle language steps to the next language and relabels every text named after an option.
	[Fact]
	public void SwitchingTheTextLanguageRelabelsTheTexts()
	{
		Menu();
		Text label = StandIn.Build(() => Host.Obj("Continue", Find("MainMenuPanel").transform, true).AddComponent<Text>());
		Click("Settings");
		StandIn.Wait(1f);
		Click("SubtitleLanguage");
		Assert.Equal("BR", Texts.Language);
		Assert.Equal(Welmerio_SystemManager.Language.BR, Profiles.CurrentProfileCfg.SubtitleLanguage);
		Assert.Equal("Continue (BR)", label.text);
		Click("SubtitleLanguage");
		Assert.Equal("Continue (SE)", label.text);
		NoErrors();
	}

	// A language file in the game's Data/Lang folder is read before the shipped one; without it the shipped one is read;
	// a language with no file anywhere leaves an empty definition.
	[Fact]
	public void ALanguageFileInTheDataFolderComesFirst()
	{
		Menu();
		string data = Path.Combine(Directory.GetCurrentDirectory(), "Data");
		string file = Path.Combine(data, "Lang", "ES.xml");
		bool made = !Directory.Exists(data);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		try
		{
			File.WriteAllText(file, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "ES.xml")).Replace("<Yes>Yes (ES)</Yes>", "<Yes>Sí</Yes>"));
			Welmerio_SystemManager.Instance.SetTextLanguage(Welmerio_SystemManager.Language.ES);
			Assert.Equal("Sí", Texts.Game_Options.Yes);
		}
		finally
		{
			File.Delete(file);
			if (made)
				Directory.Delete(data, true);
		}
		Welmerio_SystemManager.Instance.SetTextLanguage(Welmerio_SystemManager.Language.ES);
		Assert.Equal("Yes (ES)", Texts.Game_Options.Yes);
		Welmerio_SystemManager.Instance.LoadLanguageFile("DE");
		Assert.Equal("EN", Texts.Language);
		Assert.Null(Texts.Game_Options);
		NoErrors();
	}
}

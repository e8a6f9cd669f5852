/*
 * Covers the first start, where the language screen appears and user.db is created, and a later
 * start that reads the saved language and goes straight to registration.
 */
using System.IO;
using Xunit;

// start, settings database, language
public class StartTests
{
	[Fact]
	public void FirstStartShowsLanguageScreenAndLaterStartDoesNot()
	{
		using (App app = new App())
		{
			string sShown = app.Run("wait 2", "show");
			Assert.Contains("[lrLanguage]", sShown);
			Assert.True(File.Exists(Path.Combine(app.sData, "user.db")));
			// settings saved once from the settings screen: firsttime becomes 0
			app.Run("call settings SelectLanguage 2", "wait 1", "call MenuHandler select 2", "wait 1", "call settings SelectLanguage2 10", "wait 1");
			// Start restarts on the same data, so language 10, saved from the settings screen, has
			// to be read back from the settings database.
			app.Start();
			sShown = app.Run("wait 2", "show");
			Assert.DoesNotContain("[lrLanguage]", sShown);
			Assert.Equal(10, globals.iSettingsLanguage);
			Assert.Contains("[lrRegister]", sShown);
			Assert.Contains("txtTopic: \"Aktivierung\"", sShown);
		}
	}

	[Fact]
	public void SelectLanguageShowsRegisterScreenInThatLanguage()
	{
		using (App app = new App())
		{
			string sShown = app.Run("wait 1", "call settings SelectLanguage 1", "wait 1", "show");
			Assert.Contains("[lrRegister]", sShown);
			Assert.Contains("txtTopic: \"Aktivointi\"", sShown);
			Assert.DoesNotContain("ALIAS NOT FOUND", sShown);
		}
	}
}

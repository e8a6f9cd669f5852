using System.IO;
using UnityEngine;
using Xunit;

// jobs 15-18: statistics, reporting, version check, media upkeep
public class ServiceTests
{
	const string LIC_STATE = "ABCDEFGHIJKLMNOPQRST1234567890"; // no key: the licence state as a refreshed licence leaves it

	[Fact]
	public void StatisticsCountTheCompletedViews()
	{
		using (App app = App.Licensed(5))
		{
			Assert.Contains("txtScaleCap: \"" + parser.Txt("_TIME_FRAME") + "\"", app.Run("show"));
			Assert.Contains("(hidden)", app.Run("get gui_statistics/tglGroup"));
			app.Run("call dbUser LogView 101 1", "call dbUser LogView 102 1", "call dbUser LogView 103 2");
			Assert.Contains("-> 2", app.Run("call dbUser QueryCount 0 4000000000"));
			Assert.Contains("-> 2", app.Run("call dbCompany QueryTotalCount 0 4000000000"));
			Assert.Contains("-> 1", app.Run("call dbUser QueryTotalDays 0 4000000000"));
			Assert.Contains("-> 0", app.Run("call dbCompany QueryCount 0 1"));
			app.Get<dbUser>().dbManager.QueryGeneric("insert into tbl_views values (strftime('%s','now'), 104, 1, 'a'), (strftime('%s','now'), 105, 1, 'b'), (strftime('%s','now'), 106, 1, 'a')");
			Assert.Contains("-> 2", app.Run("call dbUser QueryUserCount 0 4000000000"));
		}
	}

	[Fact]
	public void ViewsAreUploadedToTheReportingServer()
	{
		using (App app = new App(true))
		{
			app.Run("wait 1", "call settings SelectLanguage 2");
			PlayerPrefs.SetString("Reporting", "https://report.vendor.example");
			PlayerPrefs.SetInt("ReportingCheck", globals.GetEpoch() + 86400);
			globals.sSettingsLicCode = LIC_STATE;
			app.Run("call dbUser LogView 101 1", "wait 130");
			Assert.Contains("GET /get_ref/ABCDEFGHIJKLMNOPQRST/" + globals.sSettingsUserCode + "/" + globals.sSettingsUserCode + "/- 200", app.Printed());
			string sUploads = File.ReadAllText(Path.Combine(app.sData, "server", "uploads.log"));
			Assert.Contains(globals.sSettingsUserCode + " {\"ts\":", sUploads);
			Assert.Contains("\"s\":1}", sUploads);
			Assert.True(PlayerPrefs.GetInt("ReportUpload") > 0);
		}
	}

	[Fact]
	public void UpdateIconShowsOnlyForANewerVersion()
	{
		using (App app = new App(true))
		{
			app.Run("wait 130");
			Assert.Contains("(hidden)", app.Run("get upgrade/goUpdateIcon"));
			File.WriteAllText(Path.Combine(app.sData, "server", "latest", "macos.txt"), "3.8.0 www.vendor.example/download");
			app.Start();
			app.Run("wait 130");
			Assert.Contains("(active)", app.Run("get upgrade/goUpdateIcon"));
			app.Run("call upgrade updateClick");
			Assert.Contains("OpenURL: https://www.vendor.example/download", app.Printed());
		}
	}

	[Fact]
	public void NewMediaVersionRemovesOldVideosAndEndImageIsAsked()
	{
		using (App app = new App(true))
		{
			string sVideo = Path.Combine(app.sData, "101.mp4");
			File.WriteAllText(sVideo, "old");
			PlayerPrefs.SetString("media_version", "030600");
			app.Run("wait 1");
			Assert.False(File.Exists(sVideo));
			Assert.Equal("030700", PlayerPrefs.GetString("media_version"));
			File.WriteAllText(sVideo, "new");
			app.Start();
			globals.sSettingsLicCode = LIC_STATE;
			app.Run("wait 205");
			Assert.True(File.Exists(sVideo));
			Assert.Contains("GET /public/logo.php?lic=" + LIC_STATE + " 404", app.Printed());
			Assert.Contains("No end image available", app.Log());
			Assert.False(File.Exists(Path.Combine(app.sData, "img_end.jpg")));
		}
	}
}

/*
 * Checks background services against data the tests set up themselves: view rows written through
 * dbUser or raw SQL, PlayerPrefs entries pointing at a local reporting server, and files under the
 * data folder and its server folder. Long waits such as 120, 130 or 205 seconds let timed checks
 * run. app.Start restarts the program on the same data, so stored state is read again.
 */
using System.IO;
using UnityEngine;
using Xunit;

// statistics, reporting, version check, media upkeep
public class ServiceTests
{
	const string LIC_STATE = "ABCDEFGHIJKLMNOPQRST1234567890"; // no key: the licence state as a refreshed licence leaves it

	// days, total, average and users ("-" when hidden) as the statistics screen shows them
	static string Shown(App app)
	{
		statistics st = app.Get<statistics>();
		return st.txtDays.text + " " + st.txtTotal.text + " " + st.txtAverage.text + " " + (st.txtUsers.gameObject.activeSelf ? st.txtUsers.text : "-");
	}

	[Fact]
	public void StatisticsShowTheCompletedViewsOfTheTimeFrame()
	{
		using (App app = App.Licensed(3))
		{
			app.Run("call dbUser LogView 101 1", "call dbUser LogView 102 1", "call dbUser LogView 103 2");
			// A row dated 40 days back stays outside the default time frame until the six-month
			// toggle is chosen below.
			app.Get<dbUser>().dbManager.QueryGeneric("insert into tbl_views values (strftime('%s','now','-40 days'), 104, 1, 'a')");
			app.Run("call MenuHandler select 5", "wait 0.1");
			Assert.Contains("txtScaleCap: \"" + parser.Txt("_TIME_FRAME") + "\"", app.Run("show"));
			Assert.Contains("(hidden)", app.Run("get gui_statistics/tglGroup"));
			// Only two of the three views logged above are counted. That gives 1 day, 2 views, an
			// average of 2.0 and a hidden user count.
			Assert.Equal("1 2 2.0 -", Shown(app));
			// company: users too, the views logged here under this user's key
			app.Get<dbUser>().dbManager.QueryGeneric("insert into tbl_views values (strftime('%s','now'), 105, 1, 'b'), (strftime('%s','now'), 106, 1, 'a')");
			app.Run("set gui_statistics/tglOwn off", "set gui_statistics/tglCompany on", "wait 0.1");
			// With two more rows for today, the total rises to 4 on the same single day, and a
			// user count of 3 becomes visible.
			Assert.Equal("1 4 4.0 3", Shown(app));
			app.Run("set statistics/ifBegin 1.1.2020", "set statistics/ifEnd 31.12.2020", "call statistics Search");
			// A range lying wholly in the past holds none of the rows, so every figure is 0.
			Assert.Equal("0 0 0 0", Shown(app));
			// 6 months reach the view of 40 days ago; a From that is not a date leaves what is shown
			app.Run("set statistics/tgl7d off", "set statistics/tgl6m on", "wait 0.1", "set statistics/ifBegin abc", "call statistics Search");
			// Five views over two days give an average of 2.5. The invalid From leaves the
			// six-month frame in force.
			Assert.Equal("2 5 2.5 3", Shown(app));
		}
	}

	[Fact]
	public void ViewsAreUploadedToTheReportingServer()
	{
		using (App app = new App(true))
		{
			app.Run("wait 1", "call settings SelectLanguage 2");
			// a reporting server that answers with an empty body: asked again two minutes later
			PlayerPrefs.SetString("Reporting", "https://report.vendor.example/public/departments.php?");
			// The scheduled reporting check is pushed a day ahead of now.
			PlayerPrefs.SetInt("ReportingCheck", globals.GetEpoch() + 86400);
			globals.sSettingsLicCode = LIC_STATE;
			app.Run("call dbUser LogView 101 1", "wait 130");
			Assert.Contains("LastView failed!:", app.Log());
			PlayerPrefs.SetString("Reporting", "https://report.vendor.example");
			app.Run("wait 120");
			// The licence part of the request path is the first twenty characters of LIC_STATE.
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
			// A newer version is written for the local server to report, and the program restarts
			// so the next check reads it.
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
			// An older stored media version makes the first start delete the cached video and
			// store 030700.
			PlayerPrefs.SetString("media_version", "030600");
			app.Run("wait 1");
			Assert.False(File.Exists(sVideo));
			Assert.Equal("030700", PlayerPrefs.GetString("media_version"));
			File.WriteAllText(sVideo, "new");
			app.Start();
			globals.sSettingsLicCode = LIC_STATE;
			// After the restart the new video is kept, because the stored version now matches. The
			// 404 answer to the logo request leaves no end image file.
			app.Run("wait 205");
			Assert.True(File.Exists(sVideo));
			Assert.Contains("GET /public/logo.php?lic=" + LIC_STATE + " 404", app.Printed());
			Assert.Contains("No end image available", app.Log());
			Assert.False(File.Exists(Path.Combine(app.sData, "img_end.jpg")));
		}
	}
}

/*
 * drives the started program with App's text commands and checks what follows in the scripts'
 * statics, the scene's components, the user database and the printed output. Each test opens an
 * App already past the licence on one screen, some with the local server so that downloads can
 * succeed, and disposes it at the end. A call of app.Start inside a test restarts the scripts on
 * the same data folder with the statics reset, so a value still seen after it was read back from
 * storage.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// settings, programs, favourites, exercise player, help
public class ExerciseTests
{
	/// <summary>
	/// counts tbl_views rows with the given status; count(*) always yields one row, so rows[0]
	/// exists even when nothing matched
	/// </summary>
	static int Views(App app, int iStatus)
	{
		return (int)app.Get<dbUser>().dbManager.QueryGeneric("select count(*) as n from tbl_views where status = " + iStatus).rows[0]["n"];
	}

	/// <summary>
	/// the settings row's volume, in thousandths of the slider: a slider at 0.4 reads 400
	/// </summary>
	static int Volume(App app)
	{
		return (int)app.Get<dbUser>().dbManager.QueryGeneric("select volume from tbl_settings").rows[0]["volume"];
	}

	[Fact]
	public void SettingsAreSavedAndShownAgainAtTheNextStart()
	{
		using (App app = App.Licensed(2))
		{
			// SettingOwnTimes keeps the last ticked own time ticked
			app.Run("set settings/tglTimingOwn3 on", "wait 0.1", "set settings/tglTimingOwn1 off", "wait 0.1");
			// with own time 1 off, own time 3 is the only one still ticked and may not be
			// unticked; once own time 5 is ticked, 3 is clickable again
			Assert.Contains("(not clickable)", app.Run("get SettingOwnTimes/tglOwnTime3"));
			app.Run("set settings/tglTimingOwn5 on", "wait 0.1");
			Assert.DoesNotContain("(not clickable)", app.Run("get settings/tglTimingOwn3"));
			app.Run("set settings/tglTiming60 off", "set settings/tglTiming30 on", "call settings SettingsChange");
			app.Run("set settings/txtTimingBegin 7.30", "set settings/txtTimingEnd 25.00", "wait 1");
			Assert.Equal("7.30", globals.sSettingsTimingBegin);
			// an end of 25.00 is not taken, so the end stays 17.00 while the begin takes 7.30
			Assert.Equal("17.00", globals.sSettingsTimingEnd);
			// the restart puts the statics back to their first values, so the 30 and 7.30 seen
			// after it come from the saved settings
			app.Start();
			app.Run("wait 1", "call MenuHandler select 2", "wait 1");
			Assert.Equal(30, globals.iSettingsTiming);
			Assert.Contains("on", app.Run("get settings/tglTiming30"));
			Assert.Contains("\"7.30\"", app.Run("get settings/txtTimingBegin"));
			app.Run("call settings changeEmail", "wait 1");
			Assert.Contains("[lrRegister]", app.Run("show"));
		}
	}

	[Fact]
	public void ProgramsListTheGroupAndDownloadItsVideos()
	{
		using (App app = App.Licensed(3, true))
		{
			app.Run("call exloader LoadImages 2", "call exloader hoverButtonsOn 3");
			Assert.Contains("\"" + parser.Txt("EX_201") + "\"", app.Run("get ExLabel1"));
			// group 2 has 15 entries in the catalogue, so a sixteenth button has nothing to show
			Assert.Contains("(hidden)", app.Run("get exButton16"));
			Assert.Equal(203, globals.iSelectedVideo);
			Assert.Contains("(active)", app.Run("get exButton3Play"));
			app.Run("wait 0.1");
			Assert.Equal("exGuideImage_Sit_Stand", app.Get<exinstructions>().imgTarget.sprite.name);
			downloadIconHandler dihFirst = app.Get<exloader>().exButton1.GetComponent<downloadIconHandler>();
			// clicking the first exercise downloads the whole group: the first button shows its
			// progress from 0% and the fifteenth waits with its arrow
			app.Run("call exloader exClick 1");
			Assert.True(dihFirst.goDownload.activeSelf);
			Assert.Equal("0%", dihFirst.txtPercentage.text);
			Assert.True(app.Get<exloader>().exButton15.GetComponent<downloadIconHandler>().goArrow.activeSelf);
			app.Run("wait 60");
			Assert.False(dihFirst.goDownload.activeSelf);
			// 201 to 213 and 216 make 14 files named 2*.mp4; 1999, the group's fifteenth entry,
			// does not match the pattern
			Assert.Equal(14, Directory.GetFiles(app.sData, "2*.mp4").Length);
			// the local server printed its request for 216 under the data path for 3.7
			Assert.Contains("GET /data/3.7/216_", app.Printed());
			Assert.Contains("(hidden)", app.Run("get imgDownload1"));
			app.Run("call exloader ScrollReset", "call exloader ShowFavourites False");
			Assert.True(globals.bFavouritesView);
			Assert.Contains("(hidden)", app.Run("get exButton1"));
		}
	}

	[Fact]
	public void FavouriteIsAddedShownAndRemoved()
	{
		using (App app = App.Licensed(3))
		{
			app.Run("call exloader hoverButtonsOn 2");
			Assert.Contains("(active)", app.Run("get exButton2Fav"));
			// the hovered second button's exercise, 102, is added, and its favourite button turns
			// into the remove button
			app.Run("call favourites FavAddSelected", "wait 1");
			Assert.Contains("(active)", app.Run("get exButton2RmFav"));
			Assert.Contains("(hidden)", app.Run("get exButton2Fav"));
			app.Run("call exloader hoverButtonsOff");
			Assert.Contains("(hidden)", app.Run("get exButton2RmFav"));
			app.Run("call exloader ShowFavourites False");
			Assert.Contains("\"" + parser.Txt("EX_102") + "\" (active)", app.Run("get ExLabel1"));
			// a language change in the favourites view translates the hover labels too
			app.Run("call settings SelectLanguage2 1", "wait 0.1");
			Assert.Contains("\"" + parser.Txt("_START_VIDEO").ToUpper() + "\"", app.Run("get exButtonPlayLabel1"));
			Assert.Equal("102", app.Get<dbUser>().dbManager.QueryGeneric("select favourites from tbl_settings").rows[0]["favourites"]);
			// FavSelected on the selected exercise, already a favourite, removes it, and the
			// refreshed view is left empty
			app.Run("call favourites FavSelected", "call exloader RefreshFavourites", "wait 1");
			Assert.Equal(0, globals.iFavCount);
			Assert.Contains("(hidden)", app.Run("get exButton1"));
		}
	}

	[Fact]
	public void PlayManyPlaysThreeRandomExercisesAndLogsTheirViews()
	{
		using (App app = App.Licensed(4, true))
		{
			int iFirst = globals.iSelectedVideo;
			Assert.Contains(iFirst, globals.iRandomPool);
			app.Run("call gui_play_multiple Right", "call gui_play_multiple Play", "call MenuHandler select 7", "call vplayer SetPlayerState 1");
			Assert.Contains("(active)", app.Run("get vplayer/goDownloading"));
			app.Run("wait 20");
			// one view with status 1 is logged for each of the three exercises played
			Assert.Equal(3, Views(app, 1));
			Assert.True(File.Exists(Path.Combine(app.sData, iFirst + ".mp4")));
			Assert.False(app.Get<vplayer>().player.isPlaying);
			// the volume is kept in the settings row and put back at the next start
			app.Run("call vplayer SetPlayerState 1", "set volume/AudioSlider 0.4", "call volume SetVolumeBySlider", "wait 1");
			Assert.Equal(400, Volume(app));
			app.Start();
			app.Run("wait 1", "call MenuHandler select 7", "wait 1");
			Assert.Contains(": 0.4 ", app.Run("get volume/AudioSlider"));
			app.Run("call vplayer SetPlayerState 1", "wait 3");
			Assert.Equal(400, Volume(app));
			app.Run("set volume/tglMute on", "call volume MuteClick", "wait 1");
			Assert.Contains(": on ", app.Run("get volume/tglMute"));
			Assert.True(globals.bMute);
			// muting takes the speech source's volume to 0
			Assert.Equal(0f, app.Get<volume>().aSourceSpeak.volume);
		}
	}

	[Fact]
	public void HelpVideoPlaysWithSubtitlesFromTheSrtDatabase()
	{
		using (App app = App.Licensed(6, true))
		{
			string sHelp1 = "\"" + parser.Txt("_HELP_1") + "\"";
			Assert.Contains(sHelp1, app.Run("get translator_help/txtHelp1"));
			// more than 200 rows for the language
			app.Get<dbSrt>().dbManager.QueryGeneric("with recursive c(x) as (select 1 union all select x + 1 from c where x < 200) "
				+ "insert into tbl_srt select 0, 2, 100000 + x, 100001 + x, 'late' from c");
			// downloaded in about 1 s, then the shipped subtitles: _HELP_1 for 1.2 s, then _HELP_2
			app.Run("call helpPlayer SetPlayerState 1", "wait 1.75");
			// the help video is saved in the data folder under this name before its subtitles show
			Assert.True(File.Exists(Path.Combine(app.sData, "002_high.mp4")));
			Assert.Contains(sHelp1, app.Run("get helpPlayer/txtSrt"));
			app.Run("wait 1");
			Assert.Contains("\"" + parser.Txt("_HELP_2") + "\"", app.Run("get helpPlayer/txtSrt"));
			app.Run("set helpPlayer/sldVolume 0.5", "call helpPlayer SaveVolume", "wait 5");
			// the help player's volume is kept in PlayerPrefs in thousandths: 0.5 reads 500
			Assert.Equal(500, PlayerPrefs.GetInt("HelpVolume"));
			Assert.Contains("\"\"", app.Run("get helpPlayer/txtSrt"));
			Assert.Contains("(active)", app.Run("get helpPlayer/goText"));
			// after a switch to language 1 the help text differs, and the replayed video shows
			// that language's _HELP_1
			app.Run("call settings SelectLanguage2 1", "call helpPlayer SetPlayerState 1", "wait 1.75");
			Assert.NotEqual(sHelp1, "\"" + parser.Txt("_HELP_1") + "\"");
			Assert.Contains("\"" + parser.Txt("_HELP_1") + "\"", app.Run("get helpPlayer/txtSrt"));
		}
	}
}

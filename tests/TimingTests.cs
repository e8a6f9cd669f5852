/*
 * Checks reminder notifications around losing and regaining focus, the timing screen's repeated
 * nudges and the quit dialog. It reads the plugin calls that App records as printed text.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// timing and reminders, quit
public class TimingTests
{
	[Fact]
	public void RemindersAreSetWhenAwayClearedOnReturnAndTimingShownAfterNineMinutes()
	{
		using (App app = App.Licensed(4))
		{
			app.Run("call gui_play_multiple Left", "call gui_move_reminder Right");
			Assert.Contains("\"5\"", app.Run("get gui_play_multiple/txtAmount"));
			Assert.Contains("\"20 " + parser.Txt("_SKIP_MIN") + "\"", app.Run("get gui_move_reminder/txtAmount"));
			globals.sSettingsTimingBegin = "0.00";
			globals.sSettingsTimingEnd = "23.59";
			// The timing window spans the whole day, and 127 sets the seven low bits of the day
			// mask, so the schedule allows a reminder at any time.
			globals.iSettingsDayMask = 127;
			app.Run("focus off");
			// One hour is expected, with 3599 allowed for a second lost between computing and
			// printing.
			Assert.Matches(@"Notify\((3599|3600), 2\)", app.Printed());
			app.Run("focus on", "call timing Delay", "focus off", "call MenuHandler select 3");
			Assert.Contains("plugintest: Minimize()", app.Printed());
			Assert.Matches(@"Notify\(1200, 2\)", app.Printed());
			// The private suspend time is moved ten minutes back, so the return counts as an
			// absence longer than nine minutes.
			typeof(notifications).GetField("dtSuspendTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(app.Get<notifications>(), DateTime.Now.AddMinutes(-10));
			int iClears = app.Printed().Split("NotifyClear").Length;
			app.Run("focus on");
			Assert.Equal(iClears + 1, app.Printed().Split("NotifyClear").Length);
			Assert.Equal(4, globals.iProgramState);
			// the toast nudges every 10 s until the timing screen is left
			app.Run("wait 1");
			// Split returns one piece more than there are matches, so 2 means one nudge and 3
			// means two.
			Assert.Equal(2, app.Printed().Split("NotifyEn()").Length);
			app.Run("wait 10");
			Assert.Equal(3, app.Printed().Split("NotifyEn()").Length);
			app.Run("call MenuHandler select 3", "wait 20");
			Assert.Equal(3, app.Printed().Split("NotifyEn()").Length);
			app.Run("call timing SkipNow");
		}
	}

	[Fact]
	public void QuitAsksFirstThenQuits()
	{
		using (App app = App.Licensed(4))
		{
			Assert.Equal("quit asked, the program goes on\n", app.Run("quit"));
			Assert.Contains("(active)", app.Run("get dialog/goDialog"));
			app.Run("call dialog Back");
			Assert.Contains("(hidden)", app.Run("get dialog/goDialog"));
			app.Run("call MenuHandler StartExitCounter 2", "wait 3");
			Assert.Contains("(active)", app.Run("get dialog/goDialog"));
			globals.iPositivePos = 7;
			app.Run("call dialog Close");
			// Closing the dialog ends the program with state 11 and saves PositivePos into
			// playerprefs.json.
			Assert.True(Engine.bQuit);
			Assert.Equal(11, globals.iProgramState);
			Assert.Contains("\"PositivePos\":7", System.IO.File.ReadAllText(System.IO.Path.Combine(app.sData, "playerprefs.json")));
		}
	}
}

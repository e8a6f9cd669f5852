/*
 * checks the scripts' rules one at a time, mostly by setting statics directly and calling methods
 * or commands on a program opened past the licence. Reminders are read back from the printed log
 * of the native plugin's calls, turned into moments from each Notify delay, and tested against the
 * window, the day mask, the own times and the cap. Other tests call the validators, the catalogue
 * and random pool methods, the favourites list and the parser, and restart the program to see what
 * the settings row keeps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

// the app's rules: reminder times, time and licence key checks, e-mail check, catalogue and
// random pool, favourites, settings masks, the settings migration, the texts' parser, a failed download
public class RuleTests
{
	// the moment of each reminder that losing focus schedules (each is notified twice, a minute apart),
	// then focus back, which clears them
	static List<DateTime> Reminders(App app)
	{
		// counts taken before losing focus, so only the calls that focus off adds are read below
		int iNotes = Regex.Matches(app.Printed(), @"plugintest: Notify\(").Count;
		int iClears = Regex.Matches(app.Printed(), @"plugintest: NotifyClear\(\)").Count;
		DateTime dtFocus = DateTime.Now;
		app.Run("focus off");
		// each reminder's delay in seconds from losing focus, the first Notify argument
		MatchCollection mc = Regex.Matches(app.Printed(), @"plugintest: Notify\((\d+), 2\)");
		// the calls come in pairs, the second a minute after the first, so the number of new ones
		// is even
		Assert.True(0 == (mc.Count - iNotes) % 2);
		List<DateTime> lWhen = new List<DateTime>();
		for (int i = iNotes; i < mc.Count; i += 2)
		{
			int iDelay = int.Parse(mc[i].Groups[1].Value);
			Assert.Equal(iDelay + 60, int.Parse(mc[i + 1].Groups[1].Value));
			// the moment is the delay added to the time taken just before focus was lost
			lWhen.Add(dtFocus.AddSeconds(iDelay));
		}
		app.Run("focus on");
		// focus back clears the notifications exactly once
		Assert.Equal(iClears + 1, Regex.Matches(app.Printed(), @"plugintest: NotifyClear\(\)").Count);
		return lWhen;
	}

	static int DayBit(DateTime dt)
	{
		// Monday is bit 1 and Sunday bit 64: Sunday's DayOfWeek 0 gives (0 + 6) % 7 = 6, Tuesday's
		// 2 gives 1 and so bit 2
		return 1 << (((int)dt.DayOfWeek + 6) % 7);
	}

	// the minute of the day the reminder falls on, within the second that the delay's rounding loses
	static bool InWindow(DateTime dtWhen, int iBegin, int iEnd)
	{
		foreach (DateTime dt in new[] { dtWhen, dtWhen.AddSeconds(2) })
		{
			int iMinute = dt.Hour * 60 + dt.Minute;
			// a begin after the end wraps past midnight: for 22.00-2.00, 0.30 is minute 30, below
			// 1320 but at most 120, so inside
			if (iBegin <= iEnd ? iMinute >= iBegin && iMinute <= iEnd : iMinute >= iBegin || iMinute <= iEnd)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// sets the reminder statics directly; the next focus off reads them
	/// </summary>
	static void SetTiming(int iTiming, string sBegin, string sEnd, int iDayMask)
	{
		globals.iSettingsTiming = iTiming;
		globals.sSettingsTimingBegin = sBegin;
		globals.sSettingsTimingEnd = sEnd;
		globals.iSettingsDayMask = iDayMask;
	}

	[Fact]
	public void IntervalRemindersKeepToTheWindowAndTheDays()
	{
		using (App app = App.Licensed(4))
		{
			// 9.00-12.00 hourly on Tuesdays, Thursdays and Saturdays: at least two of them are whole days
			// of the coming week, each with at least 3 reminders; at most 4 days, 4 each
			SetTiming(60, "9.00", "12.00", 2 | 8 | 32);
			List<DateTime> lWhen = Reminders(app);
			// in DayBit's bits 2 | 8 | 32 are Tuesday, Thursday and Saturday
			Assert.InRange(lWhen.Count, 6, 16);
			foreach (DateTime dt in lWhen)
			{
				Assert.True(InWindow(dt, 9 * 60, 12 * 60), dt.ToString("ddd HH:mm:ss"));
				Assert.True((DayBit(dt) & (2 | 8 | 32)) > 0 || (DayBit(dt.AddSeconds(2)) & (2 | 8 | 32)) > 0, dt.ToString("ddd HH:mm:ss"));
			}
			// overnight 22.00-2.00 every day: 22, 23, 0 and 1 o'clock of each of the 6 whole nights at least
			SetTiming(60, "22.00", "2.00", 127);
			lWhen = Reminders(app);
			// 24 is six nights times 4 reminders; 64 is the cap the next test shows
			Assert.InRange(lWhen.Count, 24, 64);
			foreach (DateTime dt in lWhen)
			{
				Assert.True(InWindow(dt, 22 * 60, 2 * 60), dt.ToString("ddd HH:mm:ss"));
			}
			// no day chosen, reminders off, or not yet past the licence: none
			SetTiming(60, "0.00", "23.59", 0);
			Assert.Empty(Reminders(app));
			SetTiming(0, "0.00", "23.59", 127);
			Assert.Empty(Reminders(app));
			SetTiming(60, "0.00", "23.59", 127);
			globals.iProgramState = 1;
			Assert.Empty(Reminders(app));
		}
	}

	[Fact]
	public void ReminderIntervalIsCappedAt64()
	{
		using (App app = App.Licensed(4))
		{
			// every 30 minutes all day, every day: the week would hold 336, only the first 64 are set
			SetTiming(30, "0.00", "23.59", 127);
			DateTime dtNow = DateTime.Now;
			List<DateTime> lWhen = Reminders(app);
			Assert.Equal(64, lWhen.Count);
			for (int i = 0; i < 64; i++)
			{
				// the i-th reminder falls (i + 1) half-hours after now, so the 64th lies 32 hours
				// ahead
				Assert.Equal(i + 1, (int)Math.Round((lWhen[i] - dtNow).TotalMinutes / 30));
			}
		}
	}

	[Fact]
	public void OwnTimesRemindAtThoseTimesOnTheChosenDaysOfTheWeek()
	{
		using (App app = App.Licensed(4))
		{
			DateTime dtNow = DateTime.Now;
			DateTime dtTime1 = dtNow.AddHours(3);
			DateTime dtTime2 = dtNow.AddHours(5);
			DateTime dtTime3 = dtNow.AddHours(-3);
			// own times 1 and 3 on (2 is off), the day after tomorrow left out; the window does not apply
			SetTiming(99999, "3.00", "3.01", 127 & ~DayBit(dtNow.AddDays(2)));
			globals.iSettingsTimingOwn = 1 | 4;
			// own time 1 is written with a dot and time 3 with a colon, so both forms must be read
			globals.sSettingsOwnTime1 = dtTime1.ToString("H.mm");
			globals.sSettingsOwnTime2 = dtTime2.ToString("H:mm");
			globals.sSettingsOwnTime3 = dtTime3.ToString("H:mm");
			List<DateTime> lExpected = new List<DateTime>();
			foreach (DateTime dtTime in new[] { dtTime1, dtTime3 })
			{
				for (int i = 0; i < 7; i++)
				{
					// each own time's moment on each of the next 7 days, kept only if still ahead
					// and its day is in the mask
					DateTime dtWhen = dtNow.Date.AddDays(i).AddHours(dtTime.Hour).AddMinutes(dtTime.Minute);
					if (dtWhen > dtNow && (DayBit(dtWhen) & globals.iSettingsDayMask) > 0)
					{
						lExpected.Add(dtWhen);
					}
				}
			}
			// printed delays land seconds off the minute, so each moment is rounded to the nearest
			// minute before comparing
			List<DateTime> lWhen = Reminders(app).ConvertAll(dt => new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0).AddMinutes(dt.Second >= 30 ? 1 : 0));
			lExpected.Sort();
			lWhen.Sort();
			Assert.Equal(lExpected, lWhen);
		}
	}

	[Fact]
	public void TimeValidateAcceptsOnlyHourDotOrColonTwoDigitMinutes()
	{
		using (App app = App.Licensed(2))
		{
			validator val = app.Get<validator>();
			foreach (string sTime in new[] { "8.00", "23:59", "0.00", "08.05" })
			{
				Assert.True(val.TimeValidate(sTime), sTime);
			}
			foreach (string sTime in new[] { "24.00", "8.60", "8.5", "8", "a.00", "8.0a", "8.00.00", "-1.00", "" })
			{
				Assert.False(val.TimeValidate(sTime), sTime);
			}
			// typed into the begin field: a refused time is not taken, even when the settings change, an accepted one is
			app.Run("set settings/txtTimingBegin 8.60", "wait 0.1", "call settings SettingsChange");
			// 8.00 is the begin the first start put into the settings row
			Assert.Equal("8.00", globals.sSettingsTimingBegin);
			app.Run("set settings/txtTimingBegin 7:30", "wait 0.1");
			Assert.Equal("7:30", globals.sSettingsTimingBegin);
		}
	}

	[Fact]
	public void LicenceKeysOfWrongLengthOrWrongCheckDigitsAreRefused()
	{
		// 20 id, 5 days, 5 check digits that are never an MD5's upper-case hex
		string sWrong = "ABCDEFGHIJ0123456789" + "20000" + "ZZZZZ";
		using (App app = App.Licensed(8))
		{
			// empty, 29 and 31 characters, wrong check digits, and a letter in the days part all
			// give default(DateTime)
			foreach (string sCode in new[] { "", sWrong.Substring(1), sWrong + "0", sWrong, "ABCDEFGHIJ0123456789" + "2000X" + "ZZZZZ" })
			{
				Assert.Equal(default(DateTime), globals.LicenceValidate(sCode));
			}
			license lic = app.Get<license>();
			foreach (string sCode in new[] { sWrong.Substring(1), sWrong })
			{
				// the date and the ticks are set beforehand so that the test sees Validate clear
				// them
				globals.dtLicenceValid = DateTime.Now.AddDays(100);
				lic.tglOk.isOn = true;
				lic.btnAccept.interactable = true;
				lic.tglOkSettings.isOn = true;
				app.Run("set license/tglTermsAccept on", "set license/txtLicKey " + sCode, "call license Validate");
				Assert.False(lic.tglOk.isOn, sCode);
				Assert.Equal(default(DateTime), globals.dtLicenceValid);
				Assert.Equal("", globals.sSettingsLicCode);
				globals.dtLicenceValid = DateTime.Now.AddDays(100);
				app.Run("set license/txtLicKeySettings " + sCode, "call license ValidateSettings");
				Assert.False(lic.tglOkSettings.isOn, sCode);
				Assert.Equal(default(DateTime), globals.dtLicenceValid);
			}
			// after the refused keys the accept button is left disabled
			Assert.False(lic.btnAccept.interactable);
		}
	}

	[Fact]
	public void EmailCheckShowsConfirmOnlyForAnAddress()
	{
		using (App app = new App())
		{
			app.Run("wait 1", "call settings SelectLanguage 2", "wait 1");
			register reg = app.Get<register>();
			foreach (string sEmail in new[] { "user@example.com", "user@example", "user.example.com", "us er@example.com", "" })
			{
				app.Run("set register/inputEmail " + sEmail, "call register EmailCheck");
				// only the complete address enables confirming; no dot after the @, no @, a space
				// or nothing leave it off
				bool bGood = "user@example.com" == sEmail;
				Assert.Equal(bGood, reg.tglEmailOk.isOn);
				Assert.Equal(bGood, reg.goButtonEmailConfirm.activeSelf);
			}
		}
	}

	[Fact]
	public void CatalogueGroupsAndRandomPoolFollowTheSettings()
	{
		using (App app = App.Licensed(3))
		{
			List<int> lGroup2 = new List<int>();
			for (int i = 1; i <= 15; i++)
			{
				lGroup2.Add(globals.GetExNumberSub(2, i));
			}
			// group 2 in catalogue order: 214 and 215 are not there, while 1999 is
			Assert.Equal(new[] { 201, 202, 203, 204, 205, 206, 207, 208, 209, 210, 211, 212, 213, 216, 1999 }, lGroup2);
			Assert.True(globals.CheckReleaseSchedule(216));
			// 216 is already released and 214 is not
			Assert.False(globals.CheckReleaseSchedule(214));
			// positions from the type table: 201 sitting only, 202 standing only
			Assert.Equal(3, globals.GetExType(203));
			// the private type table is changed in place through reflection
			int[] iTypes = (int[])typeof(globals).GetField("iExTypes", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			iTypes[201] = 1;
			iTypes[202] = 2;
			// keyed by iRandomSettings: 4 leaves out 202, the standing-only one, 8 leaves out 201,
			// the sitting-only one, and 12 keeps both; 1999 is in no pool
			Dictionary<int, int[]> dPools = new Dictionary<int, int[]>
			{
				{ 2, new[] { 201, 202, 203, 204, 205, 206, 207, 208, 209, 210, 211, 212, 213, 216 } },
				{ 2 + 4, new[] { 201, 203, 204, 205, 206, 207, 208, 209, 210, 211, 212, 213, 216 } },
				{ 2 + 8, new[] { 202, 203, 204, 205, 206, 207, 208, 209, 210, 211, 212, 213, 216 } },
				{ 2 + 12, new[] { 201, 202, 203, 204, 205, 206, 207, 208, 209, 210, 211, 212, 213, 216 } },
			};
			globals.iSettingsRandomGroups = 2;
			foreach (KeyValuePair<int, int[]> kv in dPools)
			{
				globals.iRandomSettings = kv.Key;
				globals.initRandomPool();
				int[] iPool = (int[])globals.iRandomPool.Clone();
				Array.Sort(iPool);
				Assert.Equal(kv.Value, iPool);
			}
			// groups 1 and 13 by their bits
			globals.iRandomSettings = 2;
			// group g is bit 1 << (g - 1): 1 is group 1 and 4096 group 13
			globals.iSettingsRandomGroups = 1 | 4096;
			globals.initRandomPool();
			// 12 exercises of group 1 and 4 of group 13
			Assert.Equal(12 + 4, globals.iRandomPool.Length);
			Assert.All(globals.iRandomPool, i => Assert.True(i / 100 == 1 || i / 100 == 13, i.ToString()));
			// favourites, whatever the groups; the position is kept inside the pool and wraps
			app.Run("call favourites AddFav 305", "call favourites AddFav 101", "call favourites AddFav 1203");
			globals.iRandomSettings = 1;
			// a position of 7 is past the three favourites and comes back as 1
			globals.iRandomPos = 7;
			globals.initRandomPool();
			Assert.Equal(1, globals.iRandomPos);
			List<int> lPlayed = new List<int>();
			for (int i = 0; i < 4; i++)
			{
				// four draws: the first three give each favourite once, the fourth repeats the
				// first, and the position moves from 1 to 2
				lPlayed.Add(globals.GetRandomVideo());
			}
			List<int> lFirst = lPlayed.GetRange(0, 3);
			lFirst.Sort();
			Assert.Equal(new[] { 101, 305, 1203 }, lFirst);
			Assert.Equal(lPlayed[0], lPlayed[3]);
			Assert.Equal(2, globals.iRandomPos);
		}
	}

	[Fact]
	public void FavouritesAreUniqueAtMost50ShiftOnRemovalAndAreKept()
	{
		using (App app = App.Licensed(3))
		{
			app.Run("call favourites AddFav 101", "call favourites AddFav 101", "call favourites AddFav 102", "call favourites AddFav 103");
			// the second 101 is not added again
			Assert.Equal(3, globals.iFavCount);
			app.Run("call favourites RmFav 102", "call favourites RmFav 999");
			Assert.Equal(2, globals.iFavCount);
			// removing 102 shifts 103 down; removing 999, not in the list, changes nothing
			Assert.Equal(new[] { 101, 103 }, globals.iFavourites[..2]);
			for (int i = 1; i <= 60; i++)
			{
				app.Get<favourites>().AddFav(1000 + i);
			}
			// with 2 already in, 1001 to 1048 fill the 50 places and 1049 to 1060 are refused
			Assert.Equal(50, globals.iFavCount);
			Assert.Equal(1048, globals.iFavourites[49]);
			Assert.False(app.Get<favourites>().isFav(1049));
			app.Run("call favourites RmFav 101", "call favourites AddFav 1049", "wait 0.1");
			// removing 101 shifts the rest down one place and frees the last for 1049
			Assert.Equal(new[] { 103, 1001 }, globals.iFavourites[..2]);
			Assert.Equal(1049, globals.iFavourites[49]);
			// the column holds the ids joined by colons in list order
			string sSaved = (string)app.Get<dbUser>().dbManager.QueryGeneric("select favourites from tbl_settings").rows[0]["favourites"];
			Assert.StartsWith("103:1001:1002:", sSaved);
			Assert.EndsWith(":1048:1049", sSaved);
			app.Start();
			app.Run("wait 1");
			Assert.Equal(50, globals.iFavCount);
			Assert.Equal(new[] { 103, 1001 }, globals.iFavourites[..2]);
			Assert.Equal(1049, globals.iFavourites[49]);
		}
	}

	[Fact]
	public void SettingsMasksAreSavedAndShownAgain()
	{
		using (App app = App.Licensed(2))
		{
			app.Run("set settings/tglTimingDay1 off", "set settings/tglTimingDay6 on", "set settings/tglRandomGroup3 on",
				"set settings/tglRandomSitting on", "set settings/tglTimingOwn on", "set settings/tglTimingOwn2 on",
				"set settings/tglTimingOwn1 off", "set settings/txtTimingOwn2 7.45", "call settings SettingsChange", "wait 0.1");
			app.Start();
			app.Run("wait 1");
			settings set = app.Get<settings>();
			// the first-start mask 31 loses bit 1 and gains bit 32
			Assert.Equal(2 | 4 | 8 | 16 | 32, globals.iSettingsDayMask);
			// group 3 adds bit 4 to the group 1 already chosen
			Assert.Equal(1 | 4, globals.iSettingsRandomGroups);
			Assert.Equal(2 + 4, globals.iRandomSettings);
			// the own-times toggle is kept as timing 99999, and own time 2 alone as mask 2
			Assert.Equal(99999, globals.iSettingsTiming);
			Assert.Equal(2, globals.iSettingsTimingOwn);
			Assert.Equal("7.45", globals.sSettingsOwnTime2);
			Assert.False(set.tglTimingDay1.isOn);
			Assert.True(set.tglTimingDay5.isOn && set.tglTimingDay6.isOn && !set.tglTimingDay7.isOn);
			Assert.True(set.tglRandomGroup1.isOn && !set.tglRandomGroup2.isOn && set.tglRandomGroup3.isOn);
			Assert.True(set.tglRandomSitting.isOn && !set.tglRandomStanding.isOn);
			Assert.True(set.tglTimingOwn.isOn && !set.tglTiming60.isOn);
			Assert.True(!set.tglTimingOwn1.isOn && set.tglTimingOwn2.isOn);
			Assert.Equal("7.45", set.txtTimingOwn2.text);
		}
	}

	[Fact]
	public void FirstStartMigratesTheSettingsRowOnce()
	{
		using (App app = new App())
		{
			app.Run("wait 1");
			SimpleSQL.SimpleDataRow row = app.Get<dbUser>().dbManager.QueryGeneric("select timing_start, timing_end, timing_mask, notification_sound, meeting from tbl_settings").rows[0];
			Assert.Equal("8.00", row["timing_start"]);
			Assert.Equal("17.00", row["timing_end"]);
			// 31 is Monday to Friday in DayBit's bits
			Assert.Equal(31, row["timing_mask"]);
			Assert.Equal(1, row["notification_sound"]);
			Assert.Equal(0, row["meeting"]);
			Assert.Equal("8.00", globals.sSettingsTimingBegin);
			Assert.Equal(31, globals.iSettingsDayMask);
			// a later start reads the columns as they are and does not set them again
			app.Get<dbUser>().dbManager.QueryGeneric("update tbl_settings set timing_start = '6.15', timing_mask = 5");
			app.Start();
			app.Run("wait 1");
			Assert.Equal("6.15", globals.sSettingsTimingBegin);
			Assert.Equal(5, globals.iSettingsDayMask);
		}
	}

	[Fact]
	public void ParserSkipsMalformedRowsAndAnswersMissingAliases()
	{
		string sFile = Path.Combine(AppContext.BaseDirectory, "Resources", "Sentences", "da.csv");
		string sOriginal = File.ReadAllText(sFile);
		try
		{
			// four rows go in front of the shipped texts: one with two fields, one with four, and
			// one alias twice
			File.WriteAllText(sFile, "\"_RULE_TWO\",\"two parts\"\n\"_RULE_FOUR\",\"a\",\"b\",\"c\"\n\"_RULE_OK\",\"first\",\"\"\n\"_RULE_OK\",\"second\",\"\"\n" + sOriginal);
			using (App app = new App())
			{
				app.Run("wait 1");
				globals.iSettingsLanguage = 5;
				// of the twice-used alias the first row wins
				Assert.Contains("-> first", app.Run("call parser Txt _RULE_OK"));
				Assert.Equal("ALIAS NOT FOUND: _RULE_TWO", parser.Txt("_RULE_TWO"));
				Assert.Equal("ALIAS NOT FOUND: _RULE_FOUR", parser.Txt("_RULE_FOUR"));
				Assert.Equal("ALIAS NOT FOUND: _NO_SUCH_ALIAS", parser.Txt("_NO_SUCH_ALIAS"));
				// the rows after the bad ones are read
				Assert.DoesNotContain("ALIAS NOT FOUND", parser.Txt("EX_1999"));
				string sLog = app.Log();
				// a refused row is logged with its fields joined by ¤ and its row number
				Assert.Contains("Row parse failed:_RULE_TWO¤two parts:row:1", sLog);
				Assert.Contains("Row parse failed:_RULE_FOUR¤a¤b¤c:row:2", sLog);
				Assert.Contains("THE SAME ALIAS USED TWICE IN TXT FILE (SKIPPED): _RULE_OK", sLog);
				Assert.Contains("ALIAS NOT FOUND: _NO_SUCH_ALIAS", sLog);
			}
		}
		finally
		{
			// the shipped file is put back even when an assertion fails
			File.WriteAllText(sFile, sOriginal);
		}
	}

	[Fact]
	public void DownloadWithoutServerEndsInNetworkError()
	{
		using (App app = App.Licensed(3))
		{
			app.Run("call exloader exClick 1");
			// without a server the status reaches 2, polled for at most 30 seconds of game time
			for (int i = 0; i < 30 && 2 != globals.iDownloadStatus; i++)
			{
				app.Run("wait 1");
			}
			// the download-all run checks the status once a second, then gives up
			app.Run("wait 2");
			Assert.Equal(2, globals.iDownloadStatus);
			Assert.StartsWith("Network Error:", app.Get<downloader>().txtNetworkError.text);
			Assert.Empty(Directory.GetFiles(app.sData, "*.mp4"));
			Assert.False(globals.bDownloadAll);
		}
	}
}

/*
 * Static state shared by the screens: licensing, the settings row, media and player flags,
 * reminders, and helpers for time, licence keys, language codes and the exercise catalogue. An
 * exercise number is group * 100 + index. CheckReleaseSchedule treats a number as released when
 * sNames has a non-null entry for it. GetExNumberSub counts released numbers to find a group's
 * n-th exercise. initRandomPool uses both, plus GetExType, to build and shuffle iRandomPool, which
 * GetRandomVideo then walks in a loop.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

// program wide shared state, settings and rules
public static class globals
{
	public static int iEulaRev = 1;

	// program state: 0 language, 1 register, 2 settings, 3 programs, 4 timing, 5 statistics, 6 help, 7 player, 8 terms, 9 buy, 10 departments, 11 exiting
	public static int iProgramState = 1;
	public static int iPgmState;
	public static int iHrMode;
	/// <summary>
	/// ExitTimerReset puts it back to this same 600.
	/// </summary>
	public static float currCountdownValue = 600;

	public static bool bInitReady;
	public static bool bSettingsLoaded;
	public static bool bSettingsNeedLoad;
	public static bool bSettingsNeedSave;
	public static bool bSaveDisable;
	public static bool bFirstQueryDone;
	public static bool bCustomWelcome;
	public static bool bGuiSmallScreen;
	public static DeviceOrientation Orientation;

	// licensing
	public static string sSettingsLicCode = "";
	public static DateTime dtLicenceValid;
	public static bool bLicOk;
	public static bool bActivationEmail;
	public static bool bStandalone;
	public static bool bPersonalLicencing;
	public static bool bValidSubscription;
	public static bool bSubscriptionTrial;
	public static bool bBuyDelay;

	// reporting
	public static string sReporting = "";
	public static string sDepartments = "";
	public static string sDepartment = "";
	public static bool bInitDepartments;
	public static int iPositivePos;

	// settings row
	public static string sSettingsUserCode = "";
	public static int iFirstTime;
	public static int iSettingsLanguage;
	public static int iSettingsTiming;
	public static int iSettingsTimingOwn;
	public static int iSettingsDayMask;
	public static int iSettingsRandomGroups;
	public static int iRandomSettings;
	public static int iRandomPos;
	public static int iVolume;
	public static int iMeeting;
	public static int iNotificationSound;
	public static string sSettingsOwnTime1 = "";
	public static string sSettingsOwnTime2 = "";
	public static string sSettingsOwnTime3 = "";
	public static string sSettingsOwnTime4 = "";
	public static string sSettingsOwnTime5 = "";
	public static string sSettingsOwnTime6 = "";
	public static string sSettingsOwnTime7 = "";
	public static string sSettingsOwnTime8 = "";
	public static string sSettingsTimingBegin = "";
	public static string sSettingsTimingEnd = "";
	/// <summary>
	/// Capacity 50; initRandomPool reads only the first iFavCount entries.
	/// </summary>
	public static int[] iFavourites = new int[50];
	public static int iFavCount;

	// media and player
	public static string sDataPath = "";
	public static string imgEnd = "img_end.jpg";
	public static int iQuality;
	public static bool bQualityH264;
	public static bool bMusic;
	public static bool bMute;
	public static int iDownloadProgress;
	public static int iDownloadStatus;
	public static bool bDownloadAll;
	public static bool bDownloading;
	public static bool bVideoPrepared;
	public static bool bFavouritesView;
	public static int iSelectedVideo;
	public static int iPlayCount;
	public static int iRandomize;
	public static int[] iRandomPool = new int[0];
	public static string[] sNames;
	public static string[] srt_subtitles = new string[100];
	public static int[] srt_begin = new int[100];
	public static int[] srt_end = new int[100];
	public static int iSubtitleRows;

	// reminders
	public static int iNotifyCount;
	public static int iNotificationDelay;

	/// <summary>
	/// Indexed by exercise number, holding the position bits. It is loaded on the first GetExType
	/// call and kept afterwards.
	/// </summary>
	static int[] iExTypes;

	public static void SetDataPath()
	{
		sDataPath = Application.persistentDataPath;
	}

	public static void RemoveDownloadedMediaFiles()
	{
		foreach (string sFile in Directory.GetFiles(Application.persistentDataPath, "*.mp4"))
		{
			File.Delete(sFile);
		}
	}

	public static int GetEpoch()
	{
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	public static DateTime FromUnixTime(long lSeconds)
	{
		// The result has DateTimeKind Unspecified, counted from midnight at the start of 1970.
		return new DateTime(1970, 1, 1).AddSeconds(lSeconds);
	}

	// valid until date of a licence key (20 id, 5 days since 1970, 5 check digits), default when not valid
	public static DateTime LicenceValidate(string sCode)
	{
		long lDays;

		// Any length but 30 fails before any substring is taken, so a shorter code cannot throw
		// here.
		if (30 != sCode.Length)
		{
			return default(DateTime);
		}
		string sId = sCode.Substring(0, 20);
		string sDate = sCode.Substring(20, 5);
		string sCrc = sCode.Substring(25, 5);
		// The check digits must equal the first five characters of the hash of id + date + salt,
		// and the date part must parse as a number. For example, a date part of 00100 gives 100
		// days after 1970. A failure returns default(DateTime), which is DateTime.MinValue.
		if (sCrc != new license().Md5Sum(sId + sDate + "LICENSE_SALT_PLACEHOLDER").Substring(0, 5) || !long.TryParse(sDate, out lDays))
		{
			return default(DateTime);
		}
		return FromUnixTime(lDays * 86400);
	}

	public static void SetLicMode()
	{
		bActivationEmail = true;
		bStandalone = false;
		bPersonalLicencing = ("personal" == PlayerPrefs.GetString("lictype"));
	}

	public static string GetRegKeyLM(string sValue)
	{
		return "";
	}

	public static bool IsEmail(string sEmail)
	{
		return Regex.IsMatch(sEmail, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
	}

	public static string GetUniqueID()
	{
		return Guid.NewGuid().ToString("N");
	}

	public static string GetUserKey()
	{
		return sSettingsUserCode;
	}

	public static bool isSmallScreen()
	{
		// Diagonal in inches from pixels and dpi. For example, 1080 x 1920 at 400 dpi gives 2.7 by
		// 4.8, about 5.5, which counts as small. A dpi of 0 makes both values infinite, so the
		// screen is not small.
		float fWidth = Screen.width / Screen.dpi;
		float fHeight = Screen.height / Screen.dpi;
		return Math.Sqrt(fWidth * fWidth + fHeight * fHeight) < 7;
	}

	public static void ExitTimerReset()
	{
		currCountdownValue = 600;
	}

	public static string GetLanguageCode(int iLanguage)
	{
		// Entry 0 is never returned. 0, negative or too-large values give "en"; for example, 3
		// gives "fisv".
		string[] sCodes = { "", "fi", "en", "fisv", "ru", "da", "et", "svsv", "no", "pl", "de", "es" };
		return (iLanguage > 0 && iLanguage < sCodes.Length) ? sCodes[iLanguage] : "en";
	}

	public static string GetVideoLanguageCode(int iLanguage)
	{
		// 1 to 9 are padded to three digits, so 4 gives "004"; 0 and 10 or more give "002".
		return (iLanguage >= 1 && iLanguage <= 9) ? iLanguage.ToString("000") : "002";
	}

	// the exercise catalogue: group g holds the named exercises g01..g99
	public static bool CheckReleaseSchedule(int iExNumber)
	{
		return null != sNames && iExNumber > 0 && iExNumber < sNames.Length && null != sNames[iExNumber];
	}

	public static int GetExNumberSub(int iGroup, int iEx)
	{
		int iFound = 0;

		// Group 2 scans 201 to 299 and returns the iEx-th released one. 1999 means there are fewer
		// than iEx released.
		for (int iExNumber = iGroup * 100 + 1; iExNumber < iGroup * 100 + 100; iExNumber++)
		{
			if (CheckReleaseSchedule(iExNumber) && ++iFound == iEx)
			{
				return iExNumber;
			}
		}
		return 1999;
	}

	// position bits: 1 sit, 2 stand, 4 rubber band, 8 stick
	public static int GetExType(int iExNumber)
	{
		if (null == iExTypes)
		{
			// 2000 slots cover numbers 0 to 1999. Lines that do not split into exactly two parts
			// are skipped, while a non-numeric part makes int.Parse throw.
			iExTypes = new int[2000];
			TextAsset taTypes = Resources.Load("extypes") as TextAsset;
			foreach (string sLine in taTypes.text.Split('\n'))
			{
				string[] sParts = sLine.Trim().Split(' ');
				if (2 == sParts.Length)
				{
					iExTypes[int.Parse(sParts[0])] = int.Parse(sParts[1]);
				}
			}
		}
		return (iExNumber > 0 && iExNumber < iExTypes.Length) ? iExTypes[iExNumber] : 0;
	}

	// shuffle playlist: favourites, or the selected groups kept to sitting and/or standing exercises
	public static void initRandomPool()
	{
		List<int> lPool = new List<int>();
		// Bit 1 picks favourites and ignores the position filter. Bits 4 and 8 alone keep sitting
		// or standing exercises, and both or neither keep all of them. For example, 4 keeps only
		// exercises with type bit 1.
		int iPositions = iRandomSettings & 12;

		if ((iRandomSettings & 1) > 0)
		{
			for (int i = 0; i < iFavCount; i++)
			{
				lPool.Add(iFavourites[i]);
			}
		}
		else
		{
			for (int iGroup = 1; iGroup <= 15; iGroup++)
			{
				// Bit g-1 selects group g, so 5 selects groups 1 and 3.
				if ((iSettingsRandomGroups & (1 << (iGroup - 1))) == 0)
				{
					continue;
				}
				for (int iEx = 1; iEx < 100; iEx++)
				{
					int iExNumber = GetExNumberSub(iGroup, iEx);
					if (1999 == iExNumber)
					{
						// Once the n-th is missing, every later n is missing too, so the group
						// ends here.
						break;
					}
					if (4 == iPositions && (GetExType(iExNumber) & 1) == 0)
					{
						continue;
					}
					if (8 == iPositions && (GetExType(iExNumber) & 2) == 0)
					{
						continue;
					}
					lPool.Add(iExNumber);
				}
			}
		}
		System.Random rnd = new System.Random();
		iRandomPool = lPool.ToArray();
		// Fisher-Yates shuffle with a new Random, so each rebuild gives another order.
		for (int i = iRandomPool.Length - 1; i > 0; i--)
		{
			int j = rnd.Next(i + 1);
			int iTmp = iRandomPool[i];
			iRandomPool[i] = iRandomPool[j];
			iRandomPool[j] = iTmp;
		}
		// Keeps the saved position inside the new pool; for example, 12 with a pool of 10 becomes
		// 2.
		iRandomPos = 0 == iRandomPool.Length ? 0 : iRandomPos % iRandomPool.Length;
	}

	// next exercise of the shuffle playlist, 0 when it is empty
	public static int GetRandomVideo()
	{
		if (0 == iRandomPool.Length)
		{
			return 0;
		}
		int iVideo = iRandomPool[iRandomPos % iRandomPool.Length];
		// Wraps to 0 after the last entry. The save flag makes the new position get stored.
		iRandomPos = (iRandomPos + 1) % iRandomPool.Length;
		bSettingsNeedSave = true;
		return iVideo;
	}
}

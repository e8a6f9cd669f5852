/*
 * Runs a Unity settings screen that copies shared static state in `globals` and a few PlayerPrefs
 * keys onto UI toggles and input fields, and writes the user's changes back. SettingsLoad fills
 * every control while `globals.bSaveDisable` is set, so a SettingsChange call made while controls
 * are being set returns without writing anything. SettingsChange runs only in program state 2 and
 * reads each control back into `globals`, packing multi-choice groups into bit masks. It deletes
 * downloaded media when the codec, quality or music choice changes, and it sets
 * `bSettingsNeedSave`. Update polls `globals` every frame: it reloads when a load is requested and
 * no save is pending, redraws the language toggles after a language change, and keeps the
 * favourites rule.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Text;
using UnityEngine.Networking;
using System.Security.Cryptography;

/// <summary>
/// Holds Inspector references to every control on the screen; the integer codes and masks these
/// controls map to are stored in `globals`, not here.
/// </summary>
public class settings : MonoBehaviour {
	public GameObject goNotificationSound;
    /// <summary>
    /// Checks the eight own-time fields and the begin/end fields in SettingsChange; text it rejects
    /// is never copied into `globals`.
    /// </summary>
    public validator objValidator;
	public Toggle tglMusic;
	public Toggle tglQualityH264;
	/// <summary>
	/// Panel with the High/Medium/Low quality toggles, hidden by SettingsChange while the H264
	/// toggle is on.
	/// </summary>
	public GameObject goQuality;
	public Toggle tglQualityHigh;
	public Toggle tglQualityMedium;
	public Toggle tglQualityLow;
	public Toggle tglTiming30;
	public Toggle tglTiming45;
	public Toggle tglTiming60;
	public Toggle tglTiming75;
	public Toggle tglTiming90;
	public Toggle tglTiming120;
	/// <summary>
	/// Selects the own-times mode, stored as the special timing value 99999.
	/// </summary>
	public Toggle tglTimingOwn;
	public Toggle tglTimingOff;
	public Toggle tglTimingOwn1;
	public Toggle tglTimingOwn2;
	public Toggle tglTimingOwn3;
	public Toggle tglTimingOwn4;
	public Toggle tglTimingOwn5;
	public Toggle tglTimingOwn6;
	public Toggle tglTimingOwn7;
	public Toggle tglTimingOwn8;
	public Toggle tglTimingDay1;
	public Toggle tglTimingDay2;
	public Toggle tglTimingDay3;
	public Toggle tglTimingDay4;
	public Toggle tglTimingDay5;
	public Toggle tglTimingDay6;
	public Toggle tglTimingDay7;
	public InputField txtTimingOwn1;
	public InputField txtTimingOwn2;
	public InputField txtTimingOwn3;
	public InputField txtTimingOwn4;
	public InputField txtTimingOwn5;
	public InputField txtTimingOwn6;
	public InputField txtTimingOwn7;
	public InputField txtTimingOwn8;
	public InputField txtTimingBegin;
	public InputField txtTimingEnd;
	public Toggle tglRandomFav;
	public Toggle tglRandomGroups;
	public Toggle tglRandomSitting;
	public Toggle tglRandomStanding;
	public Toggle tglRandomGroup1;
	public Toggle tglRandomGroup2;
	public Toggle tglRandomGroup3;
	public Toggle tglRandomGroup4;
	public Toggle tglRandomGroup5;
	public Toggle tglRandomGroup6;
	public Toggle tglRandomGroup7;
	public Toggle tglRandomGroup8;
	public Toggle tglRandomGroup9;
	public Toggle tglRandomGroup10;
	public Toggle tglRandomGroup11;
	public Toggle tglRandomGroup12;
	public Toggle tglRandomGroup13;
	public Toggle tglRandomGroup14;
	public Toggle tglRandomGroup15;
	public Toggle tglLanguageFi;
	public Toggle tglLanguageFiSv;
	public Toggle tglLanguageSvSv;
	public Toggle tglLanguageEn;
	public Toggle tglLanguageDk;
	public Toggle tglLanguageRu;
	public Toggle tglLanguageNo;
	public Toggle tglLanguageEe;
	public Toggle tglLanguagePl;
	public Toggle tglLanguageDe;
	public Toggle tglLanguageEs;
	public Toggle tglNotificationWaves;
	public Toggle tglNotificationBirds;
	public Toggle tglNotificationWhistle;
	public Toggle tglNotificationDefault;
	public Toggle tglNotificationMute;
	public GameObject goEmail;
	public InputField txtLic;
	public GameObject goOwnTimes;
	/// <summary>
	/// Panel shown only when timing is neither off (0) nor own times (99999).
	/// </summary>
	public GameObject goTimeScope;
	public GameObject goMeeting;
	public Toggle tglMeeting;
	public terms Terms;
	public Text txtEmail;
	/// <summary>
	/// Language code last drawn by ShowLanguage; Update compares it with
	/// `globals.iSettingsLanguage` to decide whether the toggles need redrawing.
	/// </summary>
	private int iVisibleLanguage;

	/// <summary>
	/// Reads the static int field `SDK_INT` of `android.os.Build$VERSION` through JNI ("I" is the
	/// JNI signature for int), so it needs the Android Java runtime.
	/// </summary>
	public int GetSDKLevel()
	{
		var clazz = AndroidJNI.FindClass("android.os.Build$VERSION");
		var fieldID = AndroidJNI.GetStaticFieldID(clazz, "SDK_INT", "I");
		var sdkLevel = AndroidJNI.GetStaticIntField(clazz, fieldID);
		return sdkLevel;
	}
	
	private bool h265CapableDevice()
	{
		return true;
	}

    public void changeEmail()
    {
        txtEmail.text = "";
        globals.iProgramState = 1;
    }

	public void SettingsLoad()
	{
		// Guard for the whole load; it is cleared only at the end, after every control has been
		// set.
		globals.bSaveDisable = true;

        // 999 is a sentinel for a key that was never stored, so the block below runs only on a
        // first run and seeds the codec and quality keys.
        globals.iQuality = PlayerPrefs.GetInt("qualityh264", 999);
		goMeeting.SetActive(false);
		// The codec toggle is locked, so its value comes only from the stored `qualityh264` key.
		tglQualityH264.interactable = false;
		PlayerPrefs.SetInt("qualityh264", 0);
		if (999 == globals.iQuality)
		{
			if (h265CapableDevice())
			{
				PlayerPrefs.SetInt("qualityh264", 0);
			}
			else
			{
				PlayerPrefs.SetInt("qualityh264", 1);
			}
			// On a first run the quality key is seeded with 1, so the read further down selects
			// High.
			PlayerPrefs.SetInt("quality", 1);
		}

		// A missing music key defaults to 1, so music starts switched on.
		if (PlayerPrefs.GetInt("music", 1) == 0)
        {
			tglMusic.isOn = false;
			globals.bMusic = false;
        }
        else
        {
			tglMusic.isOn = true;
			globals.bMusic = true;
        }
        
		if (PlayerPrefs.GetInt("qualityh264", 0) == 0)
		{
			tglQualityH264.isOn = false;
			globals.bQualityH264 = false;
		}
        else
        {
			tglQualityH264.isOn = true;
			globals.bQualityH264 = true;
        }

        // A missing quality key falls back to 2 (Medium); a stored value outside 1–3 leaves all
        // three quality toggles as they were.
        globals.iQuality = PlayerPrefs.GetInt("quality", 999);
        if (999 == globals.iQuality)
		{
            globals.iQuality = 2;
		}

		if (1 == globals.iQuality)
		{
			tglQualityHigh.isOn = true;
		}
		if (2 == globals.iQuality)
		{
			tglQualityMedium.isOn = true;
		}
		if (3 == globals.iQuality)
		{
			tglQualityLow.isOn = true;
		}

		// Language codes do not follow field order: 1 Fi, 2 En, 3 FiSv, 4 Ru, 5 Dk, 6 Ee, 7 SvSv,
		// 8 No, 9 Pl, 10 De, 11 Es. A code outside 1–11 turns every toggle off.
		tglLanguageFi.isOn = (1 == globals.iSettingsLanguage);
		tglLanguageFiSv.isOn = (3 == globals.iSettingsLanguage);
		tglLanguageSvSv.isOn = (7 == globals.iSettingsLanguage);
		tglLanguageEn.isOn = (2 == globals.iSettingsLanguage);
		tglLanguageDk.isOn = (5 == globals.iSettingsLanguage);
		tglLanguageRu.isOn = (4 == globals.iSettingsLanguage);
		tglLanguageNo.isOn = (8 == globals.iSettingsLanguage);
		tglLanguageEe.isOn = (6 == globals.iSettingsLanguage);
		tglLanguagePl.isOn = (9 == globals.iSettingsLanguage);
		tglLanguageDe.isOn = (10 == globals.iSettingsLanguage);
		tglLanguageEs.isOn = (11 == globals.iSettingsLanguage);

		// Timing presets store their own numbers (30, 45, 60, 75, 90, 120); 0 means off and 99999
		// means own times.
		if (30 == globals.iSettingsTiming)
		{
			tglTiming30.isOn = true;
		}
		else
		{
			tglTiming30.isOn = false;
		}
		if (45 == globals.iSettingsTiming)
		{
			tglTiming45.isOn = true;
		}
		else
		{
			tglTiming45.isOn = false;
		}
		if (60 == globals.iSettingsTiming)
		{
			tglTiming60.isOn = true;
		}
		else
		{
			tglTiming60.isOn = false;
		}
		if (75 == globals.iSettingsTiming)
		{
			tglTiming75.isOn = true;
		}
		else
		{
			tglTiming75.isOn = false;
		}
		if (90 == globals.iSettingsTiming)
		{
			tglTiming90.isOn = true;
		}
		else
		{
			tglTiming90.isOn = false;
		}
		if (120 == globals.iSettingsTiming)
		{
			tglTiming120.isOn = true;
		}
		else
		{
			tglTiming120.isOn = false;
		}
        // Off hides the time-scope panel and any other value shows it; the own-times check below
        // runs afterwards, so for 99999 its SetActive(false) overrides the true set here.
        if (0 == globals.iSettingsTiming)
        {
			tglTimingOff.isOn = true;
            goTimeScope.SetActive(false);
		}
		else
		{
            tglTimingOff.isOn = false;
			goTimeScope.SetActive(true);
        }
		if (99999 == globals.iSettingsTiming)
		{
			tglTimingOwn.isOn = true;
			goTimeScope.SetActive(false);
		}
        else
        {
            tglTimingOwn.isOn = false;
        }
		// The own-times panel follows the toggle that was just set, so it is visible only for
		// 99999.
		if (tglTimingOwn.isOn)
		{
			goOwnTimes.SetActive(true);
		}
        else
        {
            goOwnTimes.SetActive(false);
        }

		// `iRandomSettings` bits: 1 favourites, 2 groups, 4 sitting, 8 standing. With favourites
		// on, sitting and standing are locked.
		if ((globals.iRandomSettings & 1) > 0)
		{
			tglRandomFav.isOn = true;
			tglRandomSitting.interactable = false;
			tglRandomStanding.interactable = false;
		}
		else
		{
			tglRandomFav.isOn = false;
			tglRandomSitting.interactable = true;
			tglRandomStanding.interactable = true;
        }
		if ((globals.iRandomSettings & 2) > 0)
		{
			tglRandomGroups.isOn = true;
		}
		else
		{
			tglRandomGroups.isOn = false;
		}
		if ((globals.iRandomSettings & 4) > 0)
		{
			tglRandomSitting.isOn = true;
		}
		else
		{
			tglRandomSitting.isOn = false;
		}
		if ((globals.iRandomSettings & 8) > 0)
		{
			tglRandomStanding.isOn = true;
		}
		else
		{
			tglRandomStanding.isOn = false;
		}

		// Bit n−1 stands for day n; for example a mask of 21 (1+4+16) turns on Day1, Day3 and Day5
		// and turns the rest off.
		if ((globals.iSettingsDayMask & 1) > 0)
		{
			tglTimingDay1.isOn = true;
		}
		else
		{
			tglTimingDay1.isOn = false;
		}
		if ((globals.iSettingsDayMask & 2) > 0)
		{
			tglTimingDay2.isOn = true;
		}
		else
		{
			tglTimingDay2.isOn = false;
		}
		if ((globals.iSettingsDayMask & 4) > 0)
		{
			tglTimingDay3.isOn = true;
		}
		else
		{
			tglTimingDay3.isOn = false;
		}
		if ((globals.iSettingsDayMask & 8) > 0)
		{
			tglTimingDay4.isOn = true;
		}
		else
		{
			tglTimingDay4.isOn = false;
		}
		if ((globals.iSettingsDayMask & 16) > 0)
		{
			tglTimingDay5.isOn = true;
		}
		else
		{
			tglTimingDay5.isOn = false;
		}
		if ((globals.iSettingsDayMask & 32) > 0)
		{
			tglTimingDay6.isOn = true;
		}
		else
		{
			tglTimingDay6.isOn = false;
		}
		if ((globals.iSettingsDayMask & 64) > 0)
		{
			tglTimingDay7.isOn = true;
		}
		else
		{
			tglTimingDay7.isOn = false;
		}

		// Fifteen group bits, from 1 for Group1 up to 16384 for Group15; higher bits are ignored.
		if ((globals.iSettingsRandomGroups & 1) > 0)
		{
			tglRandomGroup1.isOn = true;
		}
		else
		{
			tglRandomGroup1.isOn = false;
		}
		if ((globals.iSettingsRandomGroups & 2) > 0)
		{
			tglRandomGroup2.isOn = true;
		}
		else
		{
			tglRandomGroup2.isOn = false;
		}
		if ((globals.iSettingsRandomGroups & 4) > 0)
		{
			tglRandomGroup3.isOn = true;
		}
		else
		{
			tglRandomGroup3.isOn = false;
		}
		if ((globals.iSettingsRandomGroups & 8) > 0)
		{
			tglRandomGroup4.isOn = true;
		}
		else
		{
			tglRandomGroup4.isOn = false;
		}
		if ((globals.iSettingsRandomGroups & 16) > 0)
		{
			tglRandomGroup5.isOn = true;
		}
		else
		{
			tglRandomGroup5.isOn = false;
		}
		if ((globals.iSettingsRandomGroups & 32) > 0)
		{
			tglRandomGroup6.isOn = true;
		}
		else
		{
			tglRandomGroup6.isOn = false;
		}
		if ((globals.iSettingsRandomGroups & 64) > 0)
		{
			tglRandomGroup7.isOn = true;
		}
		else
		{
			tglRandomGroup7.isOn = false;
		}
		if ((globals.iSettingsRandomGroups & 128) > 0)
		{
			tglRandomGroup8.isOn = true;
		}
		else
		{
			tglRandomGroup8.isOn = false;
		}
		if ((globals.iSettingsRandomGroups & 256) > 0)
		{
			tglRandomGroup9.isOn = true;
		}
		else
		{
			tglRandomGroup9.isOn = false;
		}
		if ((globals.iSettingsRandomGroups & 512) > 0)
		{
			tglRandomGroup10.isOn = true;
		}
		else
		{
			tglRandomGroup10.isOn = false;
		}
		if ((globals.iSettingsRandomGroups & 1024) > 0)
		{
			tglRandomGroup11.isOn = true;
		}
		else
		{
			tglRandomGroup11.isOn = false;
		}
		if ((globals.iSettingsRandomGroups & 2048) > 0)
		{
			tglRandomGroup12.isOn = true;
		}
		else
		{
			tglRandomGroup12.isOn = false;
		}
		if ((globals.iSettingsRandomGroups & 4096) > 0)
		{
			tglRandomGroup13.isOn = true;
		}
		else
		{
			tglRandomGroup13.isOn = false;
		}
		if ((globals.iSettingsRandomGroups & 8192) > 0)
		{
			tglRandomGroup14.isOn = true;
		}
		else
		{
			tglRandomGroup14.isOn = false;
		}
		if ((globals.iSettingsRandomGroups & 16384) > 0)
		{
			tglRandomGroup15.isOn = true;
		}
		else
		{
			tglRandomGroup15.isOn = false;
		}

		// Eight bits mark which own-time slots are enabled, 1 for slot 1 up to 128 for slot 8.
		if ((globals.iSettingsTimingOwn & 1) > 0)
		{
			tglTimingOwn1.isOn = true;
		}
		else
		{
			tglTimingOwn1.isOn = false;
		}
		if ((globals.iSettingsTimingOwn & 2) > 0)
		{
			tglTimingOwn2.isOn = true;
		}
		else
		{
			tglTimingOwn2.isOn = false;
		}
		if ((globals.iSettingsTimingOwn & 4) > 0)
		{
			tglTimingOwn3.isOn = true;
		}
		else
		{
			tglTimingOwn3.isOn = false;
		}
		if ((globals.iSettingsTimingOwn & 8) > 0)
		{
			tglTimingOwn4.isOn = true;
		}
		else
		{
			tglTimingOwn4.isOn = false;
		}
		if ((globals.iSettingsTimingOwn & 16) > 0)
		{
			tglTimingOwn5.isOn = true;
		}
		else
		{
			tglTimingOwn5.isOn = false;
		}
		if ((globals.iSettingsTimingOwn & 32) > 0)
		{
			tglTimingOwn6.isOn = true;
		}
		else
		{
			tglTimingOwn6.isOn = false;
		}
		if ((globals.iSettingsTimingOwn & 64) > 0)
		{
			tglTimingOwn7.isOn = true;
		}
		else
		{
			tglTimingOwn7.isOn = false;
		}
		if ((globals.iSettingsTimingOwn & 128) > 0)
		{
			tglTimingOwn8.isOn = true;
		}
		else
		{
			tglTimingOwn8.isOn = false;
		}
		// The stored strings are shown as they are; time validation happens only when
		// SettingsChange copies values back.
		txtTimingOwn1.text = globals.sSettingsOwnTime1;
		txtTimingOwn2.text = globals.sSettingsOwnTime2;
		txtTimingOwn3.text = globals.sSettingsOwnTime3;
		txtTimingOwn4.text = globals.sSettingsOwnTime4;
		txtTimingOwn5.text = globals.sSettingsOwnTime5;
		txtTimingOwn6.text = globals.sSettingsOwnTime6;
		txtTimingOwn7.text = globals.sSettingsOwnTime7;
		txtTimingOwn8.text = globals.sSettingsOwnTime8;

		txtTimingBegin.text = globals.sSettingsTimingBegin;
		txtTimingEnd.text = globals.sSettingsTimingEnd;

		txtLic.text = globals.sSettingsLicCode;

        // The address comes from PlayerPrefs, not `globals`; an empty or missing value hides the
        // email panel.
        txtEmail.text = PlayerPrefs.GetString("email", "");
		if (txtEmail.text != "")
		{
			goEmail.SetActive(true);
		}
		else
		{
			goEmail.SetActive(false);
		}

		// Notification codes are 0 mute, 1 default, 2 waves, 3 birds, 4 whistle. Each toggle is
		// set explicitly, so exactly one is on when the code is in 0–4.
		if (0 == globals.iNotificationSound)
		{
			tglNotificationMute.isOn = true;
		}
		else
		{
			tglNotificationMute.isOn = false;
		}
		if (1 == globals.iNotificationSound)
		{
			tglNotificationDefault.isOn = true;
		}
		else
		{
			tglNotificationDefault.isOn = false;
		}
		if (2 == globals.iNotificationSound)
		{
			tglNotificationWaves.isOn = true;
		}
		else
		{
			tglNotificationWaves.isOn = false;
		}
		if (3 == globals.iNotificationSound)
		{
			tglNotificationBirds.isOn = true;
		}
		else
		{
			tglNotificationBirds.isOn = false;
		}
		if (4 == globals.iNotificationSound)
		{
			tglNotificationWhistle.isOn = true;
		}
		else
		{
			tglNotificationWhistle.isOn = false;
		}

		if (0 == globals.iMeeting)
		{
            tglMeeting.isOn = false;
		}
		else
		{
			tglMeeting.isOn = true;
		}

		// The random pool is rebuilt from the freshly loaded values before the guard is lifted and
		// the loaded flag is raised.
		globals.initRandomPool();
		globals.bSaveDisable = false;
		globals.bSettingsLoaded = true;
	}

	/// <summary>
	/// Copies control states into `globals` and PlayerPrefs; it is meant to run after any control
	/// changes.
	/// </summary>
	public void SettingsChange()
	{
		int iSaveQuality = 0;
		int iSaveQualityH264 = 0;
		int iSaveMusic = 0;
		// Outside program state 2, or while SettingsLoad is filling controls, nothing is written.
		if (globals.iProgramState != 2)
		{
			return;
		}
		if (globals.bSaveDisable)
		{
			return;
		}
 
		// Snapshot of the stored values taken before they are overwritten, so the comparisons
		// further down can detect a real change.
		iSaveQualityH264 = PlayerPrefs.GetInt("qualityh264", 0);
		iSaveQuality = PlayerPrefs.GetInt("quality", 999);
		iSaveMusic = PlayerPrefs.GetInt("music", 999);

		if (tglMusic.isOn)
		{
			globals.bMusic = true;
			PlayerPrefs.SetInt("music", 1);

		}
		else
		{
			globals.bMusic = false;
			PlayerPrefs.SetInt("music", 0);
		}

		// While the H264 toggle is on, the quality panel is hidden, but the quality toggles are
		// still read below.
		if (tglQualityH264.isOn)
		{
			goQuality.SetActive(false);
			globals.bQualityH264 = true;
		}
        else
        {
			goQuality.SetActive(true);
			globals.bQualityH264 = false;
        }

		// If several quality toggles were on, the last one checked (Low) wins; if none is on,
		// `iQuality` keeps its previous value.
		if (tglQualityHigh.isOn)
		{
			globals.iQuality = 1;
        }
		if (tglQualityMedium.isOn)
		{
            globals.iQuality = 2;
        }
		if (tglQualityLow.isOn)
		{
            globals.iQuality = 3;
        }

		if (globals.bQualityH264)
		{
            PlayerPrefs.SetInt("qualityh264", 1);
		}
		else
		{
            PlayerPrefs.SetInt("qualityh264", 0);
		}

        PlayerPrefs.SetInt("quality", globals.iQuality);

		// Any change to the codec or quality key deletes downloaded media. For example, a stored
		// quality of 2 and a new choice of High (1) differ, so the files are removed.
		if ((iSaveQualityH264 != PlayerPrefs.GetInt("qualityh264", 0)) || (iSaveQuality != PlayerPrefs.GetInt("quality", 999)))
        {
			globals.RemoveDownloadedMediaFiles();
		}
		// A change to the music setting deletes downloaded media only while the codec key is 0.
		if ((iSaveMusic != PlayerPrefs.GetInt("music", 999)) && (PlayerPrefs.GetInt("qualityh264", 0) == 0))
		{
			globals.RemoveDownloadedMediaFiles();
		}

		// Own times hides the time-scope panel; otherwise the panel is hidden only when timing is
		// off.
		if (tglTimingOwn.isOn)
		{
			goOwnTimes.SetActive(true);
			goTimeScope.SetActive(false);
		}
		else
		{
			goOwnTimes.SetActive(false);
			if (tglTimingOff.isOn)
			{
				goTimeScope.SetActive(false);
			}
			else
			{
				goTimeScope.SetActive(true);
			}
		}

		// These checks are last-wins, and Own comes after Off, so 99999 beats 0 if both toggles
		// were somehow on; if none is on, the previous timing is kept.
		if (tglTiming30.isOn)
		{
			globals.iSettingsTiming = 30;
		}
		if (tglTiming45.isOn)
		{
			globals.iSettingsTiming = 45;
		}
		if (tglTiming60.isOn)
		{
			globals.iSettingsTiming = 60;
		}
		if (tglTiming75.isOn)
		{
			globals.iSettingsTiming = 75;
		}
		if (tglTiming90.isOn)
		{
			globals.iSettingsTiming = 90;
		}
		if (tglTiming120.isOn)
		{
			globals.iSettingsTiming = 120;
		}
        if (tglTimingOff.isOn)
		{
			globals.iSettingsTiming = 0;
		}
		if (tglTimingOwn.isOn)
		{
			globals.iSettingsTiming = 99999;
		}

		// Favourites resets the value to 1 and turns sitting and standing off, so neither can add
		// its bit below. Groups sets 2, so groups with sitting and standing gives 2+4+8 = 14.
		if (tglRandomFav.isOn)
		{
			globals.iRandomSettings = 1;
			tglRandomSitting.isOn = false;
			tglRandomStanding.isOn = false;
			tglRandomSitting.interactable = false;
			tglRandomStanding.interactable = false;
		}
		if (tglRandomGroups.isOn)
		{
			globals.iRandomSettings = 2;
			tglRandomSitting.interactable = true;
			tglRandomStanding.interactable = true;
		}
		if (tglRandomSitting.isOn)
		{
			globals.iRandomSettings = globals.iRandomSettings + 4;
		}
		if (tglRandomStanding.isOn)
		{
			globals.iRandomSettings = globals.iRandomSettings + 8;
		}

        // The mask is reset and rebuilt from the toggles on each call; each toggle adds a distinct
        // bit, so the addition acts like OR.
        globals.iSettingsDayMask = 0;
		if (tglTimingDay1.isOn)
		{
			globals.iSettingsDayMask = globals.iSettingsDayMask + 1;
		}
		if (tglTimingDay2.isOn)
		{
			globals.iSettingsDayMask = globals.iSettingsDayMask + 2;
		}
		if (tglTimingDay3.isOn)
		{
			globals.iSettingsDayMask = globals.iSettingsDayMask + 4;
		}
		if (tglTimingDay4.isOn)
		{
			globals.iSettingsDayMask = globals.iSettingsDayMask + 8;
		}
		if (tglTimingDay5.isOn)
		{
			globals.iSettingsDayMask = globals.iSettingsDayMask + 16;
		}
		if (tglTimingDay6.isOn)
		{
			globals.iSettingsDayMask = globals.iSettingsDayMask + 32;
		}
		if (tglTimingDay7.isOn)
		{
			globals.iSettingsDayMask = globals.iSettingsDayMask + 64;
		}

		globals.iSettingsRandomGroups = 0;
		if (tglRandomGroup1.isOn)
		{
			globals.iSettingsRandomGroups = globals.iSettingsRandomGroups + 1;
		}
		if (tglRandomGroup2.isOn)
		{
			globals.iSettingsRandomGroups = globals.iSettingsRandomGroups + 2;
		}
		if (tglRandomGroup3.isOn)
		{
			globals.iSettingsRandomGroups = globals.iSettingsRandomGroups + 4;
		}
		if (tglRandomGroup4.isOn)
		{
			globals.iSettingsRandomGroups = globals.iSettingsRandomGroups + 8;
		}
		if (tglRandomGroup5.isOn)
		{
			globals.iSettingsRandomGroups = globals.iSettingsRandomGroups + 16;
		}
		if (tglRandomGroup6.isOn)
		{
			globals.iSettingsRandomGroups = globals.iSettingsRandomGroups + 32;
		}
		if (tglRandomGroup7.isOn)
		{
			globals.iSettingsRandomGroups = globals.iSettingsRandomGroups + 64;
		}
		if (tglRandomGroup8.isOn)
		{
			globals.iSettingsRandomGroups = globals.iSettingsRandomGroups + 128;
		}
		if (tglRandomGroup9.isOn)
		{
			globals.iSettingsRandomGroups = globals.iSettingsRandomGroups + 256;
		}
		if (tglRandomGroup10.isOn)
		{
			globals.iSettingsRandomGroups = globals.iSettingsRandomGroups + 512;
		}
		if (tglRandomGroup11.isOn)
		{
			globals.iSettingsRandomGroups = globals.iSettingsRandomGroups + 1024;
		}
		if (tglRandomGroup12.isOn)
		{
			globals.iSettingsRandomGroups = globals.iSettingsRandomGroups + 2048;
		}
		if (tglRandomGroup13.isOn)
		{
			globals.iSettingsRandomGroups = globals.iSettingsRandomGroups + 4096;
		}
		if (tglRandomGroup14.isOn)
		{
			globals.iSettingsRandomGroups = globals.iSettingsRandomGroups + 8192;
		}
		if (tglRandomGroup15.isOn)
		{
			globals.iSettingsRandomGroups = globals.iSettingsRandomGroups + 16384;
		}

        globals.iSettingsTimingOwn = 0;
        if (tglTimingOwn1.isOn)
        {
            globals.iSettingsTimingOwn = globals.iSettingsTimingOwn + 1;
        }
        if (tglTimingOwn2.isOn)
        {
            globals.iSettingsTimingOwn = globals.iSettingsTimingOwn + 2;
        }
        if (tglTimingOwn3.isOn)
        {
            globals.iSettingsTimingOwn = globals.iSettingsTimingOwn + 4;
        }
        if (tglTimingOwn4.isOn)
        {
			globals.iSettingsTimingOwn = globals.iSettingsTimingOwn + 8;
        }
        if (tglTimingOwn5.isOn)
        {
            globals.iSettingsTimingOwn = globals.iSettingsTimingOwn + 16;
        }
        if (tglTimingOwn6.isOn)
        {
			globals.iSettingsTimingOwn = globals.iSettingsTimingOwn + 32;
        }
        if (tglTimingOwn7.isOn)
        {
			globals.iSettingsTimingOwn = globals.iSettingsTimingOwn + 64;
        }
        if (tglTimingOwn8.isOn)
        {
            globals.iSettingsTimingOwn = globals.iSettingsTimingOwn + 128;
        }
        // Each time field is copied only if the validator accepts it; rejected text stays in the
        // field while `globals` keeps its old value.
        if (objValidator.TimeValidate(txtTimingOwn1.text))
        {
            globals.sSettingsOwnTime1 = txtTimingOwn1.text;
        }
        if (objValidator.TimeValidate(txtTimingOwn2.text))
        {
            globals.sSettingsOwnTime2 = txtTimingOwn2.text;
        }
        if (objValidator.TimeValidate(txtTimingOwn3.text))
        {
            globals.sSettingsOwnTime3 = txtTimingOwn3.text;
        }
        if (objValidator.TimeValidate(txtTimingOwn4.text))
        {
            globals.sSettingsOwnTime4 = txtTimingOwn4.text;
        }
        if (objValidator.TimeValidate(txtTimingOwn5.text))
        {
            globals.sSettingsOwnTime5 = txtTimingOwn5.text;
        }
        if (objValidator.TimeValidate(txtTimingOwn6.text))
        {
            globals.sSettingsOwnTime6 = txtTimingOwn6.text;
        }
        if (objValidator.TimeValidate(txtTimingOwn7.text))
        {
            globals.sSettingsOwnTime7 = txtTimingOwn7.text;
        }
        if (objValidator.TimeValidate(txtTimingOwn8.text))
        {
            globals.sSettingsOwnTime8 = txtTimingOwn8.text;
        }
        if (objValidator.TimeValidate(txtTimingBegin.text))
        {
            globals.sSettingsTimingBegin = txtTimingBegin.text;
        }
        if (objValidator.TimeValidate(txtTimingEnd.text))
        {
            globals.sSettingsTimingEnd = txtTimingEnd.text;
        }

		// Last-wins across the notification toggles; with none on, the previous code is kept.
		if (tglNotificationMute.isOn)
		{
			globals.iNotificationSound = 0;
		}
		if (tglNotificationDefault.isOn)
		{
			globals.iNotificationSound = 1;
		}
		if (tglNotificationWaves.isOn)
		{
			globals.iNotificationSound = 2;
		}
		if (tglNotificationBirds.isOn)
		{
			globals.iNotificationSound = 3;
		}
		if (tglNotificationWhistle.isOn)
		{
			globals.iNotificationSound = 4;
		}

		if (tglMeeting.isOn)
        {
			globals.iMeeting = 1;
        }
        else
        {
			globals.iMeeting = 0;
        }

		// The random pool is rebuilt from the new values, the randomize counter is incremented,
		// and a save is requested; while `bSettingsNeedSave` is set, Update will not reload.
		globals.initRandomPool();

		globals.iRandomize++;
		globals.bSettingsNeedSave = true;
	}

	/// <summary>
	/// Redraws the language toggles with the same code mapping as SettingsLoad and records the code
	/// shown, so Update stops calling this until the language changes again.
	/// </summary>
	public void ShowLanguage()
	{
		tglLanguageFi.isOn = (1 == globals.iSettingsLanguage);
		tglLanguageFiSv.isOn = (3 == globals.iSettingsLanguage);
		tglLanguageSvSv.isOn = (7 == globals.iSettingsLanguage);
		tglLanguageEn.isOn = (2 == globals.iSettingsLanguage);
		tglLanguageDk.isOn = (5 == globals.iSettingsLanguage);
		tglLanguageRu.isOn = (4 == globals.iSettingsLanguage);
		tglLanguageNo.isOn = (8 == globals.iSettingsLanguage);
		tglLanguageEe.isOn = (6 == globals.iSettingsLanguage);
		tglLanguagePl.isOn = (9 == globals.iSettingsLanguage);
		tglLanguageDe.isOn = (10 == globals.iSettingsLanguage);
		tglLanguageEs.isOn = (11 == globals.iSettingsLanguage);
        iVisibleLanguage = globals.iSettingsLanguage;
	}
    
    public void SelectLanguage(int iLanguage)
	{
		// Switching to a different language deletes downloaded media while the codec key is 0;
		// choosing the current language again keeps them.
		if (globals.iSettingsLanguage != iLanguage)
		{
			if (PlayerPrefs.GetInt("qualityh264", 0) == 0)
			{
				globals.RemoveDownloadedMediaFiles();
			}
		}
		globals.iSettingsLanguage = iLanguage;

		// After the language is chosen, control passes on: a pending activation email leads to
		// state 1, a valid licence refills the licence field and leads to state 2, and anything
		// else leads to state 1. No save is requested here.
		if (globals.bActivationEmail)
		{
			globals.iProgramState = 1;
		}
		else if (globals.bLicOk)
		{
            txtLic.text = globals.sSettingsLicCode;
			globals.iProgramState = 2;
		}
		else
		{
			globals.iProgramState = 1;
		}
	}
    
    /// <summary>
    /// Changes the language from within the settings screen; it is ignored during loading and,
    /// unlike SelectLanguage, it requests a save.
    /// </summary>
    public void SelectLanguage2(int iLanguage)
    {
        if (globals.bSaveDisable)
        {
            return;
        }
        if (globals.iSettingsLanguage != iLanguage)
        {
            if (PlayerPrefs.GetInt("qualityh264", 0) == 0)
            {
                globals.RemoveDownloadedMediaFiles();
            }
        }
        globals.iSettingsLanguage = iLanguage;
        globals.bSettingsNeedSave = true;
    }

	public void LicFieldDisable()
	{
	}
    
    // Use this for initialization

    void Start () {
		// Hides the notification-sound object at start and loads `iHrMode` from the `mode_hr` key,
		// which defaults to 0.
		goNotificationSound.SetActive(false);
		globals.iHrMode = PlayerPrefs.GetInt("mode_hr", 0);
	}

    // Update is called once per frame

    void Update()
    {
        // Redraws the language toggles only when the language differs from the one last shown.
        if (iVisibleLanguage != globals.iSettingsLanguage)
        {
            ShowLanguage();
        }
		// A requested reload waits until the pending save has been handled; this keeps unsaved
		// changes from being overwritten by stored values.
		if (globals.bSettingsNeedLoad)
		{
			if (!globals.bSettingsNeedSave)
			{
				SettingsLoad();
				globals.bSettingsNeedLoad = false;
			}
		}

		// Favourites mode needs at least three favourites; with fewer, the toggle is locked off
		// and groups mode is forced on.
		if (globals.iFavCount >= 3)
		{
			tglRandomFav.interactable = true;
		}
		else
		{
			tglRandomFav.interactable = false;
			tglRandomFav.isOn = false;
            tglRandomGroups.isOn = true;
		}
		// If both modes end up on, groups wins and favourites is turned off.
		if ((tglRandomGroups.isOn == true) && (tglRandomFav.isOn == true))
		{
			tglRandomFav.isOn = false;
		}
    }
}

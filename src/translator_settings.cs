/*
 * Translates the settings screen: timing presets and weekdays, shuffle options, exercise groups,
 * encoding quality, notification sounds, posture and meeting options, plus a licence line. Update
 * rewrites every label in one pass when globals.iSettingsLanguage differs from the last language
 * applied. It then records that language, so later frames return at once. The licence line reads
 * globals.dtLicenceValid and so reflects that value only as of the last language change.
 */
using UnityEngine;
using System;
using SimpleSQL;
using UnityEngine.UI;
 
public class translator_settings : MonoBehaviour
{
	public Text txtQuality;
	public Text txtQualityLow;
	public Text txtQualityMedium;
	public Text txtQualityHigh;
	public Text txtQualityH264;
	public Text txtMusic;
	public Text txtTiming30;
	public Text txtTiming45;
	public Text txtTiming60;
	public Text txtTiming75;
	public Text txtTiming90;
	public Text txtTiming120;
	public Text txtTimingOwn;
	public Text txtTimingOff;
	public Text txtTimingCap;
	public Text txtTimingCapOwnTimes;
	public Text txtRandomCap;
	public Text txtRandomFavourites;
	public Text txtRandomGroups;

	/// <summary>
	/// Uses the same fifteen group keys in the same order as the programs screen's exGroup fields.
	/// </summary>
	public Text exGroup1;
	public Text exGroup2;
	public Text exGroup3;
	public Text exGroup4;
	public Text exGroup5;
	public Text exGroup6;
	public Text exGroup7;
	public Text exGroup8;
	public Text exGroup9;
	public Text exGroup10;
	public Text exGroup11;
	public Text exGroup12;
	public Text exGroup13;
	public Text exGroup14;
	public Text exGroup15;

	public Text txtTooltipRandom;
	public Text txtContinue;
	public Text txtLicValid;
	public Text txtTiming;
	public Text txtTimingFrom;
	public Text txtTimingTo;
	/// <summary>
	/// Holds the Tuesday label; the day fields map to one weekday key each, in order Monday to
	/// Sunday.
	/// </summary>
	public Text txtTimingDayMo;
	public Text txtTimingDayTo;
	public Text txtTimingDayWe;
	public Text txtTimingDayThu;
	public Text txtTimingDayFri;
	public Text txtTimingDaySat;
	public Text txtTimingDaySun;
	public Text txtNotificationSound;
	public Text txtNotificationSoundWaves;
	public Text txtNotificationSoundBirds;
	public Text txtNotificationSoundWhistle;
	public Text txtNotificationSoundDefault;
	public Text txtNotificationSoundMute;
	public Text txtSitting;
	public Text txtStanding;
	public Text txtChangeEmail;
	public Text txtMeetingTopic;
	public Text txtMeetingOff;

	/// <summary>
	/// Starts at 0, so if the language index is already 0 when the scene starts, no label is
	/// rewritten until the language changes.
	/// </summary>
	int iPrevLanguage;

	void Update()
    {
		if(iPrevLanguage==globals.iSettingsLanguage)
		{
			return;
		}
		// Each Text field is dereferenced without a null check, so every one must be assigned. An
		// exception here stops the pass before iPrevLanguage is recorded, and the whole pass
		// repeats next frame.
		txtTiming30.text=parser.Txt("_30_MIN");
		txtTiming45.text=parser.Txt("_45_MIN");
		txtTiming60.text=parser.Txt("_60_MIN");
		txtTiming75.text=parser.Txt("_75_MIN");
		txtTiming90.text=parser.Txt("_90_MIN");
		txtTiming120.text=parser.Txt("_120_MIN");
		txtTimingOwn.text=parser.Txt("_CUSTOMISE");
		txtTimingOff.text=parser.Txt("_TIMING_OFF");
		txtTimingCap.text=parser.Txt("_TIME");
		txtTimingCapOwnTimes.text=parser.Txt("_OWN_TIMES");
		txtRandomCap.text=parser.Txt("_SHUFFLE_PLAYLIST");
		txtRandomFavourites.text=parser.Txt("_USE_YOUR_OWN_FAVOURITES");
		txtRandomGroups.text=parser.Txt("_USE_THE_EXERCISE_SECTIONS");

		exGroup1.text=parser.Txt("_NECK_AND_SHOULDER");
		exGroup2.text=parser.Txt("_UPPER_BODY");
		exGroup3.text=parser.Txt("_LOWER_BACK");
		exGroup4.text=parser.Txt("_FULL_BODY");
		exGroup5.text=parser.Txt("_FOREARMS");
		exGroup6.text=parser.Txt("_EYES");
		exGroup7.text=parser.Txt("_SPORT");
		exGroup8.text=parser.Txt("_PILATES");
		exGroup9.text=parser.Txt("_WARM_UP");
		exGroup10.text=parser.Txt("_TRAVEL_JOB");
		exGroup11.text=parser.Txt("_YOUTH");
		exGroup12.text=parser.Txt("_EQUIPMENT");
		exGroup13.text=parser.Txt("_BRAIN");
		exGroup14.text=parser.Txt("_ERGONOMICS");
		exGroup15.text=parser.Txt("_VOICE_MAINTENANCE");

		txtTooltipRandom.text=parser.Txt("_SELECT_3_OWN_FAVOURITES");
		txtContinue.text=parser.Txt("_CONTINUE");
		txtTiming.text=parser.Txt("_TIMING");
		txtTimingFrom.text=parser.Txt("_FROM");
		txtTimingTo.text=parser.Txt("_TILL");

		txtTimingDayMo.text=parser.Txt("_MON");
		txtTimingDayTo.text=parser.Txt("_TUE");
		txtTimingDayWe.text=parser.Txt("_WED");
		txtTimingDayThu.text=parser.Txt("_THU");
		txtTimingDayFri.text=parser.Txt("_FRI");
		txtTimingDaySat.text=parser.Txt("_SAT");
		txtTimingDaySun.text=parser.Txt("_SUN");

		txtQualityH264.text=parser.Txt("_H264");
		txtQuality.text=parser.Txt("_ENCODING_QUALITY");
		txtQualityLow.text=parser.Txt("_ENCODING_QUALITY_LOW");
		txtQualityMedium.text=parser.Txt("_ENCODING_QUALITY_MEDIUM");
		txtQualityHigh.text=parser.Txt("_ENCODING_QUALITY_HIGH");
		txtMusic.text=parser.Txt("_MUSIC");


		txtNotificationSound.text=parser.Txt("_NOTIFICATION_SOUND");
		txtNotificationSoundWaves.text=parser.Txt("_NOTIFICATION_SOUND_WAVES");
		txtNotificationSoundBirds.text=parser.Txt("_NOTIFICATION_SOUND_BIRDS");
		txtNotificationSoundWhistle.text=parser.Txt("_NOTIFICATION_SOUND_WHISTLE");
		txtNotificationSoundDefault.text=parser.Txt("_NOTIFICATION_SOUND_DEFAULT");
		txtNotificationSoundMute.text=parser.Txt("_NOTIFICATION_SOUND_MUTE");
		txtSitting.text=parser.Txt("_MOVEMENTS_SITTING");
		txtStanding.text=parser.Txt("_MOVEMENTS_STANDING");
		txtChangeEmail.text=parser.Txt("_CHANGE_E-MAIL");
		txtMeetingTopic.text=parser.Txt("_ACTIVITY_DURING_TEAMS_ZOOM");
		txtMeetingOff.text=parser.Txt("_NOTIFICATIONS_OFF");

		// A DateTime of zero ticks marks that no licence date is known, and shows the invalid-key
		// text instead of a date.
		if(new DateTime(0)==globals.dtLicenceValid)
		{
			txtLicValid.text=parser.Txt("_INVALID_LICENSE_KEY");
		}
		else
		{
			string sValidUntil="";

			// Day, month and year are joined with dots and no zero padding, so day 5 of month 3
			// gives 5.3 followed by a dot and the full year.
			sValidUntil=globals.dtLicenceValid.Day.ToString()+"."+globals.dtLicenceValid.Month.ToString()+"."+globals.dtLicenceValid.Year.ToString();

			// The date is appended straight after the translated prefix with no separator added
			// here, so any spacing must come from the translation.
			txtLicValid.text=parser.Txt("_LICENSE_VALID_UNTIL")+sValidUntil;
		}

		// Recorded last, so the early return in later frames applies only after a full pass has
		// succeeded.
		iPrevLanguage=globals.iSettingsLanguage;
	}	
}

/*
 * Schedules local reminder notifications through a native plugin while the app is out of focus,
 * and clears them when focus returns. Losing focus either schedules one pending one-shot delay set
 * by SetNotificationMin, or a week of reminders from the timing settings: fixed own clock times or
 * a repeating interval. Every candidate time passes SetNotificationTime, which applies the daily
 * window, the past check and the weekday mask before handing the delay to the plugin. On regaining
 * focus after more than 9 minutes away in states 2, 3, 5, 6 or 7, the app is switched to the
 * timing state.
 */
using UnityEngine;
using System.Globalization;
using System;
using System.Runtime.InteropServices;



public class notifications : MonoBehaviour
{
    /// <summary>
    /// True while nothing is scheduled; it gates clearing on focus return so that only a real
    /// suspend triggers it.
    /// </summary>
    private bool bCleared = true;
    /// <summary>
    /// When focus was lost; used to measure the time away.
    /// </summary>
    private DateTime dtSuspendTime;
    private int iID = 1;
    private bool bFocus;
    private bool bPause;
    private bool bAppRunState;
    /// <summary>
    /// Set by SetNotificationMin for one suspend only; cleared again whenever notifications are
    /// scheduled or cleared.
    /// </summary>
    private Boolean b10MinDelay = false;
    private int iDelayAmount = 0;
    public vplayer vPlayer;

    private bool tokenSent = false;

    [DllImport("plugintest")]
    private static extern int Notify(int iDelay, int iLanguage);
    [DllImport("plugintest")]
    private static extern int NotifyClear();
    [DllImport("plugintest")]
    private static extern int NotifyAuthorize();

    /// <summary>
    /// States 0 and 1 never schedule anything; otherwise two plugin notifications go out, at the
    /// delay and 60 seconds after it, both in the current language.
    /// </summary>
    private void SetNotificationDelay(TimeSpan tpDelay)
    {
        if (globals.iProgramState == 0 || globals.iProgramState == 1)
        {
            return;
        }
        string sBreak1 = parser.Txt("_BREAK_PRO_BREAK_EXERCISE");
        string sBreak2 = parser.Txt("_WARM_UP_TIME");

        double secs = tpDelay.TotalSeconds;
        int iTime = (int)tpDelay.TotalSeconds;
        Notify(iTime, globals.iSettingsLanguage);
        Notify(iTime + 60, globals.iSettingsLanguage);
    }
    /// <summary>
    /// Builds a date-time for today at the given clock time, accepting "H:m" or "H.m", e.g. "7:05"
    /// or "7.05"; if neither parses, the default DateTime is returned.
    /// </summary>
    private DateTime parseTime(String sTime, DateTime dtToday)
    {
        DateTime dtBegin;

        Boolean res = false;

        sTime = dtToday.ToString("MM/dd/yyyy") + " " + sTime;

        res = DateTime.TryParseExact(sTime, "MM/dd/yyyy H:m", null, DateTimeStyles.AssumeLocal, out dtBegin);
        if (!res)
        {
            res = DateTime.TryParseExact(sTime, "MM/dd/yyyy H.m", null, DateTimeStyles.AssumeLocal, out dtBegin);
        }

        return dtBegin;
    }

    public void SetNotificationMin(int iMin)
    {
        iDelayAmount = iMin;
        b10MinDelay = true;
    }

    /// <summary>
    /// Returns false and schedules nothing when the time is rejected, otherwise schedules it as a
    /// delay from now and returns true.
    /// </summary>
    private Boolean SetNotificationTime(DateTime dtWhen)
    {
        DateTime dtBegin;
        DateTime dtEnd;
        Boolean bOvernight = false;

        dtBegin = parseTime(globals.sSettingsTimingBegin, System.DateTime.Now);
        dtEnd = parseTime(globals.sSettingsTimingEnd, System.DateTime.Now);

        // A begin later than the end means the allowed window wraps past midnight.
        if (dtBegin > dtEnd)
        {
            bOvernight = true;
        }
        else
        {
            bOvernight = false;
        }

        // The daily window is not applied in own-times mode (99999); only hour and minute are
        // compared.
        if (99999 != globals.iSettingsTiming)
        {
            if (bOvernight)
            {
                // Overnight, e.g. 22:00–06:00: 12:00 is both before begin and after end, so it is
                // rejected, while 23:30 is kept.
                Boolean bBeforeBegin = dtBegin.Hour > dtWhen.Hour || (dtBegin.Hour == dtWhen.Hour && dtBegin.Minute > dtWhen.Minute);
                Boolean bAfterEnd = dtEnd.Hour < dtWhen.Hour || (dtEnd.Hour == dtWhen.Hour && dtEnd.Minute < dtWhen.Minute);
                if (bBeforeBegin && bAfterEnd)
                {
                    return false;
                }
            }
            else
            {
                // Same day, e.g. 08:00–16:00: 07:30 and 16:01 are rejected, while both ends are
                // inclusive.
                if (dtBegin.Hour > dtWhen.Hour)
                {
                    return false;
                }
                if (dtBegin.Hour == dtWhen.Hour && dtBegin.Minute > dtWhen.Minute)
                {
                    return false;
                }

                if (dtEnd.Hour < dtWhen.Hour)
                {
                    return false;
                }
                if (dtEnd.Hour == dtWhen.Hour && dtEnd.Minute < dtWhen.Minute)
                {
                    return false;
                }
            }
        }

        if (System.DateTime.Now > dtWhen)
        {
            return false;
        }

        // Bits 1 through 64 allow Monday through Sunday; a time whose weekday bit is unset is
        // rejected, e.g. mask 31 allows only Monday to Friday.
        if (((globals.iSettingsDayMask & 1) > 0) && (dtWhen.DayOfWeek == System.DayOfWeek.Monday))
        {

        }
        else
        {
            if (((globals.iSettingsDayMask & 2) > 0) && (dtWhen.DayOfWeek == System.DayOfWeek.Tuesday))
            {

            }
            else
            {
                if (((globals.iSettingsDayMask & 4) > 0) && (dtWhen.DayOfWeek == System.DayOfWeek.Wednesday))
                {

                }
                else
                {
                    if (((globals.iSettingsDayMask & 8) > 0) && (dtWhen.DayOfWeek == System.DayOfWeek.Thursday))
                    {

                    }
                    else
                    {
                        if (((globals.iSettingsDayMask & 16) > 0) && (dtWhen.DayOfWeek == System.DayOfWeek.Friday))
                        {

                        }
                        else
                        {
                            if (((globals.iSettingsDayMask & 32) > 0) && (dtWhen.DayOfWeek == System.DayOfWeek.Saturday))
                            {

                            }
                            else
                            {
                                if (((globals.iSettingsDayMask & 64) > 0) && (dtWhen.DayOfWeek == System.DayOfWeek.Sunday))
                                {

                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
        }
        TimeSpan tp = dtWhen - System.DateTime.Now;
        SetNotificationDelay(tp);

        return true;
    }


    /// <summary>
    /// Tries the same clock time on seven consecutive days; each day is checked on its own, so
    /// today's time is dropped if it has already passed.
    /// </summary>
    private void SetNotificationWeek(DateTime dtWhen)
    {
        for (int i = 0; i < 7; i++)
        {
            SetNotificationTime(dtWhen);
            dtWhen = dtWhen.AddDays(1);
        }
    }

    /// <summary>
    /// Steps forward from now by iTime minutes until seven days ahead and stops after 64 accepted
    /// times; e.g. every 30 minutes gives 336 candidates, but at most 64 are scheduled.
    /// </summary>
    private void SetNotificationDelayEvents(int iTime)
    {
        int iCount = 0;
        DateTime dtEvent = System.DateTime.Now;
        while (dtEvent < System.DateTime.Now.AddDays(7))
        {
            dtEvent = dtEvent.AddMinutes(iTime);
            if (SetNotificationTime(dtEvent))
            {
                iCount++;
            }
            if (64 == iCount)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Timing 0 schedules nothing, 99999 uses up to eight own clock times selected by bits 1–128,
    /// and any other value is a repeat interval in minutes.
    /// </summary>
    public void SetNotifications()
    {

        iID = 1;

        if (globals.iSettingsTiming == 0)
        {
            return;
        }
        if (99999 == globals.iSettingsTiming)
        {
            DateTime dtWhen;

            if (((globals.iSettingsTimingOwn & 1) > 0))
            {
                dtWhen = parseTime(globals.sSettingsOwnTime1, System.DateTime.Now);
                SetNotificationWeek(dtWhen);
            }
            if (((globals.iSettingsTimingOwn & 2) > 0))
            {
                dtWhen = parseTime(globals.sSettingsOwnTime2, System.DateTime.Now);
                SetNotificationWeek(dtWhen);
            }
            if (((globals.iSettingsTimingOwn & 4) > 0))
            {
                dtWhen = parseTime(globals.sSettingsOwnTime3, System.DateTime.Now);
                SetNotificationWeek(dtWhen);
            }
            if (((globals.iSettingsTimingOwn & 8) > 0))
            {
                dtWhen = parseTime(globals.sSettingsOwnTime4, System.DateTime.Now);
                SetNotificationWeek(dtWhen);
            }
            if (((globals.iSettingsTimingOwn & 16) > 0))
            {
                dtWhen = parseTime(globals.sSettingsOwnTime5, System.DateTime.Now);
                SetNotificationWeek(dtWhen);
            }
            if (((globals.iSettingsTimingOwn & 32) > 0))
            {
                dtWhen = parseTime(globals.sSettingsOwnTime6, System.DateTime.Now);
                SetNotificationWeek(dtWhen);
            }
            if (((globals.iSettingsTimingOwn & 64) > 0))
            {
                dtWhen = parseTime(globals.sSettingsOwnTime7, System.DateTime.Now);
                SetNotificationWeek(dtWhen);
            }
            if (((globals.iSettingsTimingOwn & 128) > 0))
            {
                dtWhen = parseTime(globals.sSettingsOwnTime8, System.DateTime.Now);
                SetNotificationWeek(dtWhen);
            }



        }
        else
        {
            SetNotificationDelayEvents(globals.iSettingsTiming);
        }
    }

    /// <summary>
    /// Also drops any pending one-shot delay.
    /// </summary>
    private void clearNotifications()
    {
        b10MinDelay = false;
        NotifyClear();
    }

    void Start()
    {
        bAppRunState = true;

        // Notification permission is requested before the first clear.
        NotifyAuthorize();

        clearNotifications();

    }
    void Update()
    {
    }

    void OnApplicationFocus(bool hasFocus)
    {
        bFocus = hasFocus;
        if (bFocus)
        {
            if (!bCleared)
            {
                // Scheduled notifications are removed as soon as the app is back in focus.
                clearNotifications();

                bCleared = true;
                // After more than 9 minutes away in settings, programs, statistics, help or
                // player, the app moves to the timing state with iNotifyCount 3 and the player in
                // its state 3.
                if ((dtSuspendTime.AddMinutes(9) < System.DateTime.Now) && ((2 == globals.iProgramState) || (3 == globals.iProgramState) || (5 == globals.iProgramState) || (6 == globals.iProgramState) || (7 == globals.iProgramState)))
                {
                    globals.iProgramState = 4;
                    globals.iNotifyCount = 3;
                    vPlayer.SetPlayerState(3);
                }
            }
        }
        else
        {
            // A pending one-shot delay replaces the regular schedule for this suspend.
            if (b10MinDelay)
            {
                SetNotificationDelay(System.TimeSpan.FromMinutes(iDelayAmount));
            }
            else
            {
                SetNotifications();
            }
            bCleared = false;
            b10MinDelay = false;
            dtSuspendTime = System.DateTime.Now;

        }
    }

    void OnApplicationPause(bool bPauseState)
    {
    }

    void OnDestroy()
    {
        NotifyClear();
    }
}

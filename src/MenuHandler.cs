/*
 * Drives the app's screens as a state machine keyed on globals.iProgramState, where each value
 * from 0 to 11 stands for one panel: language, register, settings, programs, timing, statistics,
 * help, player, terms, buy, departments and exiting. Other code changes the state through select,
 * the coroutines or globals directly. Update applies a change on the next frame by hiding the
 * panel of the previous state and showing the panel of the new one. The first Update after globals
 * reports init and settings ready runs a one-time licence and first-run setup that picks the
 * starting state. Every frame it also chooses which player menu variant is visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;

using System.Text;



using UnityEngine.Networking;
using UnityEngine.Rendering;


public class MenuHandler : MonoBehaviour
{
    public GameObject MenuMain;
    public GameObject MenuPlayer;
    public GameObject MenuPlayerBig;
    public GameObject MenuPlayerP;

    public GameObject lrPrograms;                //3
    public GameObject lrTiming;
    public GameObject lrStatistics;
    public GameObject lrSettings;
    public GameObject lrHelp;
    public GameObject lrPlayer;                  //7
    public GameObject lrLanguage;
    public GameObject lrTerms;
    public GameObject lrRegister;
    public GameObject lrBuy;                    // 9
    public GameObject lrDepartment;                    // 10

    public GameObject goExiting;                //11

    public Toggle tglPrograms;
    public Toggle tglTiming;
    public Toggle tglStatistics;
    public Toggle tglSettings;
    public Toggle tglHelp;
    public GameObject goTermsRegister;
    public GameObject goTermsExpired;

    /// <summary>
    /// Starts outside 0–11 so that the first applied state matches no hide case and only the new
    /// panel is shown.
    /// </summary>
    private int iPrevState = 999;

    public helpPlayer hlpPlayer; // where to connect to game instance

    public terms Terms;
    public settings Settings;
    public register Register;


    //-------------------------------------
    private bool bMenuPlayerVisible = false;
    /// <summary>
    /// True until the one-time setup in Update has run; cleared at its end so the setup never
    /// repeats.
    /// </summary>
    private bool bLocalInit = true;
    /// <summary>
    /// Licence code from Terms.GetPkgLic; an empty string means there is none.
    /// </summary>
    private string sPkgLic = "";
    public iap Iap;

    /// <summary>
    /// Only records the requested tab; the panels change on the next Update, which compares the
    /// state with iPrevState.
    /// </summary>
    public void select(int iTab)
    {
        globals.iProgramState = iTab;
    }

    /// <summary>
    /// Gives the state for a licensed, non-first-run start; 4 is the timing panel.
    /// </summary>
    private int GetCmdMode()
    {
        return 4;
    }

    /// <summary>
    /// Coroutine that lowers globals.currCountdownValue by one each second and quits the app when
    /// it reaches zero, so the default 600 gives about ten minutes unless other code raises the
    /// value again in the meantime.
    /// </summary>
    public System.Collections.IEnumerator StartExitCounter(float countdownValue = 600)
    {
        globals.currCountdownValue = countdownValue;
        while (globals.currCountdownValue > 0)
        {
            yield return new WaitForSeconds(1);
            globals.currCountdownValue--;
        }
        Application.Quit();
    }

    /// <summary>
    /// Coroutine that switches to the given state after a 3 second wait.
    /// </summary>
    public System.Collections.IEnumerator Debugmode(int iMode)
    {

        yield return new WaitForSeconds(3.0f);
        globals.iProgramState = iMode;
    }

    private void OnApplicationQuit()
    {
        // Requests the exiting state (11), whose panel is goExiting.
        globals.iProgramState = 11;
    }

    void Start()
    {

        // The data path is set before anything else runs.
        globals.SetDataPath();
        // Every menu and most panels start hidden; lrPrograms and lrStatistics are hidden in the
        // first setup pass of Update.
        MenuMain.SetActive(false);
        MenuPlayer.SetActive(false);
        MenuPlayerBig.SetActive(false);
        MenuPlayerP.SetActive(false);

        lrTiming.SetActive(false);
        lrSettings.SetActive(false);
        lrHelp.SetActive(false);
        lrPlayer.SetActive(false);
        lrTerms.SetActive(false);
        lrRegister.SetActive(false);
        lrLanguage.SetActive(false);
        lrBuy.SetActive(false);
        lrDepartment.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // The setup and state handling wait until globals reports both init and settings as ready.
        if (!globals.bInitReady)
        {
            return;
        }
        if (!globals.bSettingsLoaded)
        {
            return;
        }

        if (bLocalInit)
        {
            lrStatistics.SetActive(false);
            lrPrograms.SetActive(false);

            // On first run the stored preferences are reset to their defaults, with "---" as the
            // unset department list.
            if (1 == globals.iFirstTime)
            {

                PlayerPrefs.SetString("lictype", "");
                PlayerPrefs.SetString("Reporting", "");
                PlayerPrefs.SetInt("ReportingCheck", 0);
                PlayerPrefs.SetString("Departments", "---");
                PlayerPrefs.SetString("DepartmentsPrev", "-");
                PlayerPrefs.SetString("Department", "-");
                PlayerPrefs.SetString("email", "");
                PlayerPrefs.SetInt("RandomPos", 0);
                PlayerPrefs.SetInt("PositivePos", 0);
                PlayerPrefs.Save();
            }

            // A non-empty package licence puts the app in standalone mode without personal
            // licensing or activation email; with none, the licence field in settings is disabled.
            sPkgLic = Terms.GetPkgLic();
            if ("" != sPkgLic)
            {
                globals.bActivationEmail = false;
                globals.bStandalone = true;
                globals.bPersonalLicencing = false;
            }
            else
            {
                Settings.LicFieldDisable();
            }
            // Expiry date of the licence code from settings; it is compared with the package
            // licence and the current time below.
            System.DateTime liccode = globals.LicenceValidate(globals.sSettingsLicCode);

            //"lictype" droid: "company" or "personal" ios: "company" or " "
            if ("" == PlayerPrefs.GetString("lictype"))
            {
                // With no stored licence type, standalone installs are stored as "company";
                // otherwise an existing settings code is sent to Terms.UpdateLicense, but not on
                // first run.
                if (globals.bStandalone)
                {
                    //company
                    PlayerPrefs.SetString("lictype", "company");
                    PlayerPrefs.Save();
                }
                else
                {
                    if ("" != globals.sSettingsLicCode)
                    {
                        if (1 != globals.iFirstTime)
                        {
                            Terms.UpdateLicense(globals.sSettingsLicCode);
                        }
                    }
                }
            }
            else
            {
                if ("company" == PlayerPrefs.GetString("lictype"))
                {
                    //company
                    globals.bPersonalLicencing = false;
                }
            }

            // The later-expiring licence wins, e.g. a package code valid one year longer replaces
            // the settings code and marks settings to be saved and reloaded.
            if (globals.bStandalone)
            {
                System.DateTime pkglic = globals.LicenceValidate(sPkgLic);
                if (pkglic > liccode)
                {
                    globals.sSettingsLicCode = sPkgLic;
                    globals.bSettingsNeedSave = true;
                    globals.bSettingsNeedLoad = true;
                    liccode = pkglic;
                }
            }

            if (globals.bPersonalLicencing)
            {
                Iap.Initialize();
            }

            // The licence counts as valid only while now is earlier than its expiry.
            if (System.DateTime.Now < liccode)
            {
                globals.bLicOk = true;
            }

            // A first run always opens the language panel (0), whatever the licence state.
            if (1 == globals.iFirstTime)
            {
                globals.iProgramState = 0;
            }
            else
            {
                if (globals.bLicOk)
                {
                    // An empty stored department list is normalised to "-"; "---" and "-" skip the
                    // department checks.
                    string sDepartments = PlayerPrefs.GetString("Departments", "---");
                    if ("" == sDepartments)
                    {
                        sDepartments = "-";
                        PlayerPrefs.SetString("Departments", sDepartments);
                        PlayerPrefs.Save();
                    }
                    if ("---" != sDepartments && "-" != sDepartments)
                    {
                        // The department panel (10) opens when the list differs from
                        // DepartmentsPrev or no department is chosen yet, with bInitDepartments
                        // cleared so it is set up again.
                        if (PlayerPrefs.GetString("DepartmentsPrev", "-") != PlayerPrefs.GetString("Departments", "-"))
                        {

                            globals.bInitDepartments = false;
                            globals.iProgramState = 10;
                        }

                        if ("" == globals.sDepartment || "-" == globals.sDepartment)
                        {
                            globals.bInitDepartments = false;
                            globals.iProgramState = 10;
                        }

                    }

                    // Without a department prompt, a licensed start goes to the timing panel.
                    if (globals.iProgramState != 10)
                    {
                        globals.iProgramState = GetCmdMode();
                    }
                }
                else
                {
                    // Without a valid licence, standalone installs open the register panel in its
                    // state 2; other installs only refresh the licence if a code exists.
                    if (globals.bStandalone)
                    {
                        Register.StateChange(2);
                        globals.iProgramState = 1;
                    }
                    else
                    {
                        if ("" != globals.sSettingsLicCode)
                        {
                            Terms.UpdateLicense(globals.sSettingsLicCode);

                        }
                    }
                }
            }
            bLocalInit = false;
        }

        if (bMenuPlayerVisible)
        {
            // On small screens only portrait and landscape-left choose a variant, so other
            // orientations keep whichever variant was last shown.
            if (globals.bGuiSmallScreen)
            {
                if (DeviceOrientation.Portrait == globals.Orientation)
                {
                    MenuPlayerP.SetActive(true);
                    MenuPlayerBig.SetActive(false);
                }
                if (DeviceOrientation.LandscapeLeft == globals.Orientation)
                {
                    MenuPlayerP.SetActive(false);
                    MenuPlayerBig.SetActive(true);
                }
            }
            else
            {
                MenuPlayer.SetActive(true);
            }
        }
        else
        {
            MenuPlayer.SetActive(false);
            MenuPlayerBig.SetActive(false);
            MenuPlayerP.SetActive(false);
        }

        // Nothing below runs unless the state changed since the last applied one.
        if (globals.iProgramState == iPrevState)
        {
            return;
        }
        // Any state change resets the exit timer in globals.
        globals.ExitTimerReset();

        // Hides only the panel of the state being left; leaving timing also clears
        // globals.iNotifyCount, and leaving the player hides the player menu.
        switch (iPrevState)
        {

            case 0:
                lrLanguage.SetActive(false);
                break;
            case 1:
                lrRegister.SetActive(false);
                break;
            case 2:
                lrSettings.SetActive(false);
                break;
            case 3:
                lrPrograms.SetActive(false);
                break;
            case 4:
                lrTiming.SetActive(false);
                globals.iNotifyCount = 0;
                break;
            case 5:
                lrStatistics.SetActive(false);
                break;
            case 6:
                lrHelp.SetActive(false);
                break;
            case 7:
                lrPlayer.SetActive(false);
                bMenuPlayerVisible = false;
                break;
            case 8:
                lrTerms.SetActive(false);
                break;
            case 9:
                lrBuy.SetActive(false);
                break;
            case 10:
                lrDepartment.SetActive(false);
                break;
            case 11:
                goExiting.SetActive(false);
                break;
        }

        // Shows the new state's panel; tab states turn on MenuMain and set their toggle so the tab
        // bar matches the state.
        switch (globals.iProgramState)
        {
            //----- LANGUAGE
            case 0:
                lrLanguage.SetActive(true);
                break;

            //----- REGISTER
            case 1:
                MenuMain.SetActive(false);

                // The register panel opens in its state 0 when activation by email is on, else in
                // state 2.
                if (globals.bActivationEmail) Register.StateChange(0);
                else Register.StateChange(2);

                lrRegister.SetActive(true);
                break;

            //----- SETTINGS
            case 2:
                MenuMain.SetActive(true);
                lrSettings.SetActive(true);
                tglSettings.isOn = true;
                break;

            //----- PROGRAMS
            case 3:
                MenuMain.SetActive(true);
                lrPrograms.SetActive(true);
                tglPrograms.isOn = true;
                break;

            //----- TIMING
            case 4:
                MenuMain.SetActive(true);
                lrTiming.SetActive(true);
                tglTiming.isOn = true;
                // Counts each entry into the timing panel.
                globals.iRandomize++;
                break;

            //----- STATISTICS
            case 5:
                MenuMain.SetActive(true);
                lrStatistics.SetActive(true);
                tglStatistics.isOn = true;
                // Each entry into statistics clears globals.bFirstQueryDone.
                globals.bFirstQueryDone = false;
                break;

            //----- HELP
            case 6:
                MenuMain.SetActive(true);
                lrHelp.SetActive(true);
                // The help player is put into its state 0 on each entry.
                hlpPlayer.SetPlayerState(0);
                tglHelp.isOn = true;
                break;

            //----- PLAYER
            case 7:
                MenuMain.SetActive(false);
                bMenuPlayerVisible = true;
                lrPlayer.SetActive(true);
                break;

            //----- TERMS
            case 8:
                lrTerms.SetActive(true);
                break;
            //----- BUY
            case 9:
                lrBuy.SetActive(true);

                if (globals.bPersonalLicencing == true)
                {
                    Application.OpenURL("https://" + parser.Txt("_URL_CONTINUE"));
                }
                break;

            //----- DEPARTMENTS
            case 10:
                MenuMain.SetActive(false);
                lrDepartment.SetActive(true);
                break;

            //----- EXITING
            case 11:
                MenuMain.SetActive(false);
                goExiting.SetActive(true);
                break;
        }

        // Marks this state as applied so the next frame does nothing until it changes again.
        iPrevState = globals.iProgramState;
    }
}

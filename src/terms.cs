/*
 * Drives the terms-of-use acceptance and the license exchanges with the licensing server, and
 * reports results through globals and PlayerPrefs. AcceptTerms stores the accepted EULA revision
 * and then either moves straight to program state 2 or starts UpdateLicenseTask. That task polls
 * the server every 10 seconds until it gets a valid, unexpired license or a definite rejection.
 * Start launches UpdateReportingStatus, a long-running coroutine that refreshes reporting data and
 * then departments through UpdateReportingDepartments. Purchase callbacks hand a transaction id to
 * PurchaseSucceedTask, which registers the subscription and clears globals.bBuyDelay when it
 * finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using System;

// TOS and license registeration and updates
// currently also handles license server communications

public class terms : MonoBehaviour {
    
    public UnityEngine.UI.Toggle tglAccept;
    public UnityEngine.UI.InputField inputSettingsLic;

    /// <summary>
    /// Holds the raw reply of the email request, "status:pinok" after a pin reply that carries a
    /// license, or the reply of a rejected subscription.
    /// </summary>
    public string sServerResponseMessage = "";
    /// <summary>
    /// Error text from the last failed email or pin request.
    /// </summary>
    public string sError = "";
    // 0=no response,1=success,2=waiting response,3=error
    public int   iServerResponse;
    public int   iServerResponsePrev;

    private string sEmailPrev = "";
    private string sPinPrev;
    private string sEmailPrevP = "";
    private string sPinPrevP;
    private bool bStatus = false;
    private int iState = 1;

    /// <summary>
    /// Status line for license and subscription progress; the coroutines write fixed Finnish texts
    /// into it directly instead of looking them up through parser.
    /// </summary>
    public Text txtLicEndMessage;

    public GameObject goContentRegister;
    public GameObject goContentExpired;
    /// <summary>
    /// Re-activated when a subscription reply is rejected, so the user can try buying again.
    /// </summary>
    public GameObject goButtonBuy;
    public iap        Iap;

    /// <summary>
    /// Transaction id from the previous PurchaseSucceed call; a registration is started only while
    /// this is still empty.
    /// </summary>
    private string sTrxIdPrev = "";

    private int iStatePrev = 0;
    /// <summary>
    /// Language seen in the previous frame; it starts at 0, so the first frame with a non-zero
    /// language counts as a change and resets iState to 1.
    /// </summary>
    private int iLanguagePrev = 0;

    private void Awake()
    {
        // Runs in Awake, so the license mode is set before this object's Start launches the
        // reporting coroutine.
        globals.SetLicMode();
    }


    public void ConfirmEmail()
    {
    }

    public void ConfirmEmailP()
    {
    }

    /// <summary>
    /// Sends the escaped email address with the current language and fixed version parameters. The
    /// outcome goes to iServerResponse: 2 while waiting, then either 3 with the error in sError or
    /// 1 with the reply in sServerResponseMessage.
    /// </summary>
    IEnumerator ConfirmEmailTask(string sEmail)
    {
        iServerResponse = 2;
        string sUrl = "https://licensing.example/public/register_email.php?email=" + WWW.EscapeURL(sEmail);
        sUrl = sUrl + "&language=" + globals.iSettingsLanguage.ToString();
        sUrl = sUrl + "&version=3.2";
        sUrl = sUrl + "&v2=360";
        Debug.Log(sUrl);
        var www = UnityWebRequest.Get(sUrl);
        // Timeout in seconds; every request in this class uses the same 5-second limit.
        www.timeout = 5;
        yield return www.Send();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            sError = www.error;
            iServerResponse = 3;
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            sServerResponseMessage = www.downloadHandler.text;
            iServerResponse = 1;
        }
    }

    public void ConfirmPin()
    {
    }

    public void ConfirmPinP()
    {
    }


    /// <summary>
    /// Follows the same flow as the email request but goes to a different host and adds the pin. A
    /// reply starting with "lic:" means the pin was accepted: the 30 characters after the prefix
    /// become the stored license code and a settings load is requested. Any other reply is passed
    /// on unchanged as the message.
    /// </summary>
    IEnumerator ConfirmPinTask(string sEmail, string sPin)
    {
        iServerResponse = 2;
        string sUrl = "https://registration.example/public/register_email.php?email=" + WWW.EscapeURL(sEmail) + "&pin=" + WWW.EscapeURL(sPin);
        sUrl = sUrl + "&language=" + globals.iSettingsLanguage.ToString();
        var www = UnityWebRequest.Get(sUrl);
        www.timeout = 5;
        yield return www.Send();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            sError = www.error;
            iServerResponse = 3;
        }
        else
        {
            string sCode = "";
            iServerResponse = 1;
            sCode = www.downloadHandler.text;
            if ( "lic:" == sCode.Substring(0, 4))
            {
                sServerResponseMessage = "status:pinok";
                // Takes characters 4 through 33, which is the code right after the four-character
                // prefix.
                globals.sSettingsLicCode = sCode.Substring(4, 30);
                globals.bSettingsNeedLoad = true;
            }
            else
                sServerResponseMessage = www.downloadHandler.text;
        }
    }

    /// <summary>
    /// Returns to program state 0.
    /// </summary>
    public void Back()
    {
        globals.iProgramState = 0;
    }

    /// <summary>
    /// Records the accepted revision under the EulaRev key, shows the current license code in the
    /// settings field and flags the settings for saving. If the license is already valid, it jumps
    /// to state 2. Otherwise it starts the license refresh loop with the stored code, and that loop
    /// decides the next state.
    /// </summary>
    public void AcceptTerms()
    {
        PlayerPrefs.SetInt("EulaRev", globals.iEulaRev);
        inputSettingsLic.text = globals.sSettingsLicCode;
        globals.bSettingsNeedSave = true;
        if (globals.bLicOk)
            globals.iProgramState = 2;
        else
            UpdateLicense(globals.sSettingsLicCode);
    }



    private string GetRegKeyLM(string sValue)
    {
        return "";
    }


    private string GetRegKeyCU(string sValue)
    {
        return "";
    }


    /// <summary>
    /// Returns a stored package license or an empty string. The package type "pkg_msi_user" returns
    /// empty at once. Otherwise the CU regkey value is tried first, and the LM value is read only
    /// when that is not exactly 30 characters long. A value of any other length is discarded, so
    /// the result is either a 30-character code or empty.
    /// </summary>
    public string GetPkgLic()
    {
        string sLic = "";
        string sType = GetRegKeyCU("pkgtype");

        if ("pkg_msi_user"  == sType)
            return "";
        sLic = GetRegKeyCU("regkey");
        if (30 != sLic.Length)
            sLic = GetRegKeyLM("regkey");
        if (30 != sLic.Length)
            sLic = "";
        return sLic;
    }


    // Use this for initialization
    void Start () {

        // Started once per component; the coroutine waits 20 seconds before its first check.
        StartCoroutine(UpdateReportingStatus());
    }

    // Update is called once per frame
    void Update()
    {
        if (globals.iSettingsLanguage != iLanguagePrev)
        {
            iLanguagePrev = globals.iSettingsLanguage;
            iState = 1;
        }
    }

    /// <summary>
    /// Each call starts its own coroutine, so two calls run two independent refresh loops.
    /// </summary>
    public void UpdateLicense(string sLic)
    {
        StartCoroutine(UpdateLicenseTask(sLic));
    }

    /// <summary>
    /// Refreshes the license for sLic until the outcome is final. A network or HTTP error leaves
    /// the loop active and retries after 10 seconds. A "lic:" reply stores the new code and license
    /// type, then validates the code. An unparseable code sets state 1 and stops; an expired one
    /// sets state 9 and keeps polling; a valid one flags save and load, sets bLicOk and state 4,
    /// and stops. Any other reply sets state 1 and stops.
    /// </summary>
    IEnumerator UpdateLicenseTask(string sLic)
    {
        // license validator task start
        bool bLicCheckActive = true;

        while (bLicCheckActive == true)
        {
            iServerResponse = 2;
            string sUrl = "https://licensing.example/public/register_lic.php?action=refresh";
            sUrl = sUrl + "&lic=" + WWW.EscapeURL(sLic) + "&apiversion=341";
            txtLicEndMessage.text = "Otetaan yhteys palvelimeen";
            var www = UnityWebRequest.Get(sUrl);
            www.timeout = 5;
            yield return www.Send();
            if (www.isNetworkError || www.isHttpError)
            {
                txtLicEndMessage.text = "Yhteyttä palvelimeen ei saatu tarkista verkkoyhteys ja yritä uudestaan (" + www.error + ")";
                Debug.Log(www.error);
            }
            else
            {
                string sCode = "";
                sCode = www.downloadHandler.text;
               
                if ("lic:" == sCode.Substring(0, 4))
                {
                    // The server's code replaces the stored one before validation, so even a code
                    // that then fails validation overwrites the previous value.
                    globals.sSettingsLicCode = sCode.Substring(4, 30);

                    // Reads 12 characters from index 35. After "lic:" (0-3) and the 30-character
                    // code (4-33), one separator character at index 34 is skipped, so a reply
                    // shaped like lic:<code><separator>type=company marks a company license.
                    // Anything else at that position is saved as personal.
                    if ("type=company" == sCode.Substring(35, 12))
                    {
                        PlayerPrefs.SetString("lictype", "company");
                        Debug.Log("lictype: company");
                    }
                    else
                    {
                        PlayerPrefs.SetString("lictype", "personal");
                        Debug.Log("lictype: personal");
                    }

                    // license update ok - expire date
                    DateTime dtExpireDate = globals.LicenceValidate(globals.sSettingsLicCode);
                    // A default(DateTime) result from LicenceValidate is handled as a parsing
                    // failure.
                    if (default(DateTime) == dtExpireDate)
                    {
                        // error in license parsing
                        globals.iProgramState = 1;
                        Debug.Log("Invalid License");
                        txtLicEndMessage.text = "Invalid License";
                        bLicCheckActive = false;
                    }
                    else
                    {
                        // Compared against local time. An expired license sets state 9 but leaves
                        // bLicCheckActive true, so the server is asked again after the 10-second
                        // delay.
                        if (DateTime.Now > dtExpireDate)
                        {
                            Debug.Log("license is expired");
                            {
                                // license expired
                                globals.iProgramState = 9;
                            }
                        }
                        else
                        {   // license ok
                            Debug.Log("license is updated and valid");
                            txtLicEndMessage.text = "Lisenssi uusittu";
                            globals.bSettingsNeedSave = true;
                            globals.bSettingsNeedLoad = true;
                            globals.bLicOk = true;
                            // Both save and load are requested, and state 4 ends the check.
                            globals.iProgramState = 4;
                            bLicCheckActive = false;
                        }
                    }
                }
                else
                {
                    // error message - license invalid/not found
                    globals.iProgramState = 1;
                    txtLicEndMessage.text = sServerResponseMessage;
                    bLicCheckActive = false;
                }

            }
            // Only network errors and expired licenses reach this point with the loop still
            // active.
            if (bLicCheckActive == true)
            {
                // query license server for updates each 10 seconds until license is ok or something non recoverable happens
                // no user interaction possible in this state
                Debug.Log("10 sec lic check delay");
                yield return new WaitForSeconds(10);
            }

        }
    }

    /// <summary>
    /// Fetches the department list for the license, keyed by the first 20 characters of its code.
    /// An error leaves the stored list untouched. A successful reply is stored in
    /// globals.sDepartments and persisted under "Departments", with an empty reply saved as "-".
    /// </summary>
    IEnumerator UpdateReportingDepartments()
    {

        string sUrl = "";
        string sLic = "";

        // Codes shorter than 20 characters are skipped without sending a request.
        if (globals.sSettingsLicCode.Length >= 20)
        {
            sLic = globals.sSettingsLicCode.Substring(0, 20);
            // license server url and parameters
            sUrl = "https://licensing.example/public/departments.php?input=" + sLic;

            var www = UnityWebRequest.Get(sUrl);
            www.timeout = 5;
            yield return www.Send();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                // dont do anything
            }
            else
            {
                Debug.Log(www.downloadHandler.text);
                // departments in same string
                globals.sDepartments = www.downloadHandler.text;
                if ("" == globals.sDepartments)
                    globals.sDepartments = "-"; // store as invalid lic
                // PlayerPrefs.Save writes to disk now rather than at application exit.
                PlayerPrefs.SetString("Departments", globals.sDepartments);
                PlayerPrefs.Save();
            }
        }
    }


    /// <summary>
    /// Runs for the lifetime of the component and starts after a 20-second delay. While
    /// globals.bStandalone is false, it looks every 4 hours at whether the reporting check is due.
    /// When it is, it refreshes the license and keeps or clears the reporting data. Once
    /// bStandalone becomes true, it leaves that loop for good and instead refreshes departments
    /// every 4 hours whenever reporting data is present.
    /// </summary>
    IEnumerator UpdateReportingStatus()
    {
        // license renewal handling task
        int   iTimeStamp = 0;
        string sUrl = "";
        // Marks a request as pending before the first wait; this coroutine sets no other response
        // value afterwards.
        iServerResponse = 2;
        // dont run immediately. 
        yield return new WaitForSeconds(20);
        // run periodically to update status if needed
        while (globals.bStandalone == false)
        {
            // Codes shorter than 20 characters skip the check but still wait the full 4 hours.
            if (globals.sSettingsLicCode.Length >= 20)
            {
                // run updates max once per day
                iTimeStamp = PlayerPrefs.GetInt("ReportingCheck");
                // Due when GetEpoch() minus one exceeds the timestamp saved after the last
                // successful reporting update; a missing ReportingCheck key reads as 0.
                if (globals.GetEpoch() - 1 > iTimeStamp)
                {
                    // license server url and parameters
                    sUrl = "https://licensing.example/public/register_lic.php?action=refresh";
                    sUrl = sUrl + "&lic=" + WWW.EscapeURL(globals.sSettingsLicCode) + "&apiversion=341";
                    var www = UnityWebRequest.Get(sUrl);
                    www.timeout = 5;
                    yield return www.Send();
                    if (www.isNetworkError || www.isHttpError)
                    {
                        Debug.Log(www.error);
                        // dont do anything
                    }
                    else
                    {
                        string sCode = "";
                        sCode = www.downloadHandler.text;
                        if ("lic:" == sCode.Substring(0, 4))
                        {
                            // Splits on commas, so a reply like lic:<code>,<x>,<reporting> gives
                            // three entries. Only a reply with exactly three fields is used, and
                            // its third field holds the reporting data; any other field count
                            // changes nothing.
                            string[] entries = sCode.Split(new string[] { ",", "," }, StringSplitOptions.None);
                            if ( 3 == entries.Length)
                            {
                                Debug.Log(entries[2]);
                                string sReporting = entries[2];
                                // lic updated to have reporting data
                                if (sReporting.Length > 10)
                                {
                                    Debug.Log(sReporting);
                                    PlayerPrefs.SetString("Reporting", sReporting);
                                    // The timestamp is saved only on success, so failures and
                                    // cleared data leave the check due again on the next 4-hour
                                    // pass.
                                    PlayerPrefs.SetInt("ReportingCheck", globals.GetEpoch());
                                    globals.sReporting = sReporting;
                                    PlayerPrefs.Save();
                                    // A fresh department list is fetched right after new reporting
                                    // data is stored.
                                    StartCoroutine(UpdateReportingDepartments());
                                }
                                else
                                {   // license not updated or license not valid-> clear status
                                    PlayerPrefs.SetString("Reporting", "");
                                    globals.sReporting = "";
                                    PlayerPrefs.Save();
                                }
                            }
                        }
                        else
                        {   // license not updated or license not valid-> clear status
                            // A reply without the lic: prefix also clears the reporting data.
                            PlayerPrefs.SetString("Reporting", "");
                            globals.sReporting = "";
                            PlayerPrefs.Save();
                        }
                    }
                }
            }
            // 3600*4 seconds gives 4 hours between passes.
            yield return new WaitForSeconds(3600*4);
        }
        // endless loop - update reporting departments status on 4 hours intervals
        while (true)
        {
            // With empty reporting data, no department refresh is started.
            if ( "" != globals.sReporting )
            {
                StartCoroutine(UpdateReportingDepartments());
            }
            yield return new WaitForSeconds(3600 * 4);
        }
    }

    public void OrderClick()
    {
        OpenWebStore();
    }

    /// <summary>
    /// Opens the web store address from the text table with an https prefix, then asks the
    /// application to quit.
    /// </summary>
    public void OpenWebStore()
    {
        Application.OpenURL("https://" + parser.Txt("_URL_CONTINUE")); // web store 
        Application.Quit();
    }

    /// <summary>
    /// Clears the buy delay so the subscribe buttons in the translators switch from the wait text
    /// back to the subscribe text.
    /// </summary>
    public void PurchaseFailed()
    {
        globals.bBuyDelay = false;
    }

    /// <summary>
    /// Only the first transaction id seen by this component starts a registration, because
    /// sTrxIdPrev is never cleared; later calls just record their id.
    /// </summary>
    public void PurchaseSucceed(string sTrxId)
    {
        if ("" == sTrxIdPrev)
            StartCoroutine(PurchaseSucceedTask(sTrxId));
        sTrxIdPrev = sTrxId;
    }

    /// <summary>
    /// Registers the subscription with the transaction id and the current license; non-trial
    /// purchases add paying=1. A lic: reply stores the returned 30-character code, flags save and
    /// load, and sets state 4. Any other reply shows the server text and re-enables the buy button.
    /// A network error only shows a message. In every case bBuyDelay is cleared at the end.
    /// </summary>
    IEnumerator PurchaseSucceedTask(string sTrxId)
    {
        string sUrl = "https://licensing.example/public/register_lic.php?action=subscribe";
        sUrl = sUrl + "&trxid=" + WWW.EscapeURL(sTrxId) + "&lic=" + WWW.EscapeURL(globals.sSettingsLicCode);
        if (false == globals.bSubscriptionTrial)
            sUrl = sUrl + "&paying=1";
        txtLicEndMessage.text = "Otetaan yhteys palvelimeen";
        var www = UnityWebRequest.Get(sUrl);
        www.timeout = 5;
        yield return www.Send();
        if (www.isNetworkError || www.isHttpError)
        {
            txtLicEndMessage.text = "Yhteyttä palvelimeen ei saatu tarkista verkkoyhteys ja yritä uudestaan (" + www.error + ")";
            Debug.Log(www.error);
        }
        else
        {
            string sCode = "";
            sCode = www.downloadHandler.text;
            if ("lic:" == sCode.Substring(0, 4))
            {
                globals.sSettingsLicCode = sCode.Substring(4, 30);
                txtLicEndMessage.text = "Lisenssi uusittu";
                globals.bSettingsNeedSave = true;
                globals.bSettingsNeedLoad = true;
                globals.iProgramState = 4;
            }
            else
            {
                sServerResponseMessage = (www.downloadHandler.text);
                txtLicEndMessage.text = "Tilaaminen epäonnistui. Yritä myöhemmin uudestaan(" + sServerResponseMessage + ")";
                goButtonBuy.SetActive(true);
            }
        }
        globals.bBuyDelay = false;
    }

    /// <summary>
    /// Opens the privacy policy address from the text table with an https prefix.
    /// </summary>
    public void OpenPrivacyLink()
    {
        Application.OpenURL("https://" + parser.Txt("_URL_PRIVACY_POLICY"));
    }


}

/*
 * Downloads video files over HTTP into globals.sDataPath and periodically refreshes an end image.
 * doDownload returns at once with whether the file is already on disk; otherwise it starts
 * doDownloadI. doDownloadI builds the file URL from the quality, language and music settings, runs
 * progressHandler to publish a percentage into globals.iDownloadProgress, and reports the outcome
 * through globals.iDownloadStatus. progressHandler aborts the request when globals.bDownloadAll
 * turns from true to false, which Update forces whenever a download runs outside the programs
 * state. Start clears old media once per media version and, when the end image is absent, starts a
 * loop that fetches it after a delay and then repeatedly at a long interval.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System;
using System.IO;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class downloader : MonoBehaviour
{
    const int DOWNLOAD_STATUS_NONE = 0;
    const int DOWNLOAD_STATUS_DONE = 1;
    const int DOWNLOAD_STATUS_USERABORT = 1;
    const int DOWNLOAD_STATUS_ERROR = 2;
    const int DOWNLOAD_RESULT_START = 1;
    const int DOWNLOAD_RESULT_FILE_AVAILABLE = 2;
    const int SETTINGS_QUALITY_HI = 1;
    const int SETTINGS_QUALITY_MED = 2;
    const int SETTINGS_QUALITY_LO = 3;
    /// <summary>
    /// Request timeout in seconds, assigned to UnityWebRequest.timeout.
    /// </summary>
    const int DOWNLOAD_TIMEOUT_TIME = 180;
    /// <summary>
    /// Delays in seconds for the end-image loop: 200 before the first request and 28800 (eight
    /// hours) between later ones.
    /// </summary>
    const float START_TIMER_INTERVAL_INIT = 200f;
    const float START_TIMER_INTERVAL_RETRY = 28800f;
    /// <summary>
    /// The foreground program state; Update cancels download-all when a download runs in any other
    /// state.
    /// </summary>
    const int STATE_PROGRAMS = 3;

    string progress;
    Transform loaderParent;
    /// <summary>
    /// True for the lifetime of the request in doDownloadI; both the progressHandler loop and
    /// Update read it.
    /// </summary>
    bool isDownload = false;
    /// <summary>
    /// Tells a user-triggered abort apart from a real failure when the request ends with an error.
    /// </summary>
    bool bUserAbort = false;
    int iImgEndCheckDone = 0;
    public UnityEngine.UI.Text txtNetworkError;

    //Cleanup routine to remove older downloaded files
    void cleanup()
    {
        string mediaVersion = "030700"; //Manually increase this value if new material is uploaded to AWS

        // Removal runs only when the stored version differs, so it happens once per version
        // change, including the first start, when GetString returns an empty string.
        if (mediaVersion == PlayerPrefs.GetString("media_version"))
        {
            return;
        }
        //remove old content from clients device
        globals.RemoveDownloadedMediaFiles();

        //Save the version ID, so that we can check if we have the correct set of files
        PlayerPrefs.SetString("media_version", mediaVersion);
        PlayerPrefs.SetInt("img_end", 0);
    }

    //Check if the file exists in saved folder - used only for the help video
    public int doDownloadCheck(string sFile)
    {
        
        // Only checks whether the file exists; unlike doDownload, it starts no download even when
        // it returns DOWNLOAD_RESULT_START.
        txtNetworkError.text = "";
        string sTarget = globals.sDataPath + "/" + sFile;
        if (File.Exists(sTarget))
        {
            print("found");
            return DOWNLOAD_RESULT_FILE_AVAILABLE;
        }
        else
        {
            print("Not found Downloading");
            return DOWNLOAD_RESULT_START;
        }
    }

    //Check if the file exists in saved folder - used only for the exercise video
    public int doDownload(string sFile, bool bHelp = false)
    {
        string sFileLocal;

        txtNetworkError.text = "";
        // Reset here so that callers polling globals.iDownloadStatus do not see the previous
        // download's outcome.
        globals.iDownloadStatus = DOWNLOAD_STATUS_NONE;

        sFileLocal = globals.sDataPath + "/" + sFile;
        print(sFileLocal);
        if (File.Exists(sFileLocal))
        {
            print("found");
            return DOWNLOAD_RESULT_FILE_AVAILABLE;
        }
        else
        {
            print("Not found Downloading");
            // The coroutine continues over later frames, so DOWNLOAD_RESULT_START only means the
            // download has begun; the result arrives later in globals.iDownloadStatus.
            StartCoroutine(doDownloadI(sFile, bHelp));
            return DOWNLOAD_RESULT_START;
        }
    }

    //Handle the download progress display
    IEnumerator progressHandler(UnityWebRequest req)
    {
        // Remembers the download-all flag at the start, so only a change from true to false counts
        // as an abort.
        bool bStatusPrev = globals.bDownloadAll;

        while (isDownload)
        {
            Debug.Log("Downloading : " + (req.downloadProgress * 100).ToString() + "%");
            // downloadProgress runs from 0 to 1 and is truncated to a whole percent, so 0.457
            // gives 45.
            globals.iDownloadProgress = (int)(req.downloadProgress * 100);
            yield return new WaitForSeconds(0.2f);

            // Checked after each 0.2-second wait; the loop ends when doDownloadI clears isDownload
            // after the request returns.
            if (bStatusPrev && !globals.bDownloadAll)
            {
                bStatusPrev = globals.bDownloadAll;
                bUserAbort = true;
                req.Abort();
            }
        }
    }

    //Download exercise video from AWS
    IEnumerator doDownloadI(string sFile, bool bHelp)
    {
        string sURI;
        string sPostFix = "";
        string sPostFixLang = "";
        string sPostFixMusic = "";
        string sPostFixQ = "";

        txtNetworkError.text = "";
        bUserAbort = false;

        //Prepare the file URL based on the selections from client
        if (globals.iQuality == SETTINGS_QUALITY_HI)
        {
            sPostFixQ = "high";
        }
        if (globals.iQuality == SETTINGS_QUALITY_MED)
        {
            sPostFixQ = "med";
        }
        if (globals.iQuality == SETTINGS_QUALITY_LO)
        {
            sPostFixQ = "low";
        }
        sPostFixLang = globals.GetVideoLanguageCode(globals.iSettingsLanguage);
        if (true == globals.bMusic)
        {
            sPostFixMusic = "mu";
        }
        else
        {
            sPostFixMusic = "nm";
        }

        //Check if we want the H264 encoding
        if (true == globals.bQualityH264)
        {
            sURI = "https://media.vendor.example/data/3.7/" + sFile + ".mp4";
        }
        else
        {
            if (bHelp) //Help video with H264 encoding
            {
                sURI = "https://media.vendor.example/data/3.7/" + sFile + ".mp4";
            }
            else
            {
                sURI = "https://media.vendor.example/data/3.7/" + sFile + "_" + sPostFixQ + "_" + sPostFixLang + "_" + sPostFixMusic + ".mp4";
            }
        }
        Debug.Log("URL:" + sURI);

        using (UnityWebRequest request = UnityWebRequest.Get(sURI))
        {
            request.downloadHandler = new DownloadHandlerBuffer();
            Debug.Log("Trying the download");
            isDownload = true;
            request.timeout = DOWNLOAD_TIMEOUT_TIME;
            // Started before the request is sent, so progress is published while the request runs.
            StartCoroutine(progressHandler(request));

            yield return request.SendWebRequest();
            isDownload = false;
            // Set to 100 whatever the outcome, so the indicators treat the transfer as ended; the
            // status is reported only after the one-second wait that follows.
            globals.iDownloadProgress = 100;
            yield return new WaitForSeconds(1);

            if (request.isNetworkError || request.isHttpError)
            {
                // An abort from progressHandler also ends with an error, so bUserAbort decides
                // which status is reported.
                if (true == bUserAbort)
                {
                    globals.iDownloadStatus = DOWNLOAD_STATUS_USERABORT;
                }
                else
                {
                    Debug.Log("Download Error");
                    Debug.Log(request.error);
                    txtNetworkError.text = "Network Error:" + request.error;

                    globals.iDownloadStatus = DOWNLOAD_STATUS_ERROR;
                    globals.iDownloadProgress = 0;
                    yield return null;
                }
            }
            else
            {
                // DownloadHandlerBuffer holds the whole response in memory, and it is written to
                // disk in a single call.
                string fullpath = globals.sDataPath + "/" + sFile + ".mp4";
                Debug.Log(fullpath);
                File.WriteAllBytes(fullpath, request.downloadHandler.data);
                print(fullpath);

                globals.iDownloadStatus = DOWNLOAD_STATUS_DONE;
            }
        }
        yield return null;
    }

    //Download the surprise image
    IEnumerator doImgEndDownloadI()
    {
        //wait until the license is retrieved..

        while ("" == globals.sSettingsLicCode)
        {
            // Polls once a second until a license code is set, because the request URL includes
            // it.
            yield return new WaitForSeconds(1);
        }

        if (true == globals.bStandalone) //If standalone, no downloads required
        {
            yield break;
        }

        yield return new WaitForSeconds(START_TIMER_INTERVAL_INIT); //Wait at startup
        // This loop never exits: each pass makes one request and then waits
        // START_TIMER_INTERVAL_RETRY, so a failed request is simply tried again on the next pass.
        while (true)
        {
            //prepare URI
            string sURI = "https://admin.vendor.example/public/logo.php?lic=" + globals.sSettingsLicCode;
            Debug.Log(sURI);
            using (UnityWebRequest request = UnityWebRequest.Get(sURI))
            {
                request.downloadHandler = new DownloadHandlerBuffer();
                yield return request.SendWebRequest();

                if (request.isNetworkError)
                {
                    Debug.Log("doImgEndDownloadI Error");
                    yield return null;
                }
                else
                {                    
                    if (request.isHttpError)//Not available, move forward
                    {
                        Debug.Log("No end image available");
                    }
                    else
                    {
                        string fullpath = globals.sDataPath + "/img_end.jpg";
                        Debug.Log(fullpath);
                        // A response of 10 bytes or fewer is ignored and leaves any existing image
                        // untouched.
                        if (10 < request.downloadedBytes) //Only if some content
                        {
                            File.WriteAllBytes(fullpath, request.downloadHandler.data);
                            yield return null;
                        }
                    }
                }
            }
            yield return new WaitForSeconds(START_TIMER_INTERVAL_RETRY);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // cleanup runs first, so stale media is removed before any download starts.
        cleanup();

        //If img_end doesn't exist
        if (!File.Exists(Application.dataPath.Replace("mivilor_Data", "") + globals.imgEnd))
        {
            StartCoroutine(doImgEndDownloadI()); //Download img_end
        }
    }

    void Update()
    {
        // Leaving the programs state during a download clears globals.bDownloadAll, which
        // progressHandler then treats as a user abort.
        if ((true == isDownload) && (STATE_PROGRAMS != globals.iProgramState)) //if downloading and not forground
        {
            globals.bDownloadAll = false;
        }
    }
}

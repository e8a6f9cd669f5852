/*
 * Drives a download indicator built from several child objects, redrawn every frame from a status
 * value and a downloading flag. When goButton is assigned, Update overwrites both from
 * globals.bDownloading and forces the normal status, so the setter methods only take effect when
 * goButton is null. In that case, the favourites view hides every part. While downloading, the
 * normal status shows the handle and a percentage from globals.iDownloadProgress, and the
 * download-all status shows the arrow instead. A progress value of 100 clears the downloading flag
 * at the end of the frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class downloadIconHandler : MonoBehaviour
{
    const int BUTTON_STATUS_NORMAL = 0;
    const int BUTTON_STATUS_DOWNLOAD = 1;

    public GameObject goButton;
    public GameObject goDownload;
    public GameObject goArrow;
    public GameObject goHandle;
    public GameObject goText;
    public Text txtPercentage;
    int iStatus = 0;
    bool bFavModePrev = true;
    bool bDowloading = false;

    public void SetStatusNormal()
    {
        iStatus = BUTTON_STATUS_NORMAL;
    }

    public void SetStatusDownloadAll()
    {
        iStatus = BUTTON_STATUS_DOWNLOAD;
    }
    public void SetStatusDownloading()
    {
        bDowloading = true;
    }
    public void SetStatusDownloadingEnded()
    {
        bDowloading = false;
    }
    
    public bool QueryDownloadAllIcon()
    {
        if(BUTTON_STATUS_DOWNLOAD == iStatus)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// True in download-all status or while a download is running.
    /// </summary>
    public bool QueryDownload()
    {
        if( (BUTTON_STATUS_DOWNLOAD == iStatus) || (true == bDowloading) )
        {
            return true;
        }
        return false;
    }
    public void HoverOn()
    {
        
    }

    public void HoverOff()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        txtPercentage.text = "";
    }

    // Update is called once per frame
    void Update()
    {

        if (null != goButton)
        {
            if (true == globals.bDownloading)
            {
                bDowloading = true;
                iStatus = BUTTON_STATUS_NORMAL;
            }
            else
            {
                bDowloading = false;
                iStatus = BUTTON_STATUS_NORMAL;
            }
        }
        else if( true == globals.bFavouritesView )
        {
            goDownload.SetActive(false);
            goHandle.SetActive(false);
            goArrow.SetActive(false);
            goText.SetActive(false);
            return;
        }
        if (true == bDowloading) //if downloading, show the download icon
        {
            goDownload.SetActive(true);
            goHandle.SetActive(true);
            if (BUTTON_STATUS_NORMAL == iStatus) //if  not already downloaded or status not changed
            {
                goText.SetActive(true);

                //if the download is complete or no progress is available, remove the text
                if ((100 == globals.iDownloadProgress) || (globals.iDownloadProgress < 0))
                {
                    txtPercentage.text = "";
                }
                else
                {
                    txtPercentage.text = globals.iDownloadProgress.ToString() + "%";
                }
                goArrow.SetActive(false);
            }
            else
            {
                goText.SetActive(false);
                goArrow.SetActive(true);
            }
        }
        else //if not downloading, do not show the icons
        {
            // Without a running download, only the download-all status keeps the icon and arrow
            // visible; the handle and text are hidden in both statuses.
            if (BUTTON_STATUS_NORMAL == iStatus) 
            {
                goDownload.SetActive(false);
                goArrow.SetActive(false);
            }
            if (BUTTON_STATUS_DOWNLOAD == iStatus) //on downloadall mode show the arrow
            {
                goDownload.SetActive(true);
                goArrow.SetActive(true);
            }
            goHandle.SetActive(false);
            goText.SetActive(false);
        }
        // This check runs after the drawing above, so the frame that first sees 100 still shows
        // the downloading icons. The next frame hides them unless goButton is set and
        // globals.bDownloading sets the flag again.
        if (100 == globals.iDownloadProgress)
        {
            bDowloading = false;
        }
    }
}

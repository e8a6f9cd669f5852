/*
 * Plays a help video with subtitles. SetPlayerState runs a small state machine (0 stopped, 1
 * playing, 2 paused, 5 waiting for a download), and Update reads that state each frame to size the
 * video, pick the current subtitle, resume after a download and swap the play and pause buttons.
 * The file name comes from the language and quality globals; a missing file goes to the
 * downloader.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class helpPlayer : MonoBehaviour 
{
	public GameObject goText;
	public RawImage raw; 
	public RawImage rawPlayerBg; 
	public Canvas canvas;
	public VideoPlayer player;
	public AudioSource aSource;
	public VideoClip videoClipeFi;
	public VideoClip videoClipeEn;
	public VideoClip videoClipeSv;
	string fullPath = "";
	public UnityEngine.UI.Button btnPlay;
	public UnityEngine.UI.Button btnPause;
	public UnityEngine.UI.Button btnReplay;
	public UnityEngine.UI.Slider sldVolume;
	public downloader dnlr;
	public GameObject goDownloading;
	public UnityEngine.UI.Text txtDownloadProgress;
	public dbSrt srt;
	public Text txtSrt;
	int iPlayerState;
	public GameObject goMenu;
	float myScale;
	int iLanguagePrev;
	/// <summary>
	/// Subscribed to prepareCompleted in Start; the texture is taken once the player has finished
	/// preparing.
	/// </summary>
	void PrepareCompleted(UnityEngine.Video.VideoPlayer vp) 
	{
		player.Play();
        raw.texture = player.texture;		
	}	

	/// <summary>
	/// Base name from the language setting: 1 to 9 give "001" to "009", 10 and 11 reuse "002", any
	/// other value leaves it empty. Unless H264 is flagged, a quality suffix follows, e.g. language
	/// 3 at quality 2 gives "003_med".
	/// </summary>
	public void SetPlayerState (int iState)
	{
		int iCheck = 0;
		string sLanguage = "";
		string sQuality = "";
		if (1 == globals.iSettingsLanguage)
		{
			sLanguage = "001";
		}
		if (2 == globals.iSettingsLanguage)
		{
			sLanguage = "002";
		}
		if (3 == globals.iSettingsLanguage)
		{
			sLanguage = "003";
		}
		if (4 == globals.iSettingsLanguage)
		{
			sLanguage = "004";
		}
		if (5 == globals.iSettingsLanguage)
		{
			sLanguage = "005";
		}
		if (6 == globals.iSettingsLanguage)
		{
			sLanguage = "006";
		}
		if (7 == globals.iSettingsLanguage)
		{
			sLanguage = "007";
		}
		if (8 == globals.iSettingsLanguage)
		{
			sLanguage = "008";
		}
		if (9 == globals.iSettingsLanguage)
		{
			sLanguage = "009";
		}
		
		if (10 == globals.iSettingsLanguage)
		{
			sLanguage = "002";
		}

		if (11 == globals.iSettingsLanguage)
		{
			sLanguage = "002";
		}
		
		if (!globals.bQualityH264)
		{
			if (1 == globals.iQuality)
			{
				sQuality = "high";
			}
			
			if (2 == globals.iQuality)
			{
				sQuality = "med";
			}
			
			if (3 == globals.iQuality)
			{
				sQuality = "low";
			}
			sLanguage = sLanguage + "_" + sQuality;
		}

		if (iState == 0)
		{
			player.Stop();
			raw.texture = rawPlayerBg.texture;
			goText.SetActive(true);
		}
		// Resuming from pause only calls Play; any other request to play re-checks the file and
		// starts over.
		if (iPlayerState == 2 && iState == 1)
		{
			player.Play();
		}
		else if (iState == 1)
		{
			globals.bVideoPrepared = true;
			iCheck = dnlr.doDownloadCheck (sLanguage + ".mp4");
			// A check result of 1 turns the request into state 5 and starts a download; Update
			// calls back with state 1 when the download status global becomes 1.
			if (1 == iCheck)
			{
				iState = 5;
				dnlr.doDownload (sLanguage, true);
			}
			else
			{
				goText.SetActive(false);
				fullPath = globals.sDataPath + "/" + sLanguage + ".mp4";
				player.url = fullPath;
				player.isLooping = false;
				player.controlledAudioTrackCount = 1;
				player.EnableAudioTrack (0, true);
				player.SetTargetAudioSource  (0, aSource);
				player.audioOutputMode = VideoAudioOutputMode.AudioSource;			
				player.Prepare();	
				player.Play();
				srt.LoadSrt(0);
			}
		}
		if (iState == 2)
		{
			player.Pause();
		}
		if (iState == 5)
		{
			raw.texture = rawPlayerBg.texture;
			goDownloading.SetActive(true);
		}		
		else
		{
			goDownloading.SetActive(false);
		}
		// The stored state is the possibly rewritten one, so a download request is remembered as
		// 5, not 1.
		iPlayerState = iState;
	}

	public void SaveVolume ()
	{
		int iVolume = 0;
		// Stored as thousandths, e.g. 0.7 is saved as 700.
		iVolume = (int) (sldVolume.value * 1000);
		PlayerPrefs.SetInt("HelpVolume", iVolume);
	}

	void Start ()
	{
		float fVolume = 0;
		player.prepareCompleted += PrepareCompleted; 
		fVolume = PlayerPrefs.GetInt("HelpVolume") / 1000f;	
		// A result of 0, which is also what an absent key yields, loads as 0.7.
		if (0f == fVolume)
		{
			sldVolume.value = 0.7f;
		}
		else
		{
			sldVolume.value = fVolume;
		}
	}
	
	void Update ()
	{
		int iMsec = 0;
		string sText = "";
		myScale = canvas.scaleFactor;
		int iWidth = Screen.width;
		int iHeight = Screen.height;
		iWidth = Screen.width - 80; //margins left and right
		float fRatio = 1f;
		float fRatioWidth = 0;
		float fRatioHeight = 0;
		// Fits a 16:9 frame into the screen less 80 pixels of margin by taking the smaller of
		// height/720 and width/1280, then divides by the canvas scale; e.g. 1920x1080 at scale 1
		// gives 1.5 and 1.4375, so a 1840x1035 image.
		fRatioHeight = (float)iHeight / 720f;
		fRatioWidth = (float)iWidth / 1280f;
		if(fRatioHeight < fRatioWidth)	
		{
			fRatio = fRatioHeight;	
		}
		else
		{
			fRatio = fRatioWidth;	
		}

		iHeight = (int)(720f * fRatio * (1 / myScale));
		iWidth = (int)(1280f * fRatio * 1 / myScale);
		raw.GetComponent<RectTransform>().sizeDelta = new Vector2(iWidth,iHeight);
		
		// Every row is scanned; the last whose open interval holds the current millisecond wins,
		// and no match clears the text.
		iMsec = (int)(player.time * 1000);
		for (int i = 0; i < globals.iSubtitleRows; i++)
		{
			if (iMsec > globals.srt_begin[i] && iMsec < globals.srt_end[i])
			{
				sText = globals.srt_subtitles[i];
			}
		}
		txtSrt.text = sText;
		if (iPlayerState == 5 && globals.iDownloadStatus == 1)
		{
			globals.iDownloadStatus = 0;
			SetPlayerState (1);
		}
		if (iPlayerState == 0)
		{
			btnPlay.transform.localScale = new Vector3 (2f, 2f, 0f);	
			btnPlay.interactable = true;
			btnPause.transform.localScale = new Vector3 (0f, 0f, 0f);	
			btnPause.interactable = false;
		}
		if (iPlayerState == 1)
		{
			btnPlay.transform.localScale = new Vector3 (0f, 0f, 0f);	
			btnPlay.interactable = false;
			btnPause.transform.localScale = new Vector3 (2f, 2f, 0f);	
			btnPause.interactable = true;
			if (iLanguagePrev != globals.iSettingsLanguage)
			{
				SetPlayerState (0);
			}
			// Reaching the last frame stops playback, since looping is off; a language change
			// while playing or paused also stops it so the next play loads the new file.
			if (player.frame == (long)player.frameCount - 1 && player.frameCount > 0)
			{
				SetPlayerState (0);
			}
		}
		if (iPlayerState == 2)
		{
			btnPlay.transform.localScale = new Vector3 (2f, 2f, 0f);	
			btnPlay.interactable = true;
			btnPause.transform.localScale = new Vector3 (0f, 0f, 0f);	
			btnPause.interactable = false;
			if (iLanguagePrev != globals.iSettingsLanguage)
			{
				SetPlayerState (0);
			}
		}
		iLanguagePrev = globals.iSettingsLanguage;
	}
}

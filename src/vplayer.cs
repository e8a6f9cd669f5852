/*
 * Plays the exercise video numbered globals.iSelectedVideo from globals.sDataPath, downloading it
 * first when the file is missing. SetPlayerState stores a state code: 0 stop, 1 play, 2 pause, 3
 * stop and end the run, 5 downloading. Update acts on that state each frame: it follows the
 * download, shows subtitles, and chains videos.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

// exercise video player - plays the selected exercise, downloads it first when needed
public class vplayer : MonoBehaviour 
{
	public RawImage raw; 
	public RawImage rawPlayerBg; 
	public VideoPlayer player;
	public AudioSource aSource;
	public downloader dnlr;
	public dbSrt srt;
	public dbUser db;
	public GameObject goDownloading;
	public Text txtSrt;
	int iPlayerState;
	int iRandomizePrev;

	public void SetPlayerState (int iState)
	{
		string fullPath = globals.sDataPath + "/" + globals.iSelectedVideo.ToString() + ".mp4";

		if (iState == 0 || iState == 3)
		{
			player.Stop();
			raw.texture = rawPlayerBg.texture;
		}
		if (iState == 3)
		{
			// user was away, the run ends
			globals.iPlayCount = 1;
		}
		// Play after a pause only resumes; any other play request reloads the file and its
		// subtitles.
		if (iPlayerState == 2 && iState == 1)
		{
			player.Play();
		}
		else if (iState == 1)
		{
			if (!System.IO.File.Exists(fullPath))
			{
				// While in state 5, Update turns the state back into play when
				// globals.iDownloadStatus becomes 1, or into a stop when it becomes 2.
				iState = 5;
				dnlr.doDownload(globals.iSelectedVideo.ToString());
			}
			else
			{
				player.url = fullPath;
				player.isLooping = false;
				player.controlledAudioTrackCount = 1;
				player.EnableAudioTrack (0, true);
				player.SetTargetAudioSource (0, aSource);
				player.audioOutputMode = VideoAudioOutputMode.AudioSource;
				player.Prepare();
				player.Play();
				raw.texture = player.texture;
				srt.LoadSrt(globals.iSelectedVideo);
				globals.bVideoPrepared = true;
			}
		}
		if (iState == 2)
		{
			player.Pause();
		}
		goDownloading.SetActive(iState == 5);
		iPlayerState = iState;
	}

	void Update ()
	{
		int iMsec = 0;
		string sText = "";

		iMsec = (int)(player.time * 1000);
		for (int i = 0; i < globals.iSubtitleRows; i++)
		{
			// Bounds are exclusive, and a later matching row overrides an earlier one.
			if (iMsec > globals.srt_begin[i] && iMsec < globals.srt_end[i])
			{
				sText = globals.srt_subtitles[i];
			}
		}
		txtSrt.text = sText;

		if (iRandomizePrev != globals.iRandomize)
		{
			iRandomizePrev = globals.iRandomize;
			globals.iSelectedVideo = globals.GetRandomVideo();
		}
		if (iPlayerState == 5 && globals.iDownloadStatus == 1)
		{
			globals.iDownloadStatus = 0;
			SetPlayerState (1);
		}
		if (iPlayerState == 5 && globals.iDownloadStatus == 2)
		{
			SetPlayerState (0);
		}
		// On the last frame, frameCount - 1, the view is logged. Another random video then plays
		// while iPlayCount is above 1, counting it down; otherwise the player stops.
		if (iPlayerState == 1 && player.frame == (long)player.frameCount - 1 && player.frameCount > 0)
		{
			db.LogView(globals.iSelectedVideo, 1);
			if (globals.iPlayCount > 1)
			{
				globals.iPlayCount--;
				globals.iSelectedVideo = globals.GetRandomVideo();
				SetPlayerState (1);
			}
			else
			{
				SetPlayerState (0);
			}
		}
	}
}

/*
 * Keeps the speech and music volume, the two volume sliders and the three mute toggles in step
 * with globals.bMute, globals.bVideoPrepared and globals.iVolume. Update mirrors the mute flag
 * into the toggles every frame. Only when mute or video readiness changes does it silence or
 * restore both audio sources and lock or unlock the sliders.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class volume : MonoBehaviour
{
	public AudioSource aSourceSpeak;
	public AudioSource aSourceMusic;
	public Slider AudioSlider;
	public Slider AudioSliderBig;
	public Toggle tglMute;
	public Toggle tglMuteBig;
	public Toggle tglMuteP;
	public Image imgVolumeHandle;
	public Image imgVolumeHandleBig;

	public static DeviceOrientation OrientationPrev;

	private bool bMuteStateLast=false;
	private bool bVideoPrepareStateLast=false;
    private float fAudioPrev=0f;

    public void SetVolumeBySlider()
    {
    	float fAudioTmp=0f;

    	if(false==globals.bVideoPrepared)
    	{
    		return; // cannot set
    	}

		if(globals.bGuiSmallScreen)
		{
			fAudioTmp=AudioSliderBig.value;
			fAudioPrev=AudioSliderBig.value;
			// Stored as thousandths and truncated: a slider value of 0.4567 saves 456, which Start
			// turns back into 0.456.
			globals.iVolume=(int)(AudioSliderBig.value*1000f);
		}
		else
		{
			fAudioTmp=AudioSlider.value;
			fAudioPrev=AudioSlider.value;
			globals.iVolume=(int)(AudioSlider.value*1000f);
		}

		aSourceSpeak.volume=fAudioTmp;		
		aSourceMusic.volume=fAudioTmp;		
		globals.bSettingsNeedSave=true;
    }

    void Start () 
    {
		AudioSlider.value=globals.iVolume/1000f;
		AudioSliderBig.value=globals.iVolume/1000f;
    }

    public void MuteClick()
    {
		if(true==globals.bGuiSmallScreen)
		{
			// On small screens only Portrait and LandscapeLeft pick a toggle; any other
			// orientation leaves globals.bMute unchanged.
			if(DeviceOrientation.Portrait==globals.Orientation)
			{
				globals.bMute=tglMuteP.isOn;
			}
			if(DeviceOrientation.LandscapeLeft==globals.Orientation)
			{
				globals.bMute=tglMuteBig.isOn;
			}
		}
		else
		{
			globals.bMute=tglMute.isOn;
		}
    }

    void Update() 
    {
    	// force mute toggles to correct state

    	tglMuteP.isOn=globals.bMute;
    	tglMuteBig.isOn=globals.bMute;
    	tglMute.isOn=globals.bMute;

    	// prevent any user input when state has not been changed

		if(bMuteStateLast==globals.bMute && bVideoPrepareStateLast==globals.bVideoPrepared)
		{
			return;
		}

    	// when mute is active or no video available set states

		if(true==globals.bMute || false==globals.bVideoPrepared)
    	{
			imgVolumeHandle.enabled=false;
			imgVolumeHandleBig.enabled=false;
			// Remembers the speech volume before zeroing so the unmuted branch can restore it.
			fAudioPrev=aSourceSpeak.volume;
    		aSourceSpeak.volume=0f;
    		aSourceMusic.volume=0f;
		 	AudioSliderBig.interactable=false;
			AudioSlider.interactable=false;
		}
		else
    	{
			imgVolumeHandle.enabled=true;
			imgVolumeHandleBig.enabled=true;
    		aSourceSpeak.volume=fAudioPrev;
    		aSourceMusic.volume=fAudioPrev;
		 	AudioSliderBig.interactable=true;
			AudioSlider.interactable=true;
			// The restored value is then replaced by the current slider value, since
			// SetVolumeBySlider runs here with video prepared.
			SetVolumeBySlider();
		}
		bMuteStateLast=globals.bMute;
		bVideoPrepareStateLast=globals.bVideoPrepared;
    }
}

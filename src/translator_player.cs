/*
 * Sets the player screen's labels and tooltips from translation keys looked up through parser.Txt.
 * The subtitles, mute and favourites tooltip texts are picked from their toggles' current states.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class translator_player : MonoBehaviour
{
	/// <summary>
	/// Never assigned in this class, so it stays 0. The refresh is skipped only while
	/// globals.iSettingsLanguage is 0 and otherwise runs every frame.
	/// </summary>
	private int iPrevLanguage;
	public Text txtTooltipPlay;
	public Text txtTooltipStop;
	public Text txtTooltipPause;
	public Text txtTooltipReplay;
	public Text txtTooltipSubtitles;
	public Text txtTooltipMute;
	public Text txtTooltipFavourites;
	public Text txtChooseExcersice;

	public Toggle tglSubtitles;
	public Toggle tglMute;
	public Toggle tglFavourites;

	void Update()
    {
		if(iPrevLanguage==globals.iSettingsLanguage)
		{
			return;
		}
		txtChooseExcersice.text=parser.Txt("_CHOOSE_EXERCISE");
		txtTooltipPlay.text=parser.Txt("_PLAY");
		txtTooltipStop.text=parser.Txt("_STOP2");
		txtTooltipPause.text=parser.Txt("_PAUSE");
		txtTooltipReplay.text=parser.Txt("_REPLAY");

		// The tooltip key follows the toggle state at the time this pass runs.
		if(false==tglSubtitles.isOn)
		{
			txtTooltipSubtitles.text=parser.Txt("_SUBTITLES_OFF");
		}
		else
		{
			txtTooltipSubtitles.text=parser.Txt("_SUBTITLES_ON");
		}

		if(true==tglMute.isOn)
		{
			txtTooltipMute.text=parser.Txt("_MUTE");
		}
		else
		{
			txtTooltipMute.text=parser.Txt("_SOUND_ON");
		}




		if(false==tglFavourites.isOn)
		{
			txtTooltipFavourites.text=parser.Txt("_REMOVE_FROM_FAVOURITES");
		}
		else
		{
			txtTooltipFavourites.text=parser.Txt("_ADD_TO_FAVOURITES"); 
		}

	}	
}

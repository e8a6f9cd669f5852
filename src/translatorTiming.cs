/*
 * Sets the timing menu's choose-exercise, play-many and move-reminder labels from parser.Txt in
 * frames where the language differs from iPrevLanguage.
 */
using UnityEngine;
using UnityEngine.UI;

// timing menu translator - translates active language identity strings
public class translatorTiming : MonoBehaviour {
	
	private int iPrevLanguage = 0;
	
	public UnityEngine.UI.Text txtStartNow;
	public UnityEngine.UI.Text txtSelect;
	public UnityEngine.UI.Text txtPlayMany;
	public UnityEngine.UI.Text txtDelay;

	void Update () {
		if (iPrevLanguage != globals.iSettingsLanguage)
		{
			txtSelect.text = parser.Txt("_CHOOSE_EXERCISE");
			txtPlayMany.text = parser.Txt("_PLAY_MANY");
			txtDelay.text = parser.Txt("_MOVE_REMINDER");
		}
	}
}

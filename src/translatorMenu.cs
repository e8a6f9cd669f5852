/*
 * Fills the main menu labels for help, programs, statistics, settings and timing from parser.Txt
 * in any frame where globals.iSettingsLanguage differs from iPrevLanguage.
 */
using UnityEngine;
using UnityEngine.UI;

// main menu translator - translates active language identity strings
public class translatorMenu : MonoBehaviour {
	
	private int iPrevLanguage = 0;


	public UnityEngine.UI.Text txtPrograms;
	public UnityEngine.UI.Text txtTiming;
	public UnityEngine.UI.Text txtStatistics;
	public UnityEngine.UI.Text txtSettings;
	public UnityEngine.UI.Text txtHelp;

	void Update () {
		if (iPrevLanguage != globals.iSettingsLanguage)
		{
			txtHelp.text = parser.Txt("_HELP");
			txtPrograms.text = parser.Txt("_PROGRAMS");
			txtStatistics.text = parser.Txt("_STATISTICS");
			txtSettings.text = parser.Txt("_SETTINGS");
			txtTiming.text = parser.Txt("_TIME");
		}
	}
}

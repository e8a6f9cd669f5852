/*
 * Fills the programs screen's exercise group labels and its groups and favourites tab captions
 * with translated text, and mirrors the tab captions into optional second copies.
 */
using UnityEngine;
using SimpleSQL;
using UnityEngine.UI;
 
public class translator_programs : MonoBehaviour
{
	public Text exGroup1;
	public Text exGroup2;
	public Text exGroup3;
	public Text exGroup4;
	public Text exGroup5;
	public Text exGroup6;
	public Text exGroup7;
	public Text exGroup8;
	public Text exGroup9;
	public Text exGroup10;
	public Text exGroup11;
	public Text exGroup12;
	public Text exGroup13;
	public Text exGroup14;
	public Text exGroup15;

	public Text tabGroups;
	public Text tabFavourites;
	public Text tabGroupsP;
	public Text tabFavouritesP;

	/// <summary>
	/// Only read, never written here, so it keeps its default 0 and the refresh runs each frame
	/// unless the language index is 0.
	/// </summary>
	int iPrevLanguage;

	void Update()
    {
		if(iPrevLanguage==globals.iSettingsLanguage)
		{
			return;
		}
		tabGroups.text=parser.Txt("_GROUPS");
		tabFavourites.text=parser.Txt("_FAVOURITES");
		exGroup1.text=parser.Txt("_NECK_AND_SHOULDER");
		exGroup2.text=parser.Txt("_UPPER_BODY");
		exGroup3.text=parser.Txt("_LOWER_BACK");
		exGroup4.text=parser.Txt("_FULL_BODY");
		exGroup5.text=parser.Txt("_FOREARMS");
		exGroup6.text=parser.Txt("_EYES");
		exGroup7.text=parser.Txt("_SPORT");
		exGroup8.text=parser.Txt("_PILATES");
		exGroup9.text=parser.Txt("_WARM_UP");
		exGroup10.text=parser.Txt("_TRAVEL_JOB");
		exGroup11.text=parser.Txt("_YOUTH");
		exGroup12.text=parser.Txt("_EQUIPMENT");
		exGroup13.text=parser.Txt("_BRAIN");
		exGroup14.text=parser.Txt("_ERGONOMICS");
		exGroup15.text=parser.Txt("_VOICE_MAINTENANCE");

		// The mirrored captions are optional. A Unity object tests false when unassigned or
		// destroyed, so a missing copy is skipped instead of throwing.
		if(tabGroupsP)
		{
			tabGroupsP.text=tabGroups.text;
		}
		if(tabFavouritesP)
		{
			tabFavouritesP.text=tabFavourites.text;
		}
	}	
}

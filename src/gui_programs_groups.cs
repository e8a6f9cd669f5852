/*
 * On small screens, every frame enlarges the twelve group labels and both tab labels and moves the
 * groups and favourites tab toggles to fixed x positions; in LandscapeLeft the whole tab bar is
 * also shifted right. Large screens keep the editor values, and nothing restores them if the flag
 * turns off later.
 */
using UnityEngine;
using UnityEngine.UI;

public class gui_programs_groups : MonoBehaviour
{
	public GameObject goViewPort;
	public GameObject goContentArea;
	public Text txtGroup1;
	public Text txtGroup2;
	public Text txtGroup3;
	public Text txtGroup4;
	public Text txtGroup5;
	public Text txtGroup6;
	public Text txtGroup7;
	public Text txtGroup8;
	public Text txtGroup9;
	public Text txtGroup10;
	public Text txtGroup11;
	public Text txtGroup12;
	public Text txtTabGroups;
	public Text txtTabFavourites;
	public Toggle tglTabGroups;
	public Toggle tglTabFavourites;
	public GameObject goTabs;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (globals.bGuiSmallScreen)
		{
			txtGroup1.fontSize = 35;
			txtGroup2.fontSize = 35;
			txtGroup3.fontSize = 35;
			txtGroup4.fontSize = 35;
			txtGroup5.fontSize = 35;
			txtGroup6.fontSize = 35;
			txtGroup7.fontSize = 35;
			txtGroup8.fontSize = 35;
			txtGroup9.fontSize = 35;
			txtGroup10.fontSize = 35;
			txtGroup11.fontSize = 35;
			txtGroup12.fontSize = 35;
			txtTabGroups.fontSize = 45;
			txtTabFavourites.fontSize = 45;
			// Only x is replaced, so each toggle keeps its authored y and z.
			Vector3 ctrl = tglTabFavourites.transform.localPosition;
			ctrl.x = -400f;
			tglTabFavourites.transform.localPosition = ctrl;
			ctrl = tglTabGroups.transform.localPosition;
			ctrl.x = -578f;
			tglTabGroups.transform.localPosition = ctrl;
			if (globals.Orientation == DeviceOrientation.LandscapeLeft)  
			{
				ctrl = goTabs.transform.localPosition;
				ctrl.x = 715f;
				goTabs.transform.localPosition = ctrl;
			}
		}
	}
}

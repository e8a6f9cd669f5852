/*
 * Each frame shows the portrait top bar only in Portrait and the landscape one only in
 * LandscapeLeft; any other orientation hides both.
 */
using UnityEngine;

public class gui_terms : MonoBehaviour
{
	public GameObject goTopL;
	public GameObject goTopP;
	void Start()
	{
		
	}

	void Update()
	{
		if (globals.Orientation == DeviceOrientation.Portrait) 
		{
			goTopP.SetActive(true);
		}
		else
		{
			goTopP.SetActive(false);
		}
		if (globals.Orientation == DeviceOrientation.LandscapeLeft) 
		{
			goTopL.SetActive(true);
		}
		else
		{
			goTopL.SetActive(false);
		}
	}
}

using UnityEngine;

public class gui_topbar : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only small screens are scaled. Other orientations keep the scale from the previous
		// frame.
		if (!globals.bGuiSmallScreen) 
		{
			return;
		}
		if (globals.Orientation == DeviceOrientation.Portrait) 
		{
			this.gameObject.transform.localScale = new Vector3 (3f, 3f, 0f);	
		}	
		if (globals.Orientation == DeviceOrientation.LandscapeLeft) 
		{
			this.gameObject.transform.localScale = new Vector3 (2f, 2f, 0f);
		}	
	}
}

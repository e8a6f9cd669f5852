/*
 * Every frame, lays out the programs screen from shared globals: the small-screen flag, favourites
 * view and device orientation decide scales, positions and sizes for the group lists, exercise
 * area and tab bars. Group panels are hidden by scaling to zero, while tab bars use SetActive. All
 * values are rewritten on each Update, so any other change to these transforms lasts only until
 * the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class gui_programsP : MonoBehaviour
{
	public GameObject goGroupsP;
	public GameObject goGroupsL;
	public RectTransform rtGroupsL;
	public RectTransform rtGroupsP;
	public GameObject goViewPort;
	public GameObject goContent;
	public GameObject goExContent;
	public RectTransform rtExContent;
	public RectTransform rtExArea;
	public GameObject goTabs;
	public GameObject goTabsSmallP;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// On large screens the portrait panel and small tabs are hidden, and the exercise area is
		// inset by 330 units to leave room for the group list, or by 80 when favourites hides that
		// list.
		if (!globals.bGuiSmallScreen) 
		{
			goGroupsP.transform.localScale = new Vector3 (0f, 0f, 0f);	
			goTabsSmallP.SetActive(false);
			if (globals.bFavouritesView) 
			{
				goGroupsL.transform.localScale = new Vector3 (0f, 0f, 0f);
				rtExArea.sizeDelta = new Vector2 (-80f, 0f);
				rtExArea.transform.localPosition = new Vector3 (80f, -50f, 0f);
				
			}
			else
			{
				goGroupsL.transform.localScale = new Vector3 (1f, 1f, 0f);
				rtExArea.sizeDelta = new Vector2 (-330f, 0f);
				rtExArea.transform.localPosition = new Vector3 (330f, -50f, 0f);
			}
			return;
		}
		if (globals.bFavouritesView) 
		{
			goGroupsP.transform.localScale = new Vector3 (0f, 0f, 0f);
		}
		else
		{
			goGroupsP.transform.localScale = new Vector3 (1.8f, 1.8f, 0f);
		}

		// Small-screen layout; orientations other than Portrait and LandscapeLeft keep whatever
		// the previous frame set for the rest.
		goExContent.transform.localScale = new Vector3 (1.8f, 1.8f, 0f);
		rtExContent.sizeDelta = new Vector3 (-400f, 500f, 0f);
		if (globals.Orientation == DeviceOrientation.Portrait) 
		{
			rtExArea.sizeDelta = new Vector2 (-35f, 0f);
			if (globals.bFavouritesView) 
			{
				rtExArea.transform.localPosition = new Vector3 (50f, -120f, 0f);
			}
			else
			{
				rtExArea.transform.localPosition = new Vector3 (50f, -850f, 0f);
			}
			
			goGroupsL.transform.localScale = new Vector3 (0f, 0f, 0f);	
			goTabsSmallP.SetActive(true);
			goTabs.SetActive(false);
		}

		if (globals.Orientation == DeviceOrientation.LandscapeLeft)  
		{
			// Width over height; e.g. 2340x1080 gives about 2.17, which passes the 1.87 test and
			// shrinks the area by 380 instead of 450.
			float ratio = (float)(Screen.width) / (float)(Screen.height);
			goGroupsP.transform.localScale = new Vector3 (0f, 0f, 0f);	
			goContent.transform.localScale = new Vector3 (1f, 1.5f, 0f);	
			if (globals.bFavouritesView) 
			{
				rtExArea.sizeDelta = new Vector2 (-130f, 0f);
				rtExArea.transform.localPosition = new Vector3 (80f, -50f, 0f);	
				goGroupsL.transform.localScale = new Vector3 (0f, 0f, 0f);	
			}
			else
			{
				if (ratio >= 1.87f) 
				{
					rtExArea.sizeDelta = new Vector2 (-380f, 0f);
					rtExArea.transform.localPosition = new Vector3 (450f, -50f, 0f);
				}
				else
				{
					rtExArea.sizeDelta = new Vector2 (-450f, 0f);
					rtExArea.transform.localPosition = new Vector3 (450f, -50f, 0f);
				}
				goGroupsL.transform.localScale = new Vector3 (1.5f, 1f, 0f);
			}
			goTabsSmallP.SetActive(false);
			goTabs.SetActive(true);
		}

	}
}

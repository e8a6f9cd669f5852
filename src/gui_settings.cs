/*
 * Lays out the settings page each frame: large screens get fixed places for three columns, the
 * content and the continue button, while small screens only scale the content fourfold. Start puts
 * the content at the origin first.
 */
using UnityEngine;
using UnityEngine.UI;

public class gui_settings : MonoBehaviour
{
	public RectTransform rtScrollArea;
	public GameObject goViewport;
	public GameObject goLeft;
	public GameObject goCenter;
	public GameObject goRight;
	public GameObject goContent;
	public GameObject goButtonContinue;
	void Start ()
	{
		goContent.transform.localPosition = new Vector3 (0f, 0f, 0f);
	}

	// Update is called once per frame
	void Update ()
	{
		if (!globals.bGuiSmallScreen) 
		{
			goLeft.transform.localPosition = new Vector3 (-255f, -90f, 0f);	
			goCenter.transform.localPosition = new Vector3 (0f, -90f, 0f);	
			goRight.transform.localPosition = new Vector3 (255f, -90f, 0f);	
			goContent.transform.localPosition = new Vector3 (0f, 0f, 0f);
			goButtonContinue.transform.localPosition = new Vector3 (0f, -540f, 0f);	
		}
		else
		{
			// No positions are set here, so small screens keep the editor layout.
			goContent.transform.localScale = new Vector3 (4f, 4f, 0);
		}
	}
}

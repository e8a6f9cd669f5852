/*
 * Each frame shows or hides statistics controls from the selected scope toggles and the department
 * strings in globals, then, only on small screens, rescales content, viewport and form for the
 * orientation.
 */
using UnityEngine;
using UnityEngine.UI;

public class gui_statistics : MonoBehaviour
{
	public GameObject goVieport;
	public GameObject goContent;
	public GameObject goForm;
	public GameObject goDepartment;
	public GameObject goChangeDepartment;
	public Toggle tglOwn;
	public Toggle tglCompany;
	public Toggle tglGroup;

	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		// The department change control appears only for own statistics with a real department;
		// "-", "---" and an empty string all count as none.
		if (tglCompany.isOn || tglGroup.isOn || "-" == globals.sDepartment || "---" == globals.sDepartment || "" == globals.sDepartment)
		{
			goChangeDepartment.SetActive(false);
		}
		else
		{
			goChangeDepartment.SetActive(true);
		}
		if ("-" == globals.sDepartments || "---" == globals.sDepartments || "" == globals.sDepartments)
		{
			tglGroup.gameObject.SetActive(false);	
		}
		else
		{
			tglGroup.gameObject.SetActive(true);	
		}
		if (!globals.bGuiSmallScreen) 
		{
			return;
		}
		if (globals.Orientation == DeviceOrientation.Portrait) 
		{
			// Portrait stretches the content 2.5x horizontally and the viewport 2.5x vertically.
			goContent.transform.localScale = new Vector3 (2.5f, 1f, 0f);
			goVieport.transform.localScale = new Vector3 (1f, 2.5f, 0f);
			goForm.transform.localScale = new Vector3 (2f, 2f, 0f);
		}
		if (globals.Orientation == DeviceOrientation.LandscapeLeft) 
		{
			goContent.transform.localScale = new Vector3 (1f, 1f, 0f);
			goVieport.transform.localScale = new Vector3 (1f, 1f, 0f);
			goForm.transform.localScale = new Vector3 (2f, 2f, 0f);
		}
	}
}

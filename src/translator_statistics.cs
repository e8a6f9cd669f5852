/*
 * Fills the statistics screen with translated text: column titles, time frame options, date range
 * captions, the search button, and the department and HR caption labels.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class translator_statistics : MonoBehaviour
{
	public Text txtTitleDays;
	public Text txtTitleExCount;
	public Text txtTitleAvg;
	public Text txtScaleCap;
	public Text txtScale7d;
	public Text txtScale30d;
	public Text txtScale6m;
	public Text txtScale12m;
	public Text txtSearchButton;
	public Text txtCaptionBegin;
	public Text txtCaptionEnd;

	public Text txtHrCaptionPersonal;
	public Text txtHrCaptionCompany;
	public Text txtHrCaptionUsers;

	public Text txtSelectDepartment;
	public Text txtBtnChangeDepartment;

	/// <summary>
	/// Never assigned here, so it stays 0. Each frame rewrites all labels unless the language index
	/// is 0, in which case this script sets none of them.
	/// </summary>
	int iPrevLanguage;

	void Start ()
    {
    }

    void Update()
    {
		if(iPrevLanguage==globals.iSettingsLanguage)
		{
			return;
		}
		txtScaleCap.text=parser.Txt("_TIME_FRAME");

		txtTitleDays.text=parser.Txt("_DAYS");
		txtTitleExCount.text=parser.Txt("_TOTAL");
		txtTitleAvg.text=parser.Txt("_AVERAGE");
		txtScale7d.text=parser.Txt("_7_DAYS");
		txtScale30d.text=parser.Txt("_30_DAYS");
		txtScale6m.text=parser.Txt("_6_MONTHS");
		txtScale12m.text=parser.Txt("_12_MONTHS");
		txtSearchButton.text=parser.Txt("_SEARCH");
		txtCaptionBegin.text=parser.Txt("_FROM");
		// The end-of-range caption uses the _TO key, while the start caption shares _FROM with the
		// settings screen.
		txtCaptionEnd.text=parser.Txt("_TO");

		txtHrCaptionPersonal.text=parser.Txt("_PERSONAL");
		txtHrCaptionCompany.text=parser.Txt("_OUR_COMPANY");
		txtHrCaptionUsers.text=parser.Txt("_USERS");

		txtSelectDepartment.text=parser.Txt("_SELECT_DEPARTMENT");
		txtBtnChangeDepartment.text=parser.Txt("_CHANGE_DEPARTMENT");
	}	
}

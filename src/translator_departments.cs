using UnityEngine;
using UnityEngine.UI;

// reporting departments dropdown translator - translates active language identity strings
public class translator_departments : MonoBehaviour {

    public Text txtTopic;
    public Text txtBackButton;
    public Text txtSelectDepartment;
    private int iPrevLanguage = 0;

    private void Start()
    {

    }

    // Update is called once per frame
    void Update () {
        // Refreshes only on a language change. The topic and the select label both use
        // _SELECT_DEPARTMENT.
        if (iPrevLanguage == globals.iSettingsLanguage )
            return;
        iPrevLanguage = globals.iSettingsLanguage;
        txtTopic.text           = parser.Txt("_SELECT_DEPARTMENT");
        txtBackButton.text      = parser.Txt("_BACK");
        txtSelectDepartment.text= parser.Txt("_SELECT_DEPARTMENT");
    }
}

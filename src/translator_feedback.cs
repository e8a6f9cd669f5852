/*
 * Translates the feedback dialog labels and passes the language to the EasyFeedback priority and
 * category dropdowns whenever the language changes.
 */
using UnityEngine;
using UnityEngine.UI;
using EasyFeedback;

// user feedback dialog translator - translates active language identity strings
public class translator_feedback : MonoBehaviour {

    public Text txtFeedback;
    public Text txtSummary;
    public Text txtDetail;
    public Text txtCancel;
    public Text txtSubmit;
    public Text txtDisclaimer;

    // easy feedback components
    public FeedbackBoard eFb;
    public PriorityDropdown PrioDropdown;
    public CategoryDropdown CatDropdown;

    private int iPrevlanguage = 0;

    private void Start()
    {

    }

    // Update is called once per frame
    void Update () {
        // Returns early while the language is unchanged, so the work runs only in the frame of a
        // change.
        if (iPrevlanguage == globals.iSettingsLanguage)
            return;
        iPrevlanguage = globals.iSettingsLanguage;
        txtFeedback.text    = parser.Txt("_FEEDBACK");
        txtSummary.text     = parser.Txt("_TOPIC");
        txtDetail.text      = parser.Txt("_MESSAGE");
        txtCancel.text      = parser.Txt("_CANCEL2");
        txtSubmit.text      = parser.Txt("_SUBMIT");
        // The disclaimer is cleared rather than translated.
        txtDisclaimer.text  = "";
        // Both dropdowns receive the numeric language id, not the text code.
        PrioDropdown.UpdateValues(globals.iSettingsLanguage);
        CatDropdown.UpdateValues(globals.iSettingsLanguage);
    }
}

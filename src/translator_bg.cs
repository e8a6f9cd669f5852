using UnityEngine;
using UnityEngine.UI;

// main background translator - translates active language identity strings
public class translator_bg : MonoBehaviour {

    public Text txtEndText;
    private int iPrevLanguage = 0;

    private void Start()
    {

    }

    // Update is called once per frame
    void Update () {
        // Returns early unless the language changed, so the lookup runs once per change.
        if (iPrevLanguage == globals.iSettingsLanguage )
            return;
        iPrevLanguage = globals.iSettingsLanguage;
        txtEndText.text = parser.Txt("_SEE_YOU_SOON");
    }
}

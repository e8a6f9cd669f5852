using UnityEngine;
using UnityEngine.UI;

// help dialog - show language specific pictures and texts
public class translator_help : MonoBehaviour {

    public UnityEngine.UI.Image imgHelp1;
    public UnityEngine.UI.Image imgHelp2;
    public UnityEngine.UI.Image imgHelp3;
    public UnityEngine.UI.Image imgHelp4;
    public UnityEngine.UI.Image imgHelp5;
    public UnityEngine.UI.Image imgHelp6;
    public UnityEngine.UI.Image imgHelp7;
    public Text txtHelp1;
    public Text txtHelp2;
    public Text txtHelp3;
    public Text txtHelp4;
    public Text txtHelp5;
    public Text txtHelp6;
    public Text txtHelp7;
    public Text txtCopyright; // copyright and application version text
    private int iPrevLanguage = 0;
    public Text txtVideoTitle;


    void Start()
    {
        // Application.version is the version string set in the player settings.
        txtCopyright.text = "Version: " + Application.version + "\n\n" +
            "Copyright - Sample Vendor \r\n" +
            "Software development - Sample Developer Ltd\r";
    }

    // Update is called once per frame
    void Update () {
        string sLang = "en";

        if (iPrevLanguage == globals.iSettingsLanguage )
            return;
        iPrevLanguage = globals.iSettingsLanguage;
        sLang = globals.GetLanguageCode(globals.iSettingsLanguage);
        // Both "svsv" and "fisv" load the sv images; for example, code "fisv" loads
        // help/help_1_sv.
        if ( "svsv" == sLang || "fisv" == sLang )
            sLang = "sv"; // map all swedish-ish to swedish

        // Resources.Load returns null when no sprite exists at that path, which leaves the image
        // without a sprite.
        imgHelp1.sprite = Resources.Load("help/help_1_" + sLang, typeof(Sprite)) as Sprite;
        imgHelp2.sprite = Resources.Load("help/help_2_" + sLang, typeof(Sprite)) as Sprite;
        imgHelp3.sprite = Resources.Load("help/help_3_" + sLang, typeof(Sprite)) as Sprite;
        imgHelp4.sprite = Resources.Load("help/help_4_" + sLang, typeof(Sprite)) as Sprite;
        imgHelp5.sprite = Resources.Load("help/help_5_" + sLang, typeof(Sprite)) as Sprite;
        imgHelp6.sprite = Resources.Load("help/help_6_" + sLang, typeof(Sprite)) as Sprite;
        imgHelp7.sprite = Resources.Load("help/help_7_" + sLang, typeof(Sprite)) as Sprite;

        txtHelp1.text   = parser.Txt("_HELP_1");
        txtHelp2.text   = parser.Txt("_HELP_2");
        txtHelp3.text   = parser.Txt("_HELP_3");
        txtHelp4.text   = parser.Txt("_HELP_4");
        txtHelp5.text   = parser.Txt("_HELP_5");
        txtHelp6.text   = parser.Txt("_HELP_6");
        txtHelp7.text   = parser.Txt("_HELP_7");
        txtVideoTitle.text = parser.Txt("_HELP_VIDEO");
    }
}

/*
 * Rewrites every label of the subscription dialog in each frame, with no change check, so a change
 * in language or bBuyDelay shows on the next frame. Each text goes to both a P and an L copy.
 */
using UnityEngine;
using UnityEngine.UI;

// purchase subscription dialog translator - translates active language identity strings
public class translator_buy : MonoBehaviour {

    public Text txtTitle;
    public Text txtBack;
    public Text txtBuyTermsP;
    public Text txtBuyTermsL;
    public Text txtButtonSubscribeP;
    public Text txtButtonSubscribeL;
    public Text txtButtonTermsP;
    public Text txtButtonTermsL;
    public Text txtButtonPrivacyP;
    public Text txtButtonPrivacyL;

    private int iPrevLanguage = 0;

    private void Start()
    {

    }

    // Update is called once per frame
    void Update () {
        string sText1 = "";
        string sText2 = "";
        string sText3 = "";
        string sText4 = "";
        string sText5 = "";

        txtTitle.text   = parser.Txt("_SUBSCRIBE");
        txtBack.text    = parser.Txt("_BACK");
        sText4 = parser.Txt("_TERMS_OF_USE");
        sText5 = parser.Txt("_PRIVACY_POLICY");
        sText3 = parser.Txt("_WAIT");
        sText2 = parser.Txt("_SUBSCRIBE");
        // Personal licensing shows the standalone order text; any other licensing shows the
        // service-stopped text.
        if (globals.bPersonalLicencing)
        { 
            sText1 = parser.Txt("_ORDER_THE_PROGRAM_STANDALONE");
        }
        else
        { 
            sText1 = parser.Txt("_MIVILOR_SERVICE_STOPPED");
        }
        txtBuyTermsP.text = sText1;
        txtBuyTermsL.text = sText1;

        txtButtonTermsP.text = sText4;
        txtButtonTermsL.text = sText4;

        // While a purchase is pending, the subscribe buttons show the wait text;
        // terms.PurchaseFailed and PurchaseSucceedTask clear bBuyDelay again.
        if (globals.bBuyDelay)
        {
            txtButtonSubscribeP.text = sText3;
            txtButtonSubscribeL.text = sText3;
        }
        else
        { 
            txtButtonSubscribeP.text = sText2;
            txtButtonSubscribeL.text = sText2;
        }
        txtButtonPrivacyP.text = sText5;
        txtButtonPrivacyL.text = sText5;
    }
}

/*
 * Refreshes the terms screen whenever the language or globals.bBuyDelay changes. The headline,
 * accept and back labels come from parser.Txt, and the two terms bodies are loaded as TextAssets
 * from Resources for the matching language. Each text is written to both a P and an L copy of its
 * field.
 */
using UnityEngine;
using UnityEngine.UI;

// license acceptance translator - translates active language identity strings
public class translatorTerms : MonoBehaviour {

	public UnityEngine.UI.Text txtTopic;
	public UnityEngine.UI.Text txtBackButton;
	public UnityEngine.UI.Text txtTermsHeadlineP;
	public UnityEngine.UI.Text txtTermsline1P;
	public UnityEngine.UI.Text txtAcceptP;
	public UnityEngine.UI.Text txtTermsHeadlineL;
	public UnityEngine.UI.Text txtAcceptL;

	public UnityEngine.UI.InputField txtTerms1;
	public UnityEngine.UI.InputField txtTerms2;
	public UnityEngine.UI.InputField txtTerms1P;
	public UnityEngine.UI.InputField txtTerms2P;
	

	private int iPrevLanguage = 0;
	/// <summary>
	/// Tracked so that a change in bBuyDelay alone also triggers a refresh, for example when a
	/// purchase finishes and clears it.
	/// </summary>
	private bool bPrevBuyDelay = false;
	
	void Update () {
		if ((iPrevLanguage != globals.iSettingsLanguage) ||
            (bPrevBuyDelay != globals.bBuyDelay))
		{
			iPrevLanguage = globals.iSettingsLanguage;
			bPrevBuyDelay = globals.bBuyDelay;
			txtTopic.text = parser.Txt("_TERMS_OF_USE");
			txtTermsHeadlineP.text = parser.Txt("_TERMS_OF_USE");
			txtAcceptP.text = parser.Txt("_I_HAVE_READ_THE_TERMS_OF_USE_AND_ACCEPT_THEM");
			txtBackButton.text = parser.Txt("_BACK");
			string s1 = parser.Txt("_CONFIRM_EMAIL_ADDRESS");
			string s2 = parser.Txt("_EMAIL");
			string s3 = parser.Txt("_TERMS_OF_USE");
			string s4 = parser.Txt("_PRIVACY_POLICY");
			string s5 = globals.bBuyDelay ? parser.Txt("_WAIT") : parser.Txt("_SUBSCRIBE");
			// Language 1 loads the _fi files and language 3 the _se files; every other value,
			// including 2, falls back to _en.
			if (1 == globals.iSettingsLanguage)
			{ 
				TextAsset t1 = Resources.Load("terms/terms1_fi") as TextAsset;
				txtTerms1.text = t1.text;
				txtTerms1P.text = t1.text;
				TextAsset t2 = Resources.Load("terms/terms2_fi") as TextAsset;
				txtTerms2.text= t2.text;
				txtTerms2P.text = t2.text;
            }
			else
				if (3 == globals.iSettingsLanguage)
			{
				TextAsset t1 = Resources.Load("terms/terms1_se") as TextAsset;
				txtTerms1.text = t1.text;
				txtTerms1P.text = t1.text;
				TextAsset t2 = Resources.Load("terms/terms2_se") as TextAsset;
				txtTerms2.text= t2.text;
				txtTerms2P.text = t2.text;
            }
			else
			{
				TextAsset t1 = Resources.Load("terms/terms1_en") as TextAsset;
				txtTerms1.text = t1.text;
				txtTerms1P.text = t1.text;
				TextAsset t2 = Resources.Load("terms/terms2_en") as TextAsset;
				txtTerms2.text= t2.text;
				txtTerms2P.text = t2.text;
			}

			// The L headline and accept label copy the P texts set above, so they must be assigned
			// after them.
			txtTermsHeadlineL.text = txtTermsHeadlineP.text;
			txtAcceptL.text = txtAcceptP.text;
		}
	}
}

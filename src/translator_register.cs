/*
 * Sets the activation screen's title, back button and confirmation labels once per language
 * change.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class translator_register : MonoBehaviour
{
	/// <summary>
	/// Starts at 999 so the first frame refreshes, unless the language index is 999.
	/// </summary>
	private int iSettingsLanguagePrev=999;

	public Text txtTopic;
	public Text txtBackButton;
	public Text txtConfirmEmail;
	public Text txtConfirmLic;

	void Start ()
    {
    }

    void Update()
    {
		if(iSettingsLanguagePrev==globals.iSettingsLanguage)
		{
			return;
		}
		iSettingsLanguagePrev=globals.iSettingsLanguage;

		txtTopic.text=parser.Txt("_ACTIVATION");
		txtBackButton.text=parser.Txt("_BACK");
		txtConfirmEmail.text=parser.Txt("_CONFIRM_EMAIL_ADDRESS");
		txtConfirmLic.text=parser.Txt("_CONFIRM");
	}	
}

/*
 * Checks 30-character license keys typed on the terms screen or in settings: the first 20
 * characters plus a 5-digit day count are hashed with a fixed suffix, and the first five hex
 * digits must equal the key's last five. A match stores the expiry in globals; a mismatch or wrong
 * length resets it to the default DateTime.
 */
using UnityEngine;
using System.Security.Cryptography;//MD5CryptoServiceProvider
using System.Text;//Encoding


public class license : MonoBehaviour
{
	public UnityEngine.UI.InputField txtLicKey;
	public UnityEngine.UI.Toggle tglOk;
	public UnityEngine.UI.Button btnAccept;
	public UnityEngine.UI.Toggle tglTermsAccept;
	public UnityEngine.UI.InputField txtLicKeySettings;
	public UnityEngine.UI.Toggle tglOkSettings;
	public UnityEngine.UI.Text txtLicValid;

	/// <summary>
	/// Returns MD5 of the UTF-8 bytes as 32 uppercase hex digits; each byte is padded to two, so
	/// 0x0A gives "0A". The check part of a key must therefore use uppercase letters to match.
	/// </summary>
	public string Md5Sum(string strToEncrypt)
	{
	    System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
	    byte[] bytes = ((Encoding)ue).GetBytes(strToEncrypt);
            
	    // hash bytes
	    MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
	    byte[] hashBytes = md5.ComputeHash (bytes);
            
	    // Convert the hash bytes to a string (base 16)
	    string hashString = "";
            
	    for (int i = 0; i < hashBytes.Length; i++)
	    {
        	hashString += System.Convert.ToString (hashBytes [i], 16).PadLeft (2, '0');
	    }
        string sTest = hashString.PadLeft (32, '0').ToUpper();
	    return sTest;
	}

	public void Validate ()
	{
		string sId = "";
		string sDate = "";
		string sValid = "";
		string sCalcedCrc = "";
		string sCrc = "";
		if (30 == txtLicKey.text.Length)
		{
			tglOk.isOn = false;
			sId = txtLicKey.text.Substring(0, 20);
			sDate = txtLicKey.text.Substring(20, 5);
			sCrc = txtLicKey.text.Substring(25, 5);
			sCalcedCrc = Md5Sum (sId + sDate + "LICENSE_SALT_PLACEHOLDER").Substring(0,5);
			// Terms acceptance is checked before the comparison, so even a correct key leaves
			// Accept disabled until the terms toggle is on.
			if (!tglTermsAccept.isOn)
			{
				btnAccept.interactable = false;
				txtLicValid.text = "Sinun on hyväksyttävä kayttöehdot ensin";
				return;
			}
			if (sCrc == sCalcedCrc)
			{
				// The date part counts days since the Unix epoch; e.g. "20000" becomes
				// 1,728,000,000 seconds before conversion.
				globals.dtLicenceValid = globals.FromUnixTime(System.Convert.ToInt64(sDate) * 86400);
				sValid = globals.dtLicenceValid.Day.ToString() + "." + globals.dtLicenceValid.Month.ToString() + "." + globals.dtLicenceValid.Year.ToString();
				txtLicValid.text = parser.Txt("_LICENSE_VALID_UNTIL") + sValid;
				tglOk.isOn = true;
				btnAccept.interactable = true;
				globals.sSettingsLicCode = txtLicKey.text;
				globals.bSettingsNeedLoad = true;
			}
			else
			{
				globals.dtLicenceValid = new System.DateTime();
				btnAccept.interactable = false;
			}
		}
		else
		{
			// Any other length, including a key still being typed, clears the date and the tick.
			globals.dtLicenceValid = new System.DateTime();
			tglOk.isOn = false;
		}
	}	

	/// <summary>
	/// Same check for the settings field, without the terms requirement or the expiry text, driving
	/// its own tick toggle.
	/// </summary>
	public void ValidateSettings ()
	{
		string sId = "";
		string sDate = "";
		string sCalcedCrc = "";
		string sCrc = "";
		if (30 == txtLicKeySettings.text.Length)
		{
			tglOkSettings.isOn = false;
			sId = txtLicKeySettings.text.Substring(0, 20);
			sDate = txtLicKeySettings.text.Substring(20, 5);
			sCrc = txtLicKeySettings.text.Substring(25, 5);
			sCalcedCrc = Md5Sum (sId + sDate + "LICENSE_SALT_PLACEHOLDER").Substring(0,5);
			if (sCrc == sCalcedCrc)
			{
				globals.dtLicenceValid = globals.FromUnixTime(System.Convert.ToInt64(sDate) * 86400);
				tglOkSettings.isOn = true;
			}
			else
			{
				globals.dtLicenceValid = new System.DateTime();
				tglOkSettings.isOn = false;
			}
		}
		else
		{
			globals.dtLicenceValid = new System.DateTime();
			tglOkSettings.isOn = false;
		}
	}	
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{

	}
}

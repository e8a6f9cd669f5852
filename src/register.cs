/*
 * Drives an activation screen with three input steps: email, then the code sent by email, or a
 * licence key typed directly. Button handlers start coroutines that call the activation server
 * with UnityWebRequest. Those coroutines mostly write iServerResponse and sServerResponseMessage,
 * and Update turns each change in them into instruction text. StateChange shows the input group
 * for iState. A successful code reply stores the licence, resets the department prefs and starts
 * UpdateLicenseTask, which sets the next globals.iProgramState from the licence type, expiry date,
 * saved departments and globals.iFirstTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class register : MonoBehaviour
{
	public Toggle tglEmailOk;
	public InputField inputEmail;
	public GameObject goInputEmail;
	public GameObject goButtonEmailConfirm;

	public InputField inputPin;
	public GameObject goInputPin;


	public Text txtInstructions;

	public GameObject goInputLicense;
	public InputField inputSettingsLic;
	public InputField inputLicCode;

	public Button btnEmailConfirm;
	public Button btnPinConfirm;

	public Text txtSettingsEmail;

	/// <summary>
	/// Codes: 0 nothing yet, 1 reply received, 2 waiting, 3 request failed. Update compares this
	/// with iServerResponsePrev, so it reacts once per change.
	/// </summary>
	int iServerResponse=0;
	int iServerResponsePrev=0;
	string sServerResponseMessage="";
	/// <summary>
	/// Starts at 999, so the first Update that sees a different globals.iSettingsLanguage redraws
	/// the text through StateChange.
	/// </summary>
	int iSettingsLanguagePrev=999;

	/// <summary>
	/// 0 email entry, 1 code entry, 2 licence key entry; StateChange shows the matching group.
	/// </summary>
	int iState=0;

	public void Back()
	{
		StateChange(0);
		inputEmail.text="";
		inputPin.text="";

		globals.iProgramState=0;
	}

	/// <summary>
	/// Maps message numbers 1 to 12 to localised text through parser.Txt; any other number clears
	/// the text.
	/// </summary>
	void SetInstructionText(int iMessage)
	{
		string
			sInstruction="";

		switch(iMessage)
		{
			case 1:
				sInstruction=parser.Txt("_AWAITING_RESPONSE_FROM_SERVER");
				break;
			case 2:
				sInstruction=parser.Txt("_FAILED_TO_CONNECT_TO_SERVER_CHECK_YOUR_NETWORK_CONNECTION_AND_TRY_AGAIN_LATER");
				break;
			case 3:
				sInstruction=parser.Txt("_CORRECT_ACTIVATION_CODE");
				break;
			case 4:
				sInstruction=parser.Txt("_INCORRECT_ACTIVATION_CODE");
				break;
			case 5:
				sInstruction=parser.Txt("_ENTER_THE_PERSONAL_ACTIVATION_CODE_SENT_TO_YOU_VIA_EMAIL");
				break;
			case 6:
				sInstruction=parser.Txt("_THE_EMAIL_ADDRESS_HAS_NOT_BEEN_LINKED_TO_THE_LICENCE");
				break;
			case 7:
				sInstruction=parser.Txt("_CHECK_THE_EMAIL_ADDRESS");
				break;
			case 8:
				sInstruction=parser.Txt("_ENTER_YOUR_EMAIL_ADDRESS_TO_ACTIVATE_PROGRAM");
				break;
			case 9:
				sInstruction=parser.Txt("_THE_PROGRAM_HAS_ALREADY_BEEN_ACTIVATED_IN_FIVE_DEVICES_THE_NUMBER_OF_INSTALLATIONS_HAS_BEEN_EXCEEDED_INFORMATION_INFO_MIVILOR_FI");
				break;
			case 10:
				sInstruction=parser.Txt("_THE_PROGRAM_LICENSE_HAS_EXPIRED_ENTER_A_NEW_ACTIVATION_KEY");
				break;
			case 11:
				sInstruction=parser.Txt("_INVALID_LICENCEKEY");
				break;
			case 12:
				sInstruction=parser.Txt("_THE_PROGRAM_LICENCE_HAS_EXPIRED_ENTER_A_NEW_ACTIVATION_KEY");
				break;
			default:
				sInstruction="";
				break;
		};
		txtInstructions.text=sInstruction;
	}
	
	public void ConfirmEmail()
	{
		// Stays disabled until ConfirmEmailTask ends, so a second request cannot start while one
		// is pending.
		btnEmailConfirm.interactable=false;

		StartCoroutine(ConfirmEmailTask(inputEmail.text));
	}

	public void ConfirmLicense()
	{
		System.DateTime
			dLicValidTo;

		Debug.Log("ConfirmLicense");

		dLicValidTo=globals.LicenceValidate(inputLicCode.text);

		// A default DateTime from globals.LicenceValidate means an unreadable key (message 11); a
		// date already passed means an expired key (message 12).
		if(default(System.DateTime)==dLicValidTo)
		{
			SetInstructionText(11);

			return;
		}

		if(System.DateTime.Now>dLicValidTo)
		{
			SetInstructionText(12);
			return;
		}

		// Only a key that is valid now is stored, marked for saving, and moves the program to
		// state 4.
		inputSettingsLic.text=inputLicCode.text;
		globals.sSettingsLicCode=inputLicCode.text;

		Debug.Log(globals.sSettingsLicCode);

		globals.bSettingsNeedSave=true;
		globals.iProgramState=4;

	}
	IEnumerator ConfirmEmailTask(string sEmail)
	{
		string
			sInfo="";

		string
			sUrl="https://admin.activation.example/public/register_email.php?email="+WWW.EscapeURL(sEmail)
				+"&language="+globals.iSettingsLanguage.ToString()
				+"&version=3.2"+sInfo
				+"&v2=360"
				;

		Debug.Log(sUrl);


		UnityWebRequest www = UnityWebRequest.Get(sUrl);
		// Requests give up after 5 seconds and take the error branch.
		www.timeout=5;
		yield return www.Send();
	
		if (www.isNetworkError || www.isHttpError)
		{
			Debug.Log(www.error);
			// Update shows code 3 as the connection failure message.
			iServerResponse=3;
		}
		else
		{
			Debug.Log(www.downloadHandler.text);

			sServerResponseMessage=www.downloadHandler.text;
			// Any reply body counts as received, and the screen moves to code entry whatever it
			// says; Update picks the message from the body text.
			iServerResponse=1;

			StateChange(1);
		}

		// Re-enabled on both branches so the user can retry.
		btnEmailConfirm.interactable=true;
	}

	public void CheckPinLen()
	{
		// Only a 4 or 6 character code is sent; any other length just repeats the code prompt.
		if(4==inputPin.text.Length || 6==inputPin.text.Length)
		{
			btnPinConfirm.interactable=false;
		
			StartCoroutine(ConfirmPinTask(inputEmail.text,inputPin.text));
		}
		else
		{
			SetInstructionText(5);
		}
	}

	IEnumerator ConfirmPinTask(string sEmail,string sPin)
	{
		// Set before the request so Update shows the waiting message.
		iServerResponse=2;

		sPin=sPin.Trim();
		string
			sUrl="https://admin.activation.example/public/register_email.php?email="+WWW.EscapeURL(sEmail)
				+"&pin="+WWW.EscapeURL(sPin)+"&language="+globals.iSettingsLanguage.ToString()
				;
		Debug.Log(sUrl);


		UnityWebRequest www = UnityWebRequest.Get(sUrl);
		www.timeout=5;
		yield return www.Send();
	
		if (www.isNetworkError || www.isHttpError)
		{
			Debug.Log(www.error);
			iServerResponse=3;
		}
		else
		{
			string
				sLic="";

			Debug.Log(www.downloadHandler.text);
			iServerResponse=1;

			sLic=www.downloadHandler.text;

			// A reply starting with "lic:" carries the licence code in the 30 characters after
			// that prefix. Any other reply is kept as status text for Update.
			if("lic:"==sLic.Substring(0,4))
			{
				// A fixed marker replaces the raw licence reply, so Update shows the correct-code
				// message.
				sServerResponseMessage="status:pinok";

				globals.sSettingsLicCode=sLic.Substring(4,30);
				inputSettingsLic.text=globals.sSettingsLicCode;
				Debug.Log(globals.sSettingsLicCode);

				// Departments and DepartmentsPrev get different values, so UpdateLicenseTask sends
				// a key that is still valid to state 10.
				PlayerPrefs.SetString("Department","---");
				PlayerPrefs.SetString("Departments","---");
				PlayerPrefs.SetString("DepartmentsPrev","-");
				globals.sDepartments="---";
				globals.sDepartment="";

				PlayerPrefs.SetString("email",sEmail);
				PlayerPrefs.Save();

				StartCoroutine(UpdateLicenseTask(globals.sSettingsLicCode));
				txtSettingsEmail.text=sEmail;
				inputEmail.text="";
				inputPin.text="";
			}
			else
			{
				sServerResponseMessage=www.downloadHandler.text;
			}
		}
		btnPinConfirm.interactable=true;

	}

	public void StateChange(int iStateNew)
	{
		// 999 keeps the current iState and only redraws, as after a language change.
		if(999!=iStateNew)
		{
			iState=iStateNew;
		}

		// All groups are hidden first; an unknown state leaves them all hidden and the text
		// unchanged.
		goInputEmail.SetActive(false);
		goButtonEmailConfirm.SetActive(false);
		goInputPin.SetActive(false);
		goInputLicense.SetActive(false);

		switch(iState)
		{
			case 0: // enter email
				goInputEmail.SetActive(true);
				goButtonEmailConfirm.SetActive(false);
				SetInstructionText(8);
				break;

			case 1: // enter pin
				goInputPin.SetActive(true);
				SetInstructionText(5);
				break;

			case 2: // enter License
				goInputLicense.SetActive(true);
				SetInstructionText(10);
				break;

			default:
				break;
		};

	}

	public void EmailCheck()
	{
		// tglEmailOk and the confirm button follow whether globals.IsEmail accepts the current
		// text.
		if(globals.IsEmail(inputEmail.text))
		{
			tglEmailOk.isOn=true;
			goButtonEmailConfirm.SetActive(true);
		}
		else
		{
			tglEmailOk.isOn=false;
			goButtonEmailConfirm.SetActive(false);
		}
	}

	IEnumerator UpdateLicenseTask(string sLic)
	{

		iServerResponse=2;
		string
			sUrl="https://admin.activation.example/public/register_lic.php?action=refresh&lic="+WWW.EscapeURL(sLic)
				+"&apiversion=341"
				;
		Debug.Log(sUrl);


		UnityWebRequest www = UnityWebRequest.Get(sUrl);
		www.timeout=5;
		yield return www.Send();
	
		if (www.isNetworkError || www.isHttpError)
		{
			Debug.Log(www.error);
			SetInstructionText(1);
		}
		else
		{
			string
				sResponse="";

			sResponse=www.downloadHandler.text;
			Debug.Log(sResponse);

			// Read by fixed positions: characters 4 to 33 are the code, and 35 to 46 are checked
			// for "type=company"; anything else there counts as personal.
			if("lic:"==sResponse.Substring(0,4))
			{
				globals.sSettingsLicCode=sResponse.Substring(4,30);
				Debug.Log(globals.sSettingsLicCode);

				if("type=company"==sResponse.Substring(35,12))
				{
					PlayerPrefs.SetString("lictype","company");
					Debug.Log("lictype: company");
					globals.bPersonalLicencing=false;
				}
				else
				{
					PlayerPrefs.SetString("lictype","personal");
					Debug.Log("lictype: personal");
					globals.bPersonalLicencing=true;
				}

				System.DateTime
					dLicValidTo;

				dLicValidTo=globals.LicenceValidate(globals.sSettingsLicCode);

				// An unreadable date leaves the program state unchanged. Otherwise the order is:
				// expired personal goes to 8; expired company shows message 12; changed
				// departments go to 10; first run goes to 8 (personal) or 2 (company); else 4.
				if(default(System.DateTime)!=dLicValidTo)
				{
					if(System.DateTime.Now>dLicValidTo)
					{
						Debug.Log("Expired license");

						if(globals.bPersonalLicencing)
						{
							globals.iProgramState=8;
						}
						else
						{
							SetInstructionText(12);
						}

					}
					else if(PlayerPrefs.GetString("DepartmentsPrev","-")!=PlayerPrefs.GetString("Departments","-"))
					{
						globals.bInitDepartments=false;
						globals.iProgramState=10;

					}
					else if(1==globals.iFirstTime)
					{
						if(globals.bPersonalLicencing)
						{
							globals.iProgramState=8;
						}
						else
						{
							globals.iProgramState=2;
						}
					}
					else
					{
						globals.iProgramState=4;
					}
				}


			}
			else
			{
				Debug.Log("Error unknown lic");

			}

		}
	}

	// Start is called before the first frame update
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		if(iServerResponsePrev!=iServerResponse)
		{
			if(2==iServerResponse)
			{
				// response not yet received
				SetInstructionText(1);
			}
			if(3==iServerResponse)
			{
				// failed to connect to server
				SetInstructionText(2);
			}
			if(1==iServerResponse)
			{
				// "status:4" wrong code, "status:3" email not tied to a licence, "status:7" device
				// limit; anything unmatched is shown raw after "Error:".
				if("status:pinok"==sServerResponseMessage)
				{
					SetInstructionText(3);
				}
				else if("status:4"==sServerResponseMessage)
				{
					SetInstructionText(4);
				}
				else if("status:5"==sServerResponseMessage)
				{
					SetInstructionText(5);
					// Sets iState without redrawing; the licence group appears at the next
					// StateChange(999).
					iState=2;
				}
				else if("status:3"==sServerResponseMessage)
				{
					SetInstructionText(6);
				}
				else if("status:7"==sServerResponseMessage)
				{
					SetInstructionText(9);
				}
				else
				{
					txtInstructions.text="Error:"+sServerResponseMessage;
				}
			}
			iServerResponsePrev=iServerResponse;
		}

		// A language change redraws the current state's text in the new language.
		if(iSettingsLanguagePrev!=globals.iSettingsLanguage)
		{
			iSettingsLanguagePrev=globals.iSettingsLanguage;

			StateChange(999);
		}
	}
}
